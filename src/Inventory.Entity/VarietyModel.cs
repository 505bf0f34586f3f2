/*
 * Plain data holder pairing the key GVarietyId with VarietyName.
 */
using System;

namespace Inventory.Entity
{
    public class VarietyModel
    {
        public Guid GVarietyId { get; set; }
        public string VarietyName { get; set; }
    }
}
