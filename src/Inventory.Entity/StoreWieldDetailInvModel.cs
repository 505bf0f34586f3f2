using System;

namespace Inventory.Entity
{
    /// <summary>A store counted by a stock counting.</summary>
    public class StoreWieldDetailInvModel
    {
        public Guid GStoreWieldDetailInvID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GInvID { get; set; }
    }
}
