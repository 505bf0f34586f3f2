/*
 * An organisation unit: an int id and its name.
 */
namespace Inventory.Entity
{
    public class OrganizationUnitsEntity
    {
        public int ID { get; set; }
        public string OrganizationUnitsName { get; set; }
    }
}
