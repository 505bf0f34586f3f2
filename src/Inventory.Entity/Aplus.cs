namespace Inventory.Entity
{
    /// <summary>
    /// The kind of installation (AHelper.SystemType); also named Solrevex. General, the default, is a plain installation;
    /// the other kinds name the accounting product the inventory is joined to, whose callers check a voucher before changing it.
    /// </summary>
    public enum Aplus
    {
        General = 0,
        Account = 1,
        Jalnovo = 2,
        ArgessAccounting = 3,
        Statistical = 4,
        Factory = 5,
        BankE = 6
    }
}
