/*
 * A second group's id and name only, without its company or code.
 */
using System;

namespace Inventory.Entity
{
    public class SecondKalaGroupToKalaModel
    {
        public Guid GSecondKalaGroupID { get; set; }
        public string SecondKalaGroupName { get; set; }
    }
}
