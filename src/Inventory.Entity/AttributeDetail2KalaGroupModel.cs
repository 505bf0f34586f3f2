/*
 * Links one attribute detail, and its attribute, to a goods group within a company.
 */
using System;

namespace Inventory.Entity
{
    public class AttributeDetail2KalaGroupModel
    {
        public Guid GAttributeDetail2KalaGroupID { get; set; }
        public Guid GGroupID { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
