using System;

namespace Inventory.Entity
{
    /// <summary>A store, with its stock account and detail accounts and those of its shortages (Kasr).</summary>
    public class InvModel
    {
        public Guid GInvID { get; set; }
        public string InvName { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GAccID { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public Guid GKasrAccID { get; set; }
        public Guid GKasrTafzilID { get; set; }
        public Guid GKasrTafzilID5 { get; set; }
        public Guid GKasrTafzilID6 { get; set; }
    }
}
