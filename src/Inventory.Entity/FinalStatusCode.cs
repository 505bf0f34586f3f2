namespace Inventory.Entity
{
    /// <summary>Final status of a document (table FinalStatus): 6 final.</summary>
    public enum FinalStatusCode
    {
        Submited = 6
    }
}
