using System;

namespace Inventory.Entity
{
    /// <summary>One serial of a serial change: its number before (read from the serial when stored) and after.</summary>
    public class ChangeSerialDetailModel
    {
        public Guid GChangeSerialDetailID { get; set; }
        public Guid GChangeSerialID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string OldSerialNo { get; set; }
        public string NewSerialNo { get; set; }
    }
}
