using System;

namespace Inventory.Entity
{
    /// <summary>One receipt (GReceiptStockID) of a Transfers list.</summary>
    public class TransfersDetailModel
    {
        public Guid GTransfersDetailID { get; set; }
        public Guid GTransfersID { get; set; }
        public Guid GReceiptStockID { get; set; }
    }
}
