/*
 * Keeps SefareshNo and RadyabiNo pairs for each good in KalaSefRad. Pairs are added one row at a
 * time, and they are read or removed for a whole good by GKalaId. No row is updated in place, so a
 * good's list is changed by deleting and then inserting.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The order and tracking numbers kept for each good.</summary>
    public static class KalaSefRadDAL
    {
        public static Guid Insert(KalaSefRadModel KalaSefRad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Each pair gets a fresh key, so adding the same pair twice gives two rows.
            Guid GKalaSefRadId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaSefRad] (GKalaSefRadId, GKalaId, SefareshNo, RadyabiNo) VALUES (@GKalaSefRadId, @GKalaId, @SefareshNo, @RadyabiNo)",
                new { GKalaSefRadId, KalaSefRad.GKalaId, KalaSefRad.SefareshNo, KalaSefRad.RadyabiNo }, SqlCon, SqlTran, DatabaseName);
            return GKalaSefRadId;
        }

        /// <summary>Deletes the order and tracking numbers of the good.</summary>
        public static void Delete(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaSefRad] WHERE GKalaId = @GKalaId", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The order and tracking numbers of the good.</summary>
        public static List<KalaSefRadModel> SelectAll(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Sorted by SefareshNo first, then by RadyabiNo within each order number.
            return SqlHelper.SelectList<KalaSefRadModel>("SELECT * FROM [KalaSefRad] WHERE GKalaId = @GKalaId ORDER BY SefareshNo, RadyabiNo", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
