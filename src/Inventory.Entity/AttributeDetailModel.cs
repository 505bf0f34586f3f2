/*
 * One detail of an attribute: its code, its value and four free description fields, tied to the
 * attribute and the company by key.
 */
using System;

namespace Inventory.Entity
{
    public class AttributeDetailModel
    {
        public Guid GAttributeDetailID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GCompanyID { get; set; }
        public string AttributeDetailCode { get; set; }
        public string AttributeDetailValue { get; set; }
        public string AttributeDetailDesc1 { get; set; }
        public string AttributeDetailDesc2 { get; set; }
        public string AttributeDetailDesc3 { get; set; }
        public string AttributeDetailDesc4 { get; set; }
    }
}
