using System;

namespace Inventory.Entity
{
    /// <summary>The base of the records that belong to a company.</summary>
    public class BaseEntity
    {
        public Guid GCompanyID { get; set; }
    }
}
