using System;

namespace Inventory.Entity
{
    /// <summary>The organisation's description (OrganDesc), with its internal-control accounts for buying and selling between branches.</summary>
    public class OrganDescModel
    {
        public string OrganName { get; set; }
        public Guid InternalControlBuyId { get; set; }
        public Guid InternalControlSaleId { get; set; }
    }
}
