namespace Inventory.Entity
{
    /// <summary>Ledger kinds of receipts and transfers between stores; SandGhat is the voucher check passed to SanadData.CheckCredSanad (as AccState.Short).</summary>
    public enum OperationKind
    {
        SandGhat = 2,
        RecieptStock = 135,
        IntraTransfer = 147
    }
}
