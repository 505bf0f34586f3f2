using System;

namespace Inventory.Entity
{
    /// <summary>An other cost of a stock receipt (freight, insurance, …); SupplierPayment when the supplier is paid it with the goods.</summary>
    public class OtherCostStockModel
    {
        public Guid GOtherCostStockId { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GRecieptStockId { get; set; }
        public int OtherCostTypeCode { get; set; }
        public bool SupplierPayment { get; set; }
        public decimal Price { get; set; }
    }
}
