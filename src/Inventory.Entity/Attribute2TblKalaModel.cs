/*
 * Carries a goods group key, an attribute key, an attribute detail key and an int AttributeID.
 */
using System;

namespace Inventory.Entity
{
    public class Attribute2TblKalaModel
    {
        public Guid GKalaGroupID { get; set; }
        public Guid GAttributeID { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public int AttributeID { get; set; }
    }
}
