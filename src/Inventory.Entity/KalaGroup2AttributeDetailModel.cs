/*
 * Links a goods group to one attribute detail within a company, under its own id.
 */
using System;

namespace Inventory.Entity
{
    public class KalaGroup2AttributeDetailModel
    {
        public Guid GKalaGroup2AttributeDetailID { get; set; }
        public Guid GGroupID { get; set; }
        public Guid GAttributeDetailID { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
