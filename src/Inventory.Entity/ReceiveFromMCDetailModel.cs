using System;

namespace Inventory.Entity
{
    /// <summary>One good of a document of receiving goods back from a maintenance centre.</summary>
    public class ReceiveFromMCDetailModel : MCDetailModel
    {
        public Guid GReceiveFromMCDetailID { get; set; }
        public Guid GReceiveFromMCID { get; set; }
    }
}
