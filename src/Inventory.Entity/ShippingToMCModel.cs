using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A document of shipping goods to a maintenance centre, with its lines; each line takes goods out of its store (SanadKala, Sadere).</summary>
    public class ShippingToMCModel
    {
        public Guid GShippingToMCID { get; set; }
        public string ShippingToMCDate { get; set; }
        public List<ShippingToMCDetailModel> LstDetail { get; set; } = new List<ShippingToMCDetailModel>();
    }
}
