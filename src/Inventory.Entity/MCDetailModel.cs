using System;

namespace Inventory.Entity
{
    /// <summary>What a line of a maintenance-centre document holds, shipping goods to it or receiving them back: the good, its store and quantities.</summary>
    public class MCDetailModel
    {
        public Guid GInvID { get; set; }
        public Guid GkalaID { get; set; }
        public Guid GSecKalaUnitID { get; set; }
        public decimal Quntity { get; set; }
        public decimal SecQuantity { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
    }
}
