/*
 * Keeps the attribute types in the AttributeType table, keyed by GAttributeTypeCode, a GUID that
 * Insert makes and returns. Select, Update and Delete address one row by that key, and SelectAll
 * reads all types sorted by name. Each method forwards the caller's optional connection,
 * transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeTypeDAL
    {
        /// <summary>
        /// GAttributeTypeCode is a fresh GUID on each call, so two inserts of the same name give
        /// two rows with different keys.
        /// </summary>
        public static Guid Insert(string AttributeTypeName, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GAttributeTypeCode = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [AttributeType] (GAttributeTypeCode, AttributeTypeName, GCompanyID) VALUES (@GAttributeTypeCode, @AttributeTypeName, @GCompanyID)", new { GAttributeTypeCode, AttributeTypeName, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GAttributeTypeCode;
        }

        public static AttributeTypeModel Select(Guid GAttributeTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<AttributeTypeModel>("SELECT * FROM [AttributeType] WHERE GAttributeTypeCode = @GAttributeTypeCode", new { GAttributeTypeCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<AttributeTypeModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Types of all companies come back together, in AttributeTypeName order.
            return SqlHelper.SelectList<AttributeTypeModel>("SELECT * FROM [AttributeType] ORDER BY AttributeTypeName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(string AttributeTypeName, Guid GAttributeTypeCode, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The row's GCompanyID is replaced along with the name, so the caller must pass the
            // company again even when only renaming.
            SqlHelper.Execute("UPDATE [AttributeType] SET AttributeTypeName = @AttributeTypeName, GCompanyID = @GCompanyID WHERE GAttributeTypeCode = @GAttributeTypeCode", new { AttributeTypeName, GAttributeTypeCode, GCompanyID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GAttributeTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [AttributeType] WHERE GAttributeTypeCode = @GAttributeTypeCode", new { GAttributeTypeCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
