using System;

namespace Inventory.Entity
{
    /// <summary>A transfer (GTransferID) with an accounting voucher (GSanadID, SanadNo) written for it.</summary>
    public class TransferToSanadradModel
    {
        public Guid GTransferID { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
    }
}
