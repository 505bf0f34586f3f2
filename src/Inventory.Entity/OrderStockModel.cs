/*
 * Holds an issue order as plain data: a header with its store, order kind, final status and linked
 * documents, the return-buy account with its detail accounts, and the item lines. Inv and Sanad
 * can carry the store and voucher objects themselves, beside their ids.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;
using JalnovoAccModel;

namespace Inventory.Entity
{
    /// <summary>An issue order (havale): goods going out of a store, of an order kind (OrderKindCode), with its items and its voucher (GSanadID).</summary>
    public class OrderStockModel
    {
        public Guid GOrderStockID { get; set; }
        public string OrderStockNo { get; set; }
        public string AtfNo { get; set; }
        public string OrderStockDate { get; set; }
        public int FinancialYear { get; set; }
        public Guid GInvID { get; set; }
        /// <summary>
        /// OrderKindCode is a plain int whose values match the order codes listed in OperKind: 1
        /// sale, 2 return to the seller, 6 returned sale, 8 service invoice and 10 goods in
        /// transit.
        /// </summary>
        public int OrderKindCode { get; set; }
        public FinalStatusCode FinalStatusCode { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GPreFactorID { get; set; }
        public Guid GSaleRequestID { get; set; }
        public Guid GReturnBuyAccID { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public bool IsOffline { get; set; }
        public Guid GCreatedBy { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        /// <summary>
        /// Inv and Sanad have no initializer, so they are null until set, unlike the two members
        /// below them.
        /// </summary>
        public InvModel Inv { get; set; }
        public SanadModel Sanad { get; set; }
        public TakmilDetailModel MasterTakmilDetail { get; set; } = new TakmilDetailModel();
        public List<OrderStockItemsModel> lstOrderStockItems { get; set; } = new List<OrderStockItemsModel>();
    }
}
