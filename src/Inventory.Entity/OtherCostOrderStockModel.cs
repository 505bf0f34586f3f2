using System;

namespace Inventory.Entity
{
    /// <summary>An other cost of an issue order: Price debited to the _D account and credited to the _C account.</summary>
    public class OtherCostOrderStockModel
    {
        public Guid GOtherCostOrderStockId { get; set; }
        public Guid GOrderStockId { get; set; }
        public decimal Price { get; set; }
        public string Description { get; set; }
        public Guid GMoinId_D { get; set; }
        public Guid GTafzilId_D { get; set; }
        public Guid GTafzil5Id_D { get; set; }
        public Guid GTafzil6Id_D { get; set; }
        public Guid GMoinId_C { get; set; }
        public Guid GTafzilId_C { get; set; }
        public Guid GTafzil5Id_C { get; set; }
        public Guid GTafzil6Id_C { get; set; }
    }
}
