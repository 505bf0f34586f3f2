/*
 * Holds one line of a TransferModel: the good, its amounts, its unit price and the serials moved
 * with it.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>One good moved by a transfer, with its serials; KalaMojodi is its stock in the source store when read with the transfer's details.</summary>
    public class TransferItemsModel : BaseEntity
    {
        public Guid GTransferItemID { get; set; }
        /// <summary>
        /// Points back to TransferModel.GTransferID of the transfer this line belongs to.
        /// </summary>
        public Guid GTransferID { get; set; }
        public Guid GKalaID { get; set; }
        public decimal Quantityv1 { get; set; }
        public string QuantityDesc { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        /// <summary>
        /// The amount in the unit GKalaSecUnitID, kept beside Quantityv1.
        /// </summary>
        public decimal SecUnitQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal KalaMojodi { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public Guid QualityCode { get; set; }
        public string TransferItemsDesc { get; set; }
        public Guid GRequestKalaDetailID { get; set; }
        public Guid GSaleRequestID { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public TakmilDetailModel TakmilDetail { get; set; } = new TakmilDetailModel();
        /// <summary>
        /// Starts empty rather than null, as does TakmilDetail.
        /// </summary>
        public List<KalaSerialModel> LstSerials { get; set; } = new List<KalaSerialModel>();
    }
}
