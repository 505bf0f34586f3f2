namespace Inventory.Entity
{
    /// <summary>The case SanadData.CheckCredSanad is called in: All before a voucher is rewritten, Short before it is deleted.</summary>
    public enum AccState
    {
        All = 1,
        Short = 2
    }
}
