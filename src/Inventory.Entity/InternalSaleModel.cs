/*
 * Holds an internal sale as plain data: a header naming the selling and buying stores, branches
 * and parties, its status and voucher, with a supplementary-detail object and a list of item
 * lines. Both of these are created empty with the object, so they are not null unless a caller
 * sets them so.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>An internal sale: goods sold by one branch's store (GFromInvId) to another's (GToInvId), with its items and its voucher (GSanadId).</summary>
    public class InternalSaleModel : BaseEntity
    {
        /// <summary>
        /// GInternalSaleId is the Guid key; InternalSaleID is an int identifier beside it, and
        /// InternalSaleNo is the number as text.
        /// </summary>
        public Guid GInternalSaleId { get; set; }
        public int InternalSaleID { get; set; }
        public string InternalSaleNo { get; set; }
        /// <summary>
        /// The sale, created, updated and approved dates are all strings, not DateTime, so their
        /// format is whatever callers write.
        /// </summary>
        public string InternalSaleDate { get; set; }
        public int FinancialYear { get; set; }
        public Guid GFromInvId { get; set; }
        public Guid GToInvId { get; set; }
        public bool SRFromInv { get; set; }
        public bool SRToInv { get; set; }
        public Guid GFromBranchId { get; set; }
        public Guid GToBranchId { get; set; }
        public string FromBranchName { get; set; }
        public string ToBranchName { get; set; }
        public Guid GSellerId { get; set; }
        public Guid GBuyerId { get; set; }
        public string Description { get; set; }
        public Guid GSanadId { get; set; }
        public string SanadNo { get; set; }
        /// <summary>
        /// FinalStatusCode is a raw byte here, whereas OrderStockModel types its status as
        /// FinalStatusCode.
        /// </summary>
        public byte FinalStatusCode { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpDatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public TakmilDetailModel MasterTakmilDetail { get; set; } = new TakmilDetailModel();
        public List<InternalSaleItemsModel> LstInternalSaleItems { get; set; } = new List<InternalSaleItemsModel>();
    }
}
