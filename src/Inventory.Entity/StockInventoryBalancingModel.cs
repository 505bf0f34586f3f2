using System;

namespace Inventory.Entity
{
    /// <summary>
    /// A stock balancing: the stock of a good in a store adjusted to the counted amount, by Amount (more than zero in, less than zero out)
    /// at unit Price, written in the stock ledger as the row GSanadKalaID; with the accounts it is posted to.
    /// </summary>
    public class StockInventoryBalancingModel
    {
        public Guid GStockInventoryBalancingID { get; set; }
        public string StockInventoryBalancingNo { get; set; }
        public string DateRegister { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public string Description { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GSanadKalaID { get; set; }
        public int InventoryBalancingTypeCode { get; set; }
        public Guid GDebitMoinId { get; set; }
        public Guid GDebitTafzilId { get; set; }
        public Guid GDebitTafzil5Id { get; set; }
        public Guid GDebitTafzil6Id { get; set; }
        public Guid GCreditMoinId { get; set; }
        public Guid GCreditTafzilId { get; set; }
        public Guid GCreditTafzil5Id { get; set; }
        public Guid GCreditTafzil6Id { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public bool IsFromInd { get; set; }
        public string CreatedName { get; set; }
    }
}
