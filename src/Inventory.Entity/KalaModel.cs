using System;

namespace Inventory.Entity
{
    public class KalaModel
    {
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
    }
}
