using System;

namespace Inventory.Entity
{
    /// <summary>An other cost of a stock bill, with the accounts (Moin, Tafzil 4 to 6) it is posted to.</summary>
    public class BillStockOtherCostModel
    {
        public Guid GBillStockOtherCostId { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public int BillStockOtherCostTypeCode { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GBillStockOtherCostTypeCode { get; set; }
        public Guid GBillStockId { get; set; }
        public Guid GMoinId { get; set; }
        public Guid GTafzilId { get; set; }
        public Guid GTafzil5Id { get; set; }
        public Guid GTafzil6Id { get; set; }
    }
}
