using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A line of a conversion of goods: a product made or a good consumed, in a store, with its serials; KalaNo, KalaName and InvName are read with it.</summary>
    public class KalaConvertItemModel
    {
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalPrice { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string InvName { get; set; }
        public List<KalaSerialModel> LstSerials { get; set; } = new List<KalaSerialModel>();
    }
}
