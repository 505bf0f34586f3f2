namespace Inventory.Entity
{
    /// <summary>Kinds of operation written in the stock ledger (SanadKala.OperKind); opening stock is 132.</summary>
    public enum OperKind
    {
        ReceiptStock = 135
    }
}
