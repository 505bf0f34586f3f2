using System;

namespace Inventory.Entity
{
    /// <summary>One good of a document of shipping goods to a maintenance centre.</summary>
    public class ShippingToMCDetailModel : MCDetailModel
    {
        public Guid GShippingToMCDetailID { get; set; }
        public Guid GShippingToMCID { get; set; }
    }
}
