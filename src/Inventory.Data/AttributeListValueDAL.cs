/*
 * Stores the list values of an attribute in the AttributeListValue table. Insert creates a row
 * under a new GUID key and returns it, and Select, Update and Delete work on that key. SelectAll
 * reads every row, and SelectByGAttributeIDTop tells whether an attribute has any value. Each
 * method passes its SQL, an anonymous parameter object and the caller's optional connection,
 * transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeListValueDAL
    {
        /// <summary>
        /// The key is made here, not by the database, so the returned GUID is the new row's
        /// GListID.
        /// </summary>
        public static Guid Insert(string ListValue, string ListTitle, int ListRowNumber, Guid GCompanyID, Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GListID = Guid.NewGuid();
            // Each @name in the SQL matches a property of the anonymous object by name, so
            // renaming one side alone breaks the statement.
            SqlHelper.Execute("INSERT INTO [AttributeListValue] (GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID) VALUES (@GListID, @ListValue, @ListTitle, @ListRowNumber, @GCompanyID, @GAttributeID)", new { GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID }, SqlCon, SqlTran, DatabaseName);
            return GListID;
        }

        public static AttributeListValueModel Select(Guid GListID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<AttributeListValueModel>("SELECT * FROM [AttributeListValue] WHERE GListID = @GListID", new { GListID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Reads rows of every company and attribute together, sorted by ListRowNumber only.
        /// </summary>
        public static List<AttributeListValueModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<AttributeListValueModel>("SELECT * FROM [AttributeListValue] ORDER BY ListRowNumber", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Overwrites every column of the row whose GListID matches, company and attribute
        /// included; with no match nothing changes.
        /// </summary>
        public static void Update(string ListValue, string ListTitle, int ListRowNumber, Guid GListID, Guid GCompanyID, Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [AttributeListValue] SET ListValue = @ListValue, ListTitle = @ListTitle, ListRowNumber = @ListRowNumber, GCompanyID = @GCompanyID, GAttributeID = @GAttributeID WHERE GListID = @GListID", new { ListValue, ListTitle, ListRowNumber, GListID, GCompanyID, GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GListID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [AttributeListValue] WHERE GListID = @GListID", new { GListID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// SELECT TOP 1 1 yields a single 1 when the attribute has at least one value and no row
        /// otherwise, so the result shows presence only, not how many values exist.
        /// </summary>
        public static object SelectByGAttributeIDTop(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [AttributeListValue] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
