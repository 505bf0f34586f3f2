using System;

namespace Inventory.Entity
{
    /// <summary>A part of a good (کالاي جزء).</summary>
    public class KalaDetailModel
    {
        public Guid GKalaId { get; set; }
        public string KalaDetailName { get; set; }
    }
}
