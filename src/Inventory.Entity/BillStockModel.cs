/*
 * A stock bill header with its company, year, status code and number. Both the item list and the
 * master supplementary detail are created with the object, so callers can add to them without null
 * checks.
 */
using System;
using System.Collections.Generic;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    /// <summary>A stock bill (BillStock) with its items and supplementary details.</summary>
    public class BillStockModel
    {
        public Guid GBillStockID { get; set; }
        public Guid GCompanyID { get; set; }
        public int FinancialYear { get; set; }
        public int FinalStatusCode { get; set; }
        public string BillStockNo { get; set; }
        public List<BillStockItemModel> LstBillStockItem { get; set; } = new List<BillStockItemModel>();
        public TakmilDetailModel MasterTakmilDetail { get; set; } = new TakmilDetailModel();
    }
}
