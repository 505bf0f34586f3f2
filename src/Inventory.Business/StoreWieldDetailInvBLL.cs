/*
 * Thin business wrappers over StoreWieldDetailInvDAL, where every call passes null for connection
 * and transaction. SelectByGInvIDTop turns the DAL's returned object into a bool that is true only
 * for a non-null value whose text parses to 1.
 */
using System;
using System.Data.SqlClient;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class StoreWieldDetailInvBLL
    {
        public StoreWieldDetailInvBLL()
        {
        }

        public Guid Insert(StoreWieldDetailInvModel SWDI, string DatabaseName = "")
        {
            return StoreWieldDetailInvDAL.Insert(SWDI.GStoreWieldDetailInvID, SWDI.GCompanyID, SWDI.GStoreWieldID,
             SWDI.GInvID, null, null, DatabaseName);
        }
        internal bool SelectByGInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object obj = StoreWieldDetailInvDAL.SelectByGInvIDTop(tblinvModel.GInvID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// GStoreWieldInvIDs is passed to the DAL as one string, together with GStoreWieldID.
        /// </summary>
        public void DeleteByStoreWieldInvIDs(string GStoreWieldInvIDs, Guid GStoreWieldID, string DatabaseName = "")
        {
            StoreWieldDetailInvDAL.DeleteByStoreWieldInvIDs(GStoreWieldInvIDs, GStoreWieldID, null, null, DatabaseName);
        }



    }

}
