/*
 * Holds one issue-order line as plain data: the good, the store and the quantities in primary and
 * secondary units, its amounts, the accounts for lines without stock, and the order and tracking
 * numbers. Supplementary details and serials start empty.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>A line of an issue order: a good going out of a store; GroupID 0 is a line with no stock, booked to its own account (GAccID).</summary>
    public class OrderStockItemsModel
    {
        public Guid GOrderStockItemsID { get; set; }
        /// <summary>
        /// Points back to the owning OrderStockModel's GOrderStockID.
        /// </summary>
        public Guid GOrderStockID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvId { get; set; }
        public int GroupID { get; set; }
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// TotalPrice, VATPrice and DiscountPrice are stored as given; nothing here derives them
        /// from Quantityv1 and UnitPrice.
        /// </summary>
        public decimal TotalPrice { get; set; }
        public decimal VATPrice { get; set; }
        public decimal DiscountPrice { get; set; }
        /// <summary>
        /// The account and detail-account ids that a GroupID 0 line is booked to.
        /// </summary>
        public Guid GAccID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public Guid GSaleRequestMasterId { get; set; }
        /// <summary>
        /// The secondary unit and its quantity, kept alongside the primary Quantityv1.
        /// </summary>
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        /// <summary>
        /// IsAward flags the line as an award; ReceiptStockItemModel and SanadKalaEntity carry the
        /// same flag.
        /// </summary>
        public bool IsAward { get; set; }
        public string KalaDescript { get; set; }
        public TakmilDetailModel TakmilDetail { get; set; } = new TakmilDetailModel();
        public List<KalaSerialModel> LstSerials { get; set; } = new List<KalaSerialModel>();
    }
}
