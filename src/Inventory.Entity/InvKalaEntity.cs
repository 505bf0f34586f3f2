using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>The opening stock of a good in a store for a financial year, with its serials.</summary>
    public class InvKalaEntity
    {
        public Guid GInvKalaID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public int FinancialYear { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public List<KalaSerialModel> LstSerials { get; set; } = new List<KalaSerialModel>();
        public int SerialCount { get; set; }
    }
}
