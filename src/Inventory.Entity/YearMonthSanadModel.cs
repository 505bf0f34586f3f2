using System;

namespace Inventory.Entity
{
    /// <summary>A voucher that the automatic pricing made for a period (a month, a year or a date), table YearMonthSanad.</summary>
    public class YearMonthSanadModel
    {
        public Guid GSanadID { get; set; }
        public int FinancialYear { get; set; }
        public byte Month { get; set; }
        public string SanadDate { get; set; }
        public byte YearMonthSanadTypeCode { get; set; }
    }
}
