namespace Inventory.Entity
{
    /// <summary>Whose other cost a row of OtherCostStock is (OtherCostTypeCode).</summary>
    public enum OtherCostEnum
    {
        RecieptStock = 1
    }
}
