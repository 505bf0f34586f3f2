/*
 * Links a good to an attribute within a company; IsMandatory flags that attribute as mandatory for
 * the good.
 */
using System;

namespace Inventory.Entity
{
    public class KalaToAttributeModel
    {
        public Guid GKalaToAttributeID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GCompanyID { get; set; }
        public bool IsMandatory { get; set; }
    }
}
