using System;

namespace Inventory.Entity
{
    /// <summary>The counts (first, second, third) of a good in a store of a stock counting; CountingN is the text typed, DecimalCountingN what is stored.</summary>
    public class StoreWieldCountingModel
    {
        public Guid GStoreWieldCountingID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaID { get; set; }
        public string Counting1 { get; set; }
        public string Counting2 { get; set; }
        public string Counting3 { get; set; }
        public decimal DecimalCounting1 { get; set; }
        public decimal DecimalCounting2 { get; set; }
        public decimal DecimalCounting3 { get; set; }
    }
}
