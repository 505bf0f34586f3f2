/*
 * A goods model with a Guid id and a name, referred to by KalaModel.GModelKalaId.
 */
using System;

namespace Inventory.Entity
{
    public class ModelKalaModel
    {
        public Guid GModelKalaId { get; set; }
        public string ModelKalaName { get; set; }
    }
}
