namespace Inventory.Entity
{
    /// <summary>Codes (OperKindCode) of a sale invoice's receipts: a physical return, or an award.</summary>
    public enum FactorSaleTypeCode
    {
        ReturnPhysical = 6,
        AwardFactor = 99
    }
}
