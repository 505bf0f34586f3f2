using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>An assembly (Montaj): the goods it makes (products) and the goods it consumes.</summary>
    public class MontajModel : KalaConvertModel
    {
        public Guid GMontajID { get; set; }
        public string MontajNo { get; set; }
        public string MontajDate { get; set; }
        public string MontajAtf { get; set; }
        public string MontajDescription { get; set; }
        public List<MontajProductModel> lstMontajProduct { get; set; } = new List<MontajProductModel>();
        public List<MontajConsumModel> lstMontajConsum { get; set; } = new List<MontajConsumModel>();
    }
}
