/*
 * Manages StoreWieldDetailKala, the goods listed for counting under each store of a stock
 * counting: each row ties a good (GKalaID) to the counting, to the store link
 * GStoreWieldDetailInvID and to the store GInvID, together with a secondary unit and the text
 * fields SefareshNo and RadyabiNo. Rows are added by Insert, listed by counting and removed all at
 * once by counting, and UpdateSecUnit is the only change made to an existing row. Three probes
 * tell whether any row refers to a given good, store or store link.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods to be counted in the stores of a stock counting.</summary>
    public static class StoreWieldDetailKalaDAL
    {
        public static Guid Insert(Guid GStoreWieldDetailKalaID, Guid GStoreWieldID, Guid GCompanyID, Guid GStoreWieldDetailInvID, Guid GKalaID, Guid GInvID, Guid GKalaSecUnitID, string SefareshNo, string RadyabiNo,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Both GStoreWieldDetailInvID and GInvID are stored, so a row can be found through the
            // store link or through the store directly, as the probes below do; Guid.Empty is
            // replaced by a new id, which is returned.
            if (GStoreWieldDetailKalaID == Guid.Empty)
                GStoreWieldDetailKalaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StoreWieldDetailKala] (GStoreWieldDetailKalaID, GStoreWieldID, GCompanyID, GStoreWieldDetailInvID, GKalaID, GInvID, GKalaSecUnitID, SefareshNo, RadyabiNo)"
                + " VALUES (@GStoreWieldDetailKalaID, @GStoreWieldID, @GCompanyID, @GStoreWieldDetailInvID, @GKalaID, @GInvID, @GKalaSecUnitID, @SefareshNo, @RadyabiNo)",
                new { GStoreWieldDetailKalaID, GStoreWieldID, GCompanyID, GStoreWieldDetailInvID, GKalaID, GInvID, GKalaSecUnitID, SefareshNo, RadyabiNo }, SqlCon, SqlTran, DatabaseName);
            return GStoreWieldDetailKalaID;
        }

        public static void UpdateSecUnit(StoreWieldDetailKalaModel KalaItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only GKalaSecUnitID is written, and the row is found by the model's
            // GStoreWieldDetailKalaID; no other column of KalaItem reaches the table.
            SqlHelper.Execute("UPDATE [StoreWieldDetailKala] SET GKalaSecUnitID = @GKalaSecUnitID WHERE GStoreWieldDetailKalaID = @GStoreWieldDetailKalaID", KalaItem, SqlCon, SqlTran, DatabaseName);
        }

        public static List<StoreWieldDetailKalaModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StoreWieldDetailKalaModel>("SELECT * FROM [StoreWieldDetailKala] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWieldDetailKala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWieldDetailKala] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGStoreWieldDetailInvIDTop(Guid GStoreWieldDetailInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any goods row sits under the store link and no row otherwise, so it
            // shows whether a store link still has goods listed under it.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWieldDetailKala] WHERE GStoreWieldDetailInvID = @GStoreWieldDetailInvID", new { GStoreWieldDetailInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [StoreWieldDetailKala] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
