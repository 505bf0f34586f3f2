using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>One good of an internal sale: its price to the selling store (BuyQfPrice) and to the buying one (SaleQfPrice), with its serials.</summary>
    public class InternalSaleItemsModel
    {
        public Guid GInternalSaleItemId { get; set; }
        public Guid GInternalSaleId { get; set; }
        public Guid GKalaID { get; set; }
        public decimal Quantityv1 { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal BuyQfPrice { get; set; }
        public decimal SaleQfPrice { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string InternalSaleItemsDesc { get; set; }
        public TakmilDetailModel TakmilDetail { get; set; } = new TakmilDetailModel();
        public List<KalaSerialModel> LstSerials { get; set; } = new List<KalaSerialModel>();
    }
}
