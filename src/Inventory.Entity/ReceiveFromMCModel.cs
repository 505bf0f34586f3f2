using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A document of receiving goods back from a maintenance centre, with its lines; each line brings goods into its store (SanadKala, Varede).</summary>
    public class ReceiveFromMCModel
    {
        public Guid GReceiveFromMCID { get; set; }
        public string ReceiveFromMCDate { get; set; }
        public List<ReceiveFromMCDetailModel> LstDetail { get; set; } = new List<ReceiveFromMCDetailModel>();
    }
}
