namespace Inventory.Entity
{
    /// <summary>Final status of a document (table FinalStatus): 2 record approval.</summary>
    public enum FinalStatus
    {
        RecordApproval = 2
    }
}
