/*
 * An AttributeDaste with its name and detail entries; the detail list starts empty, not null, on a
 * new object.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeDasteModel
    {
        public Guid GAttributeDasteID { get; set; }
        public string AttributeDasteName { get; set; }
        public List<AttributeDasteDetailModel> LstAttributeDasteDetail { get; set; } = new List<AttributeDasteDetailModel>();
    }
}
