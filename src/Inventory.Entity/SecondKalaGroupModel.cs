/*
 * A second goods group of a company, with Guid and int ids, a code and a name; KalaModel keeps a
 * list of these per good.
 */
using System;

namespace Inventory.Entity
{
    public class SecondKalaGroupModel
    {
        public Guid GSecondKalaGroupID { get; set; }
        public int SecondKalaGroupID { get; set; }
        public string SecondKalaGroupCode { get; set; }
        public string SecondKalaGroupName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
