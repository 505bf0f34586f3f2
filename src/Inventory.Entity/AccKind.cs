namespace Inventory.Entity
{
    /// <summary>Kind of a voucher line's account (Sanadrad.AccKind).</summary>
    public enum AccKind
    {
        Amani = 0
    }
}
