/*
 * One item of a stock bill, with a description and its supplementary detail; the detail starts as
 * a new object, not null.
 */
using System;
using BuyAndSale.Entity;

namespace Inventory.Entity
{
    public class BillStockItemModel
    {
        public Guid GBillStockItemID { get; set; }
        public Guid GBillStockID { get; set; }
        public string Descript { get; set; }
        public TakmilDetailModel TakmilDetail { get; set; } = new TakmilDetailModel();
    }
}
