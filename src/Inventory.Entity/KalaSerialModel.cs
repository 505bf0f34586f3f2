using System;

namespace Inventory.Entity
{
    /// <summary>A serial of a good (KalaSerial), made by its first operation; Varede and Sadere are its movement in an operation (Serial).</summary>
    public class KalaSerialModel
    {
        public Guid GKalaSerialID { get; set; }
        public Guid GKalaID { get; set; }
        public string SerialNo { get; set; }
        public Guid GInvID { get; set; }
        public Guid GOperID { get; set; }
        public byte OperKind { get; set; }
        public string SerialDate { get; set; }
        public decimal Varede { get; set; }
        public decimal Sadere { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
    }
}
