using System;

namespace Inventory.Entity
{
    /// <summary>One good of a document of shipping goods to a maintenance centre.</summary>
    public class ShippingToMCDetailModel
    {
        public Guid GShippingToMCDetailID { get; set; }
        public Guid GShippingToMCID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GkalaID { get; set; }
        public Guid GSecKalaUnitID { get; set; }
        public decimal Quntity { get; set; }
        public decimal SecQuantity { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
    }
}
