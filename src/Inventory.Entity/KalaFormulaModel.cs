using System;

namespace Inventory.Entity
{
    /// <summary>One input of a good's formula: the good used (GKalaID) and how much of it one unit takes.</summary>
    public class KalaFormulaModel
    {
        public Guid GKalaID { get; set; }
        public Guid GCompanyID { get; set; }
        public decimal Amount { get; set; }
    }
}
