/*
 * Create, read, update and delete over KalaToAttribute rows, each linking a good (GKalaID) to an
 * attribute (GAttributeID) for a company, with an IsMandatory flag. Insert makes and returns the
 * Guid key that Select, Update and Delete take. SelectByGKalaIDTop only tells whether the good has
 * any link. All SQL goes through SqlHelper with the caller's optional connection, transaction and
 * database name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaToAttributeDAL
    {
        public static Guid Insert(bool IsMandatory, Guid GCompanyID, Guid GKalaID, Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new key is made on every call, so linking the same good and attribute twice gives
            // two rows.
            Guid GKalaToAttributeID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaToAttribute] (GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID) VALUES (@GKalaToAttributeID, @IsMandatory, @GCompanyID, @GKalaID, @GAttributeID)",
                new { GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID }, SqlCon, SqlTran, DatabaseName);
            return GKalaToAttributeID;
        }

        public static KalaToAttributeModel Select(Guid GKalaToAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<KalaToAttributeModel>("SELECT * FROM [KalaToAttribute] WHERE GKalaToAttributeID = @GKalaToAttributeID", new { GKalaToAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaToAttributeModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no filter or order, so rows come back for every company and good.
            return SqlHelper.SelectList<KalaToAttributeModel>("SELECT * FROM [KalaToAttribute]", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(bool IsMandatory, Guid GKalaToAttributeID, Guid GCompanyID, Guid GKalaID, Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // All columns except the key are overwritten, so even the good and the attribute of a
            // link can be changed here.
            SqlHelper.Execute("UPDATE [KalaToAttribute] SET IsMandatory = @IsMandatory, GCompanyID = @GCompanyID, GKalaID = @GKalaID, GAttributeID = @GAttributeID WHERE GKalaToAttributeID = @GKalaToAttributeID",
                new { IsMandatory, GKalaToAttributeID, GCompanyID, GKalaID, GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GKalaToAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaToAttribute] WHERE GKalaToAttributeID = @GKalaToAttributeID", new { GKalaToAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // TOP 1 1 stops at the first link and yields 1 when the good has any attribute link.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [KalaToAttribute] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
