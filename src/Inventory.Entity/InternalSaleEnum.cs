namespace Inventory.Entity
{
    /// <summary>Codes (OperKindCode) of the lines of an internal sale, as those of an issue order.</summary>
    public enum InternalSaleEnum
    {
        Sale = 1,
        RetBuy = 2,
        Service = 8,
        Havalee = 10
    }
}
