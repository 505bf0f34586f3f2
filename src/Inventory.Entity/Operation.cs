namespace Inventory.Entity
{
    /// <summary>Operation kinds as the pricing reads them from the ledger, and the kind of the pricing voucher (155).</summary>
    public enum Operation
    {
        SaleFactor = 133,
        PNR_Sale = 134,
        Entecaal_Resid = 135,
        TaG = 139,
        Assembly = 140,
        KalaConvert = 140,
        ErsalBeePymankar = 147,
        ProductionToKala = 150,
        ProductionKhadamat = 151,
        OperationSptinv = 155
    }
}
