using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A list of issue orders carried over by transfer (OrderTransfers), one order to a detail row.</summary>
    public class OrderTransfersModel
    {
        public Guid GOrderTransfersID { get; set; }
        public string Description { get; set; }
        public List<OrderTransfersDetailModel> LstOrderTransfersDetail { get; set; } = new List<OrderTransfersDetailModel>();
    }
}
