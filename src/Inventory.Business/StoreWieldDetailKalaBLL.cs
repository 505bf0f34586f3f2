/*
 * Wraps StoreWieldDetailKalaDAL. Insert passes the model's own GStoreWieldDetailKalaID along with
 * the other fields and returns the Guid the DAL gives back. Three internal ...Top methods convert
 * the DAL's result for a kala, a GInvID or a StoreWieldDetailInv id into a bool. KalaBLL.CanDelete
 * uses the kala check to detect a reference from this table. Every call passes a null connection
 * and transaction.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class StoreWieldDetailKalaBLL
    {
        public StoreWieldDetailKalaBLL()
        {
        }

        public Guid Insert(StoreWieldDetailKalaModel Swdk, string DatabaseName = "")
        {
            return StoreWieldDetailKalaDAL.Insert(Swdk.GStoreWieldDetailKalaID, Swdk.GStoreWieldID, Swdk.GCompanyID,
                                Swdk.GStoreWieldDetailInvID, Swdk.GKalaID, Swdk.GInvID, Swdk.GKalaSecUnitID,
                                Swdk.SefareshNo, Swdk.RadyabiNo, null, null, DatabaseName);
        }
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            // True only when the DAL result is non-null and its text parses to 1. Text that is not
            // an integer, such as the empty text of DBNull, makes int.Parse throw; the same holds
            // for the two checks below.
            object obj = StoreWieldDetailKalaDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        internal bool SelectByGInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object obj = StoreWieldDetailKalaDAL.SelectByGInvIDTop(tblinvModel.GInvID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        internal bool SelectByGStoreWieldDetailInvIDTop(StoreWieldDetailInvModel storewielddetailinvModel, string DatabaseName = "")
        {
            object obj = StoreWieldDetailKalaDAL.SelectByGStoreWieldDetailInvIDTop(storewielddetailinvModel.GStoreWieldDetailInvID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// The whole model is handed to the DAL unchanged.
        /// </summary>
        public void UpdateSecUnit(StoreWieldDetailKalaModel KalaItem, string DatabaseName = "")
        {
            StoreWieldDetailKalaDAL.UpdateSecUnit(KalaItem, null, null, DatabaseName);
        }
        public List<StoreWieldDetailKalaModel> SelectAllByGStoreWieldID(Guid GStoreWieldID, string DatabaseName = "")
        {
            return StoreWieldDetailKalaDAL.SelectByGStoreWieldID(GStoreWieldID, null, null, DatabaseName);
        }
    }
}
