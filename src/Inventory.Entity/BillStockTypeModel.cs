/*
 * A stock bill type: an int code and its name.
 */
namespace Inventory.Entity
{
    public class BillStockTypeModel
    {
        public int BillStockTypeCode { get; set; }
        public string BillStockTypeName { get; set; }
    }
}
