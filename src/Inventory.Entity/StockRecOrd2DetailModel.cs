using System;

namespace Inventory.Entity
{
    /// <summary>Links an order kind or a receive kind to a detail account.</summary>
    public class StockRecOrd2DetailModel
    {
        public Guid GStockRecOrd2DetailID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GDetailID { get; set; }
        public Guid GOrderKindCode { get; set; }
        public Guid GReciveKindCode { get; set; }
        public Guid GAccID { get; set; }
        public byte RecOrdKind { get; set; }
        public int OrderKindCode { get; set; }
        public int ReciveKindCode { get; set; }
    }
}
