/*
 * A status with its byte code and its name; the data classes cast status enums to byte when
 * writing them.
 */
namespace Inventory.Entity
{
    public class FinalStatusModel
    {
        public byte Code { get; set; }
        public string FinalStatusName { get; set; }
    }
}
