/*
 * Holds a stock receipt as plain data: a header with company, year, numbers, date, store, receipt
 * kind, linked documents and status, plus the lists of items and other costs. The detail object
 * and the voucher are created with it, so neither is null by default.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;
using JalnovoAccModel;

namespace Inventory.Entity
{
    /// <summary>A stock receipt: goods received into a store, with its items, other costs, supplementary details and accounting voucher.</summary>
    public class ReceiptStockModel
    {
        public Guid GReceiptStockID { get; set; }
        public Guid GCompanyID { get; set; }
        public int FinancialYear { get; set; }
        public string ReceiptStockNo { get; set; }
        public string AtfNo { get; set; }
        public string ReceiptStockDate { get; set; }
        public Guid GInvID { get; set; }
        /// <summary>
        /// ReciveKindCode is a plain int; GBillStockID and GTransferId link the receipt by id to a
        /// bill and to a transfer.
        /// </summary>
        public int ReciveKindCode { get; set; }
        public Guid GBillStockID { get; set; }
        public Guid GTransferId { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GCreatedBy { get; set; }
        /// <summary>
        /// FinalStatusCode is an int here, unlike the FinalStatusCode type used on OrderStockModel.
        /// </summary>
        public int FinalStatusCode { get; set; }
        public bool IsOffline { get; set; }
        public List<ReceiptStockItemModel> lstReceiptStockItem { get; set; } = new List<ReceiptStockItemModel>();
        /// <summary>
        /// Two separate lists of the same OtherCostStockModel type; nothing here says which rows go
        /// into which list.
        /// </summary>
        public List<OtherCostStockModel> lstOtherCostStock { get; set; } = new List<OtherCostStockModel>();
        public List<OtherCostStockModel> lstOtherCostStock2 { get; set; } = new List<OtherCostStockModel>();
        public TakmilDetailModel MasterTakmilDetail { get; set; } = new TakmilDetailModel();
        /// <summary>
        /// Sanad is created empty here, whereas OrderStockModel.Sanad starts null.
        /// </summary>
        public SanadModel Sanad { get; set; } = new SanadModel();
    }
}
