using System;

namespace Inventory.Entity
{
    /// <summary>A good to be counted in a store of a stock counting.</summary>
    public class StoreWieldDetailKalaModel
    {
        public Guid GStoreWieldDetailKalaID { get; set; }
        public Guid GStoreWieldID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GStoreWieldDetailInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GInvID { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
    }
}
