using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A goods assembly (KalaAssembly): the goods it makes (products) and the goods it consumes.</summary>
    public class KalaAssemblyModel : KalaConvertModel
    {
        public Guid GKalaAssemblyID { get; set; }
        public string KalaAssemblyNo { get; set; }
        public string KalaAssemblyDate { get; set; }
        public string KalaAssemblyAtf { get; set; }
        public string KalaAssemblyDescription { get; set; }
        public List<KalaAssemblyProductModel> lstKalaAssemblyProduct { get; set; } = new List<KalaAssemblyProductModel>();
        public List<KalaAssemblyConsumModel> lstKalaAssemblyConsum { get; set; } = new List<KalaAssemblyConsumModel>();
    }
}
