/*
 * A brand, holding only its key and its name.
 */
using System;

namespace Inventory.Entity
{
    public class BrandModel
    {
        public Guid GBrandId { get; set; }
        public string BrandName { get; set; }
    }
}
