namespace Inventory.Entity
{
    /// <summary>Direction of a stock line checked against the stock: 1 in, 2 out (consumed).</summary>
    public enum EntryKind
    {
        Varedi = 1,
        Deli = 2
    }
}
