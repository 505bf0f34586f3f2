/*
 * A country, holding only its key and its name.
 */
using System;

namespace Inventory.Entity
{
    public class CountryModel
    {
        public Guid GCountryId { get; set; }
        public string CountryName { get; set; }
    }
}
