/*
 * A named attribute type within a company, keyed by GAttributeTypeCode.
 */
using System;

namespace Inventory.Entity
{
    public class AttributeTypeModel
    {
        public Guid GAttributeTypeCode { get; set; }
        public string AttributeTypeName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
