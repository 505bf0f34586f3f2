using System;

namespace Inventory.Entity
{
    /// <summary>
    /// One ledger row (SanadKala) of a date, as the automatic pricing reads it: Filo below 10 when pricing computes its price,
    /// 10 and above when the row keeps its own (receipts, opening stock, counting); KRemain the stock of the good in the store up to that date.
    /// </summary>
    public class SanadKalaPricingEntity
    {
        public Guid GSanadKalaID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GOperID { get; set; }
        public int OperKind { get; set; }
        public int OperKindCode { get; set; }
        public int Filo { get; set; }
        public string OperNo { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string InvName { get; set; }
        public string OperKindName { get; set; }
        public decimal Quantity { get; set; }
        public string Descript { get; set; }
        public decimal KRemain { get; set; }
    }
}
