/*
 * Holds one line of a stock receipt: the good, the store, the quantities in two units, its
 * separate price amounts and its serials, with supplementary details created empty.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>An item of a stock receipt; GroupID 1 is a stock good, InvKalaTypeID 7 a good kept out of the stock ledger.</summary>
    public class ReceiptStockItemModel
    {
        public Guid GReceiptStockItemID { get; set; }
        public Guid GReceiptStockID { get; set; }
        public Guid GInvId { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public Guid GFOPayKalaID { get; set; }
        /// <summary>
        /// GroupID and InvKalaTypeID are plain ints; the values named above (1 and 7) are the ones
        /// with a stated meaning.
        /// </summary>
        public int GroupID { get; set; }
        public int InvKalaTypeID { get; set; }
        public decimal Quantityv1 { get; set; }
        public decimal SecUnitQuantity { get; set; }
        /// <summary>
        /// UnitPrice, DiscountPrice, OtherCost and RowCostPrice are stored separately; nothing here
        /// computes RowCostPrice from the others.
        /// </summary>
        public decimal UnitPrice { get; set; }
        public decimal DiscountPrice { get; set; }
        public decimal OtherCost { get; set; }
        public decimal RowCostPrice { get; set; }
        public bool IsAward { get; set; }
        /// <summary>
        /// The order and tracking numbers, as on issue-order lines and ledger rows.
        /// </summary>
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public string Descript { get; set; }
        public List<KalaSerialModel> LstSerials { get; set; } = new List<KalaSerialModel>();
        public TakmilDetailModel TakmilDetail { get; set; } = new TakmilDetailModel();
    }
}
