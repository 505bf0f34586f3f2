namespace Inventory.Entity
{
    /// <summary>Kinds of period voucher (YearMonthSanad.YearMonthSanadTypeCode): 1, the cost of the stock movements, under both names the files use.</summary>
    public enum YearMonthSanadType
    {
        ProductionCostSanad = 1,
        Kala = 1
    }
}
