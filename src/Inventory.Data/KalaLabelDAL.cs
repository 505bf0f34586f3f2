/*
 * Writes and removes KalaLabel rows, each a label name attached to a good by GKalaId. There is no
 * update or read here, so a good's labels are changed by deleting them all and inserting them
 * again.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaLabelDAL
    {
        public static Guid Insert(KalaLabelModel KalaLabel, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new key is made on every call, so the same label inserted twice is stored twice.
            Guid GKalaLabelId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaLabel] (GKalaLabelId, GKalaId, LabelName) VALUES (@GKalaLabelId, @GKalaId, @LabelName)",
                new { GKalaLabelId, KalaLabel.GKalaId, KalaLabel.LabelName }, SqlCon, SqlTran, DatabaseName);
            return GKalaLabelId;
        }

        public static void DeleteByGKalaId(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaLabel] WHERE GKalaId = @GKalaId", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
