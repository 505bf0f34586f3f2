/*
 * Links one attribute to a goods group within a company, with its value, its type key and a
 * Priority number.
 */
using System;

namespace Inventory.Entity
{
    public class Attribute2KalaGroupModel
    {
        public Guid GAttribute2KalaGroupID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GGroupID { get; set; }
        public Guid GAttributeTypeCode { get; set; }
        public Guid GCompanyID { get; set; }
        public string Value { get; set; }
        public int Priority { get; set; }
    }
}
