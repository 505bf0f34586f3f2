using System;

namespace Inventory.Entity
{
    /// <summary>A good that a Montaj consumes.</summary>
    public class MontajConsumModel : KalaConvertItemModel
    {
        public Guid GMontajConsumID { get; set; }
        public Guid GMontajID { get; set; }
    }
}
