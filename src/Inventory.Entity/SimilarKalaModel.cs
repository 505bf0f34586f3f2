using System;

namespace Inventory.Entity
{
    /// <summary>A good similar to the master good; KalaName is read with it.</summary>
    public class SimilarKalaModel
    {
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
    }
}
