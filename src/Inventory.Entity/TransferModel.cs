/*
 * Holds a transfer document between two stores, with its items and a TakmilDetailModel for the
 * whole document; each item points back to it by GTransferID.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>A transfer of goods from one store (GFromInvID) to another (GToInvID), with its items.</summary>
    public class TransferModel : BaseEntity
    {
        /// <summary>
        /// TransferItemsModel.GTransferID and TransferToSanadradModel.GTransferID both hold this
        /// value.
        /// </summary>
        public Guid GTransferID { get; set; }
        public int TransferID { get; set; }
        public string TransferNo { get; set; }
        /// <summary>
        /// Dates here are kept as strings, not DateTime, so their format is whatever the callers
        /// write.
        /// </summary>
        public string TransferDate { get; set; }
        public string RegDate { get; set; }
        public int FinancialYear { get; set; }
        public Guid GFromInvID { get; set; }
        public Guid GToInvID { get; set; }
        public bool SRFromInv { get; set; }
        public bool SRToInv { get; set; }
        public string AtfNo { get; set; }
        public string Description { get; set; }
        public byte FinalStatusCode { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        /// <summary>
        /// Holds a key named like TransferRequestModel.GTransferRequestID, the request this
        /// transfer relates to.
        /// </summary>
        public Guid GTransferRequestID { get; set; }
        public Guid GSaleRequestID { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string TahvilDate { get; set; }
        public string TahvilTime { get; set; }
        public string TahvilGirande { get; set; }
        public string TahvilDesc { get; set; }
        /// <summary>
        /// Both start as empty instances, so a new transfer has an empty detail and an empty item
        /// list rather than null.
        /// </summary>
        public TakmilDetailModel MasterTakmilDetail { get; set; } = new TakmilDetailModel();
        public List<TransferItemsModel> lstTransferItemsM { get; set; } = new List<TransferItemsModel>();
    }
}
