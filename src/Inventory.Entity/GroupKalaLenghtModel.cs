using System;

namespace Inventory.Entity
{
    /// <summary>The layout of goods codes: the length of each group level.</summary>
    public class GroupKalaLenghtModel
    {
        public Guid Id { get; set; }
        public byte GroupKala1 { get; set; }
        public byte GroupKala2 { get; set; }
        public byte GroupKala3 { get; set; }
        public byte GroupKala4 { get; set; }
        public byte GroupKala5 { get; set; }
        public byte GroupKala6 { get; set; }
    }
}
