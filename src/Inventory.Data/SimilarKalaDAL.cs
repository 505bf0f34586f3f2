/*
 * Keeps the GKalaID values linked to a GMasterKalaID, one row per pair, through SqlHelper calls
 * that share the caller's connection and transaction when passed. With no update method, a
 * master's list is replaced by DeletebyMasterGKalaID and then one Insert per linked good.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods similar to a good (the master good GMasterKalaID).</summary>
    public static class SimilarKalaDAL
    {
        public static Guid Insert(Guid GMasterKalaID, Guid GKalaID, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GSimilarKalaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [SimilarKala] (GSimilarKalaID, GMasterKalaID, GKalaID, GCompanyID) VALUES (@GSimilarKalaID, @GMasterKalaID, @GKalaID, @GCompanyID)",
                new { GSimilarKalaID, GMasterKalaID, GKalaID, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GSimilarKalaID;
        }

        public static void DeletebyMasterGKalaID(Guid GMasterKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [SimilarKala] WHERE GMasterKalaID = @GMasterKalaID", new { GMasterKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<SimilarKalaModel> SelectByGMasterKalaID(Guid GMasterKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The LEFT JOIN keeps a link whose Kala row is gone; KalaName is then NULL, which Map
            // skips, leaving that property at its default.
            return SqlHelper.SelectList<SimilarKalaModel>("SELECT s.GKalaID, k.KalaName FROM [SimilarKala] s LEFT JOIN [Kala] k ON k.GKalaID = s.GKalaID WHERE s.GMasterKalaID = @GMasterKalaID",
                new { GMasterKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
