using System;

namespace Inventory.Entity
{
    /// <summary>An order point of a good in a store, as the goods screen edits it (rows of KalaOrderPoint).</summary>
    public class InvOrderPointModel
    {
        public Guid GInvID { get; set; }
        public Guid GKalaUnitID { get; set; }
        public decimal OrderPoint { get; set; }
        public decimal MaxInventory { get; set; }
        public bool AutoOrder { get; set; }
        public decimal OrderAmountFixed { get; set; }
        public int BuyDeadLine { get; set; }
    }
}
