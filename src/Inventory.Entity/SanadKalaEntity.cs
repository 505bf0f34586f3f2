/*
 * A ledger row keyed by GSanadKalaID that records the operation which made it by Guid, int id,
 * number, kind and date, together with the quantities and prices of the movement.
 */
using System;

namespace Inventory.Entity
{
    /// <summary>One row of the stock ledger (SanadKala): one goods movement, Varede in or Sadere out, of a good in a store by an operation.</summary>
    public class SanadKalaEntity
    {
        public Guid GSanadKalaID { get; set; }
        public Guid GCompanyID { get; set; }
        public int FinancialYear { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GOperID { get; set; }
        /// <summary>
        /// OperID is the operation's int id, kept beside its Guid GOperID.
        /// </summary>
        public int OperID { get; set; }
        public string OperNo { get; set; }
        /// <summary>
        /// OperKind is a byte here but an int in SanadKalaPricingEntity; kinds such as 135 fit in
        /// both.
        /// </summary>
        public byte OperKind { get; set; }
        public string OperDate { get; set; }
        /// <summary>
        /// Varede counts quantity in and Sadere counts quantity out; VaredePrice and SaderePrice
        /// hold the price of each side.
        /// </summary>
        public decimal Varede { get; set; }
        public decimal Sadere { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalPrice { get; set; }
        public decimal OtherCost { get; set; }
        public decimal VaredePrice { get; set; }
        public decimal SaderePrice { get; set; }
        /// <summary>
        /// The secondary unit, with its own in and out quantities parallel to Varede and Sadere.
        /// </summary>
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitVarede { get; set; }
        public decimal SecUnitSadere { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public bool IsAward { get; set; }
        public string Descript { get; set; }
    }
}
