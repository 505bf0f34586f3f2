/*
 * The stored row of an order point for one company, store, good and unit: the reorder level, the
 * maximum stock, an automatic-order flag and the order amount.
 */
using System;

namespace Inventory.Entity
{
    public class KalaOrderPointModel
    {
        public Guid GKalaOrderPointId { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaUnitID { get; set; }
        public decimal OrderPoint { get; set; }
        public decimal MaxInventory { get; set; }
        public bool AutoOrder { get; set; }
        /// <summary>
        /// OrderAmountTypeCode and the company and good ids have no counterpart in
        /// InvOrderPointModel, which the goods screen edits.
        /// </summary>
        public int OrderAmountTypeCode { get; set; }
        public decimal OrderAmountFixed { get; set; }
        public int BuyDeadLine { get; set; }
    }
}
