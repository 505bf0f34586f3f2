/*
 * One named detail entry, tied to its AttributeDaste by GAttributeDasteID.
 */
using System;

namespace Inventory.Entity
{
    public class AttributeDasteDetailModel
    {
        public Guid GAttributeDasteDetailID { get; set; }
        public Guid GAttributeDasteID { get; set; }
        public string AttributeDasteDetailName { get; set; }
    }
}
