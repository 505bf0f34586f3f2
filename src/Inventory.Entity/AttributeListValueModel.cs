/*
 * One entry of an attribute's value list, within a company: the stored value, its title and a row
 * number.
 */
using System;

namespace Inventory.Entity
{
    public class AttributeListValueModel
    {
        public Guid GListID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GCompanyID { get; set; }
        public string ListValue { get; set; }
        public string ListTitle { get; set; }
        public int ListRowNumber { get; set; }
    }
}
