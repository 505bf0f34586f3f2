/*
 * A receive kind: an integer ReciveKindCode with its name.
 */
namespace Inventory.Entity
{
    public class StockReciveKindModel
    {
        public int ReciveKindCode { get; set; }
        public string ReciveKindName { get; set; }
    }
}
