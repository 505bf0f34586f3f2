/*
 * One label name attached to a good, keyed by the good's id.
 */
using System;

namespace Inventory.Entity
{
    public class KalaLabelModel
    {
        public Guid GKalaId { get; set; }
        public string LabelName { get; set; }
    }
}
