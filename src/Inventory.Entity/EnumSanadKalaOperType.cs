namespace Inventory.Entity
{
    /// <summary>Ledger kinds (SanadKala.OperKind) of shipping goods to a maintenance centre and receiving them back.</summary>
    public enum EnumSanadKalaOperType
    {
        ShippingToMC = 152,
        ReceiveFromMC = 153
    }
}
