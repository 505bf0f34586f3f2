namespace Inventory.Entity
{
    /// <summary>Status of a conversion (Montaj): waiting, or its accounting voucher written.</summary>
    public enum KalaConvertStatus
    {
        Waiting = 1,
        EnterSanad = 6
    }
}
