namespace Inventory.Entity
{
    /// <summary>Status of a conversion of goods (assembly); KalaAssemblyBLL writes the same values as (byte)1 and (byte)6.</summary>
    public enum KalaConvertStatus
    {
        Waiting = 1,
        EnterSanad = 6
    }
}
