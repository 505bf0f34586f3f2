/*
 * A goods group with a code and a name; GParentGroupID refers to a parent group, so groups nest.
 */
using System;

namespace Inventory.Entity
{
    public class KalaGroupModel
    {
        public Guid GGroupID { get; set; }
        public Guid GParentGroupID { get; set; }
        public string GroupCode { get; set; }
        public string GroupName { get; set; }
    }
}
