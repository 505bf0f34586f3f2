/*
 * Data access for KalaGroup2AttributeDetail rows, each linking a group (GGroupID) to an attribute
 * detail (GAttributeDetailID) within a company. Rows are keyed by a Guid made on insert. Single
 * rows are read, updated and deleted by that key, while the group-wide delete and the two
 * existence probes work on the group or attribute-detail column. Every method hands its SQL and
 * parameters to SqlHelper with the caller's optional connection, transaction and database name, so
 * a caller can run several of these in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaGroup2AttributeDetailDAL
    {
        public static Guid Insert(Guid GCompanyID, Guid GGroupID, Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is made here and returned because Select, Update and Delete all need it.
            Guid GKalaGroup2AttributeDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaGroup2AttributeDetail] (GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID) VALUES (@GKalaGroup2AttributeDetailID, @GCompanyID, @GGroupID, @GAttributeDetailID)",
                new { GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
            return GKalaGroup2AttributeDetailID;
        }

        public static KalaGroup2AttributeDetailModel Select(Guid GKalaGroup2AttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<KalaGroup2AttributeDetailModel>("SELECT * FROM [KalaGroup2AttributeDetail] WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID", new { GKalaGroup2AttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaGroup2AttributeDetailModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no filter and no order, so the rows of every company and group come back.
            return SqlHelper.SelectList<KalaGroup2AttributeDetailModel>("SELECT * FROM [KalaGroup2AttributeDetail]", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(Guid GKalaGroup2AttributeDetailID, Guid GCompanyID, Guid GGroupID, Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Every column except the key is overwritten, so the caller must pass all current
            // values, not only the changed ones.
            SqlHelper.Execute("UPDATE [KalaGroup2AttributeDetail] SET GCompanyID = @GCompanyID, GGroupID = @GGroupID, GAttributeDetailID = @GAttributeDetailID WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID",
                new { GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GKalaGroup2AttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaGroup2AttributeDetail] WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID", new { GKalaGroup2AttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGGroupIDTop(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // TOP 1 1 stops at the first match and yields 1 when the group has any link. Only
            // presence is tested, not how many links there are.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [KalaGroup2AttributeDetail] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeDetailIDTop(Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Works the same way as the group probe: it yields 1 as soon as any group is linked to
            // the attribute detail.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [KalaGroup2AttributeDetail] WHERE GAttributeDetailID = @GAttributeDetailID", new { GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGGroupID(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes every link of the group in one statement, as the group-wide counterpart of
            // Delete.
            SqlHelper.Execute("DELETE FROM [KalaGroup2AttributeDetail] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
