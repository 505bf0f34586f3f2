/*
 * Holds a tax percent and a VAT percent, with SumPercent stored as its own value.
 */
using System;

namespace Inventory.Entity
{
    public class TaxVatModel
    {
        public Guid GInvTaxVatId { get; set; }
        public decimal TaxPercent { get; set; }
        public decimal VatPercent { get; set; }
        public decimal SumPercent { get; set; }
    }
}
