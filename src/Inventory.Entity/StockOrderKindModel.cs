/*
 * An order kind of a company, keyed by a Guid OrderKindCode and tied to account GAccID.
 */
using System;

namespace Inventory.Entity
{
    public class StockOrderKindModel
    {
        public Guid OrderKindCode { get; set; }
        public string OrderKindName { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GAccID { get; set; }
    }
}
