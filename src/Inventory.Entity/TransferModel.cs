using System;

namespace Inventory.Entity
{
    public class TransferModel
    {
        public Guid GTransferID { get; set; }
        public int FinancialYear { get; set; }
    }
}
