using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A list of receipts carried over by transfer (Transfers), one receipt to a detail row.</summary>
    public class TransfersModel
    {
        public Guid GTransfersID { get; set; }
        public string Description { get; set; }
        public List<TransfersDetailModel> LstTransfersDetail { get; set; } = new List<TransfersDetailModel>();
    }
}
