using System;

namespace Inventory.Entity
{
    /// <summary>An amount of a good in a store.</summary>
    public class KalaEntitywithInv
    {
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public decimal Amount { get; set; }
    }
}
