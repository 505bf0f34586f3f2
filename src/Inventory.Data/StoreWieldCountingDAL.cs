/*
 * Stores, updates, lists and deletes the counted quantities of a stock counting, one row per good
 * and store, keyed by GStoreWieldCountingID and grouped by GStoreWieldID. Insert and Update bind
 * the StoreWieldCountingModel itself, while the other methods pass an anonymous object holding
 * only the values they need. Two probes report whether any count row refers to a given good or
 * store, and DeleteByGStoreWieldID clears all counts of one counting at once.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The counts of the goods of a stock counting.</summary>
    public static class StoreWieldCountingDAL
    {
        public static Guid Insert(StoreWieldCountingModel StoreWieldCounting, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty id is replaced on the model object itself, so the caller's instance carries
            // the new id after the call as well as in the return value.
            if (StoreWieldCounting.GStoreWieldCountingID == Guid.Empty)
                StoreWieldCounting.GStoreWieldCountingID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StoreWieldCounting] (GStoreWieldCountingID, GStoreWieldID, GInvID, GKalaID, DecimalCounting1, DecimalCounting2, DecimalCounting3)"
                + " VALUES (@GStoreWieldCountingID, @GStoreWieldID, @GInvID, @GKalaID, @DecimalCounting1, @DecimalCounting2, @DecimalCounting3)", StoreWieldCounting, SqlCon, SqlTran, DatabaseName);
            return StoreWieldCounting.GStoreWieldCountingID;
        }

        public static void Update(StoreWieldCountingModel StoreWieldCounting, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Rewrites every column but the key, so GStoreWieldCountingID must already be set; an
            // id that matches no row updates nothing.
            SqlHelper.Execute("UPDATE [StoreWieldCounting] SET GStoreWieldID = @GStoreWieldID, GInvID = @GInvID, GKalaID = @GKalaID, DecimalCounting1 = @DecimalCounting1, DecimalCounting2 = @DecimalCounting2,"
                + " DecimalCounting3 = @DecimalCounting3 WHERE GStoreWieldCountingID = @GStoreWieldCountingID", StoreWieldCounting, SqlCon, SqlTran, DatabaseName);
        }

        public static List<StoreWieldCountingModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StoreWieldCountingModel>("SELECT * FROM [StoreWieldCounting] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The query yields 1 when at least one count row names the good and no row otherwise,
            // so the result shows whether the good appears in any counting.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWieldCounting] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWieldCounting] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [StoreWieldCounting] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
