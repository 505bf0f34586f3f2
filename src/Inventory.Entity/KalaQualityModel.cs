/*
 * A quality entry of a company, with a Guid code and a description.
 */
using System;

namespace Inventory.Entity
{
    public class KalaQualityModel
    {
        public Guid GQualityCode { get; set; }
        public Guid GCompanyID { get; set; }
        public string QualityDesc { get; set; }
    }
}
