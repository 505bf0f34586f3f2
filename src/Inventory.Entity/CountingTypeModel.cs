/*
 * A counting type within a company, with a Guid key, an int code and a title.
 */
using System;

namespace Inventory.Entity
{
    public class CountingTypeModel
    {
        public Guid GCountingTypeID { get; set; }
        public int CountingTypeCode { get; set; }
        public string CountingTypeTitle { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
