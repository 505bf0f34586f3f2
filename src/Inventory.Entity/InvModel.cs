using System;

namespace Inventory.Entity
{
    public class InvModel
    {
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
    }
}
