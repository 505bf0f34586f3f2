using System;

namespace Inventory.Entity
{
    /// <summary>Settings of a financial year (table GlobalValue): the VAT and duty accounts, and where their detail accounts come from (2 the party's, 3 none, else the one set here).</summary>
    public class GlobalValueModel
    {
        public Guid GVATAccId { get; set; }
        public Guid GVATSubDetailID4 { get; set; }
        public Guid GVATSubDetailID5 { get; set; }
        public Guid GVATSubDetailID6 { get; set; }
        public Guid GAvarezAccId { get; set; }
        public Guid GAvarezSubDetailID4 { get; set; }
        public Guid GAvarezSubDetailID5 { get; set; }
        public Guid GAvarezSubDetailID6 { get; set; }
        public int VATSubDetail4 { get; set; }
        public int VATSubDetail5 { get; set; }
        public int VATSubDetail6 { get; set; }
    }
}
