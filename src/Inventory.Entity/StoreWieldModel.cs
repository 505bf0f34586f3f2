/*
 * Holds a stock counting's header and the list of stores it covers; each StoreWieldDetailInvModel
 * points back to it by GStoreWieldID.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A stock counting (انبارگردانی), with the stores it counts.</summary>
    public class StoreWieldModel
    {
        public Guid GStoreWieldID { get; set; }
        public string StoreWieldNo { get; set; }
        public int FinancialYear { get; set; }
        public string DateRegister { get; set; }
        public int StoreWieldNumber { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// Key of a StoreWieldTypeModel, the type of counting sheet used.
        /// </summary>
        public Guid GStoreWieldTypeCode { get; set; }
        public Guid GSanadID { get; set; }
        public int CountingTypeCode { get; set; }
        public bool IsOffline { get; set; }
        public string StoreWieldDesc { get; set; }
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public List<StoreWieldDetailInvModel> LstStoreWieldDetailInv { get; set; } = new List<StoreWieldDetailInvModel>();
    }
}
