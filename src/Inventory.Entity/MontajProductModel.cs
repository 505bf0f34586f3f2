using System;

namespace Inventory.Entity
{
    /// <summary>A good that a Montaj makes; CostPrice is its cost beyond the goods consumed.</summary>
    public class MontajProductModel : KalaConvertItemModel
    {
        public Guid GMontajProductID { get; set; }
        public Guid GMontajID { get; set; }
        public decimal CostPrice { get; set; }
    }
}
