/*
 * Each StoreWieldModel refers to one of these types by GStoreWieldTypeCode.
 */
using System;

namespace Inventory.Entity
{
    /// <summary>A type of stock-counting sheet.</summary>
    public class StoreWieldTypeModel
    {
        public Guid GStoreWieldTypeCode { get; set; }
        public string StoreWieldTypeTitle { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
