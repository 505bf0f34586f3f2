/*
 * Holds a company's goods-code settings, with GCompanyID inherited from BaseEntity. It keeps a
 * length for each of six group levels, the serial and barcode lengths and barcode type, serial
 * options, and flags for the parts of a good's name. The lengths are bytes, so none can exceed
 * 255. The class has no checks of its own.
 */
using System;

namespace Inventory.Entity
{
    /// <summary>The layout of goods codes: the length of each group level, of the serial and of the barcode.</summary>
    public class GroupKalaLenghtModel : BaseEntity
    {
        public Guid Id { get; set; }
        public byte GroupKala1 { get; set; }
        public byte GroupKala2 { get; set; }
        public byte GroupKala3 { get; set; }
        public byte GroupKala4 { get; set; }
        public byte GroupKala5 { get; set; }
        public byte GroupKala6 { get; set; }
        public byte SerialLength { get; set; }
        public byte BarcodeLenght { get; set; }
        public byte BarcodeType { get; set; }
        public bool SerialStandard { get; set; }
        public byte KalaSerialCount { get; set; }
        public bool KalaName { get; set; }
        public bool KalaNameGroup { get; set; }
        public bool KalaName1 { get; set; }
        public bool KalaName2 { get; set; }
        public bool KalaName3 { get; set; }
        public bool KalaName4 { get; set; }
        public bool KalaName5 { get; set; }
        public bool LeftKalaSerial { get; set; }
    }
}
