using System;

namespace Inventory.Entity
{
    /// <summary>A good that a KalaAssembly makes; CostPrice is its cost beyond the goods consumed.</summary>
    public class KalaAssemblyProductModel : KalaConvertItemModel
    {
        public Guid GKalaAssemblyProductID { get; set; }
        public Guid GKalaAssemblyID { get; set; }
        public decimal CostPrice { get; set; }
    }
}
