/*
 * Stores KalaDetail rows, each tying a name to a good by GKalaId, through SqlHelper with the
 * caller's optional connection, transaction and database name. There is no update here, so
 * changing a good's parts means calling DeleteByGKalaId and then Insert for each part.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The parts of each good.</summary>
    public static class KalaDetailDAL
    {
        public static Guid Insert(KalaDetailModel KalaDetail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new key is made on every call, so inserting the same model twice gives two rows.
            // Only GKalaId and KalaDetailName are taken from the model.
            Guid GKalaDetailId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaDetail] (GKalaDetailId, GKalaId, KalaDetailName) VALUES (@GKalaDetailId, @GKalaId, @KalaDetailName)",
                new { GKalaDetailId, KalaDetail.GKalaId, KalaDetail.KalaDetailName }, SqlCon, SqlTran, DatabaseName);
            return GKalaDetailId;
        }

        public static void DeleteByGKalaId(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaDetail] WHERE GKalaId = @GKalaId", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaDetailModel> SelectByGKalaId(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The rows are sorted by name, so a good's parts come back in the same order each
            // time.
            return SqlHelper.SelectList<KalaDetailModel>("SELECT * FROM [KalaDetail] WHERE GKalaId = @GKalaId ORDER BY KalaDetailName", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
