using System;

namespace Inventory.Entity
{
    /// <summary>
    /// A change to the stock of a good in a store, to be checked: its quantity goes from oldValue to newValue,
    /// in (EntryKind 1, Varedi) or out (EntryKind 2, Deli).
    /// </summary>
    public class KalaEntityChMojodi
    {
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public decimal oldValue { get; set; }
        public decimal newValue { get; set; }
        public byte EntryKind { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string InvName { get; set; }
    }
}
