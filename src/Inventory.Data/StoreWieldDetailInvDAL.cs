/*
 * Links stores (GInvID) to a stock counting in StoreWieldDetailInv: insert a link, list the links
 * of a counting, test whether a store is linked to any counting, and remove links singly or all
 * together. Both delete methods filter on GStoreWieldID, so they leave the links of other
 * countings untouched.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The stores counted by a stock counting.</summary>
    public static class StoreWieldDetailInvDAL
    {
        public static Guid Insert(Guid GStoreWieldDetailInvID, Guid GCompanyID, Guid GStoreWieldID, Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A caller-supplied non-empty id is kept; Guid.Empty is replaced, and the id actually
            // written is returned.
            if (GStoreWieldDetailInvID == Guid.Empty)
                GStoreWieldDetailInvID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StoreWieldDetailInv] (GStoreWieldDetailInvID, GCompanyID, GStoreWieldID, GInvID) VALUES (@GStoreWieldDetailInvID, @GCompanyID, @GStoreWieldID, @GInvID)",
                new { GStoreWieldDetailInvID, GCompanyID, GStoreWieldID, GInvID }, SqlCon, SqlTran, DatabaseName);
            return GStoreWieldDetailInvID;
        }

        public static List<StoreWieldDetailInvModel> SelectByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StoreWieldDetailInvModel>("SELECT * FROM [StoreWieldDetailInv] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWieldDetailInv] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Takes the stores given (their GInvIDs, separated by commas) out of the counting.</summary>
        public static void DeleteByStoreWieldInvIDs(string GStoreWieldInvIDs, Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // RemoveEmptyEntries skips blanks left by doubled or trailing commas, and Trim drops
            // spaces and single quotes, so "'A', 'B'," yields the GUID texts A and B. Each entry
            // runs its own DELETE; an entry that is not a GUID throws FormatException, and the
            // deletes already run stay unless the caller's transaction is rolled back. An empty
            // string deletes nothing, and null throws on Split.
            foreach (string GInvID in GStoreWieldInvIDs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                SqlHelper.Execute("DELETE FROM [StoreWieldDetailInv] WHERE GStoreWieldID = @GStoreWieldID AND GInvID = @GInvID",
                    new { GStoreWieldID, GInvID = new Guid(GInvID.Trim(' ', '\'')) }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [StoreWieldDetailInv] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
