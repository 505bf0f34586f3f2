namespace Inventory.Entity
{
    /// <summary>Status of a stock receipt towards accounting (ReceiptStock.ReceiptStatusCode); 0 not yet passed.</summary>
    public enum ReceiptStatus
    {
        PassedAccounted = 1
    }
}
