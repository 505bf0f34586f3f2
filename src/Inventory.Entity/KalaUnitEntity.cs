/*
 * A unit of measure for goods: a long id and its name.
 */
namespace Inventory.Entity
{
    public class KalaUnitEntity
    {
        public long ID { get; set; }
        public string KalaUnitName { get; set; }
    }
}
