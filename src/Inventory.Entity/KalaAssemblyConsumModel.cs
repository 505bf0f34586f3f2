using System;

namespace Inventory.Entity
{
    /// <summary>A good that a KalaAssembly consumes.</summary>
    public class KalaAssemblyConsumModel : KalaConvertItemModel
    {
        public Guid GKalaAssemblyConsumID { get; set; }
        public Guid GKalaAssemblyID { get; set; }
    }
}
