/*
 * Handles the rows that give a good its attribute values, each tying a good and its group to an
 * attribute and one of that attribute's details. The three ...Top methods are existence tests that
 * return the value 1 when any row uses the given group, attribute or detail. The other methods add
 * one row with a new key, remove all of a good's rows, or read them back. All of them pass the
 * optional connection, transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class Attribute2TblKalaDAL
    {
        public static object SelectByGKalaGroupIDTop(Guid GKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any good's attribute row names this group, and no row otherwise.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2TblKala] WHERE GKalaGroupID = @GKalaGroupID", new { GKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeIDTop(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any good's attribute row uses this attribute.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2TblKala] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeDetailIDTop(Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any good's attribute row uses this attribute detail.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2TblKala] WHERE GAttributeDetailID = @GAttributeDetailID", new { GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static Guid Insert(Guid GCompanyID, Guid GKalaID, Guid GKalaGroupID, Guid GAttributeID, Guid GAttributeDetailID, int AttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new key is made on every call, and the method returns it.
            Guid GAttribute2TblKalaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Attribute2TblKala] (GAttribute2TblKalaID, GCompanyID, GKalaID, GKalaGroupID, GAttributeID, GAttributeDetailID, AttributeID)"
                + " VALUES (@GAttribute2TblKalaID, @GCompanyID, @GKalaID, @GKalaGroupID, @GAttributeID, @GAttributeDetailID, @AttributeID)",
                new { GAttribute2TblKalaID, GCompanyID, GKalaID, GKalaGroupID, GAttributeID, GAttributeDetailID, AttributeID }, SqlCon, SqlTran, DatabaseName);
            return GAttribute2TblKalaID;
        }

        /// <summary>
        /// Removes every attribute row of the good; SelectByGKalaID reads the same set of rows.
        /// </summary>
        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Attribute2TblKala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<Attribute2TblKalaModel> SelectByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<Attribute2TblKalaModel>("SELECT * FROM [Attribute2TblKala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
