using System;

namespace Inventory.Entity
{
    /// <summary>A definition of a data transfer between systems; its tables are its SystemTransferItem rows.</summary>
    public class SystemTransferModel
    {
        public Guid GSystemTransferID { get; set; }
        public int SystemTransferCode { get; set; }
        public string SystemTransferName { get; set; }
    }
}
