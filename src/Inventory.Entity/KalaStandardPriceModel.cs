/*
 * A standard price of a good in one store, for one company and financial year.
 */
using System;

namespace Inventory.Entity
{
    public class KalaStandardPriceModel
    {
        public decimal Price { get; set; }
        public int FinancialYear { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvId { get; set; }
    }
}
