using System;

namespace Inventory.Entity
{
    /// <summary>One issue order (GOrderStockID) of an OrderTransfers list.</summary>
    public class OrderTransfersDetailModel
    {
        public Guid GOrderTransfersDetailID { get; set; }
        public Guid GOrderTransfersID { get; set; }
        public Guid GOrderStockID { get; set; }
    }
}
