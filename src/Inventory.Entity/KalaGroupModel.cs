using System;

namespace Inventory.Entity
{
    public class KalaGroupModel
    {
        public Guid GGroupID { get; set; }
    }
}
