using System;

namespace Inventory.Entity
{
    /// <summary>A serial number counted by a stock counting.</summary>
    public class StoreWieldSerialModel
    {
        public Guid GStoreWieldSerialID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public string SerialNo { get; set; }
    }
}
