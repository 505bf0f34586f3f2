/*
 * Stores the details (values) of an attribute: a code, a value and four description fields, plus
 * the attribute and company keys. Insert takes a model and keeps a preset key. Update takes loose
 * values. Lists are sorted by AttributeDetailCode, and SelectAll can put a label item first.
 * Delete_Inverse removes all of an attribute's details except those listed.
 * SelectByGAttributeIDTop tests whether an attribute has any detail. Every call passes the
 * optional connection, transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeDetailDAL
    {
        public static Guid Insert(AttributeDetailModel AttributeDetail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only an empty key is replaced, so a caller may fix the key first and refer to it
            // elsewhere.
            if (AttributeDetail.GAttributeDetailID == Guid.Empty)
                AttributeDetail.GAttributeDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [AttributeDetail] (GAttributeDetailID, GAttributeID, GCompanyID, AttributeDetailCode, AttributeDetailValue, AttributeDetailDesc1, AttributeDetailDesc2, AttributeDetailDesc3, AttributeDetailDesc4) VALUES (@GAttributeDetailID, @GAttributeID, @GCompanyID, @AttributeDetailCode, @AttributeDetailValue, @AttributeDetailDesc1, @AttributeDetailDesc2, @AttributeDetailDesc3, @AttributeDetailDesc4)", AttributeDetail, SqlCon, SqlTran, DatabaseName);
            return AttributeDetail.GAttributeDetailID;
        }

        public static AttributeDetailModel Select(Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<AttributeDetailModel>("SELECT * FROM [AttributeDetail] WHERE GAttributeDetailID = @GAttributeDetailID", new { GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// All attribute details; with SelectLabel the list starts with a "choose" item (empty key) for a combo box.
        /// </summary>
        public static List<AttributeDetailModel> SelectAll(bool SelectLabel, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The label item goes in after sorting by code, so it always stays at index 0.
            List<AttributeDetailModel> List = SqlHelper.SelectList<AttributeDetailModel>("SELECT * FROM [AttributeDetail] ORDER BY AttributeDetailCode", null, SqlCon, SqlTran, DatabaseName);
            if (SelectLabel)
                List.Insert(0, new AttributeDetailModel { AttributeDetailValue = "انتخاب کنید" });
            return List;
        }

        public static List<AttributeDetailModel> SelectByGAttributeID(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Same ordering as SelectAll, limited to one attribute and with no label item.
            return SqlHelper.SelectList<AttributeDetailModel>("SELECT * FROM [AttributeDetail] WHERE GAttributeID = @GAttributeID ORDER BY AttributeDetailCode", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeIDTop(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when the attribute has at least one detail, and no row otherwise.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [AttributeDetail] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(string AttributeDetailCode, string AttributeDetailValue, Guid GAttributeDetailID, Guid GCompanyID, Guid GAttributeID, string AttributeDetailDesc1, string AttributeDetailDesc2, string AttributeDetailDesc3, string AttributeDetailDesc4, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Every column except the key is overwritten, including the attribute it belongs to,
            // so all current values must be passed.
            SqlHelper.Execute("UPDATE [AttributeDetail] SET AttributeDetailCode = @AttributeDetailCode, AttributeDetailValue = @AttributeDetailValue, GCompanyID = @GCompanyID, GAttributeID = @GAttributeID, AttributeDetailDesc1 = @AttributeDetailDesc1, AttributeDetailDesc2 = @AttributeDetailDesc2, AttributeDetailDesc3 = @AttributeDetailDesc3, AttributeDetailDesc4 = @AttributeDetailDesc4 WHERE GAttributeDetailID = @GAttributeDetailID",
                new { AttributeDetailCode, AttributeDetailValue, GAttributeDetailID, GCompanyID, GAttributeID, AttributeDetailDesc1, AttributeDetailDesc2, AttributeDetailDesc3, AttributeDetailDesc4 }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [AttributeDetail] WHERE GAttributeDetailID = @GAttributeDetailID", new { GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGAttributeID(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes all of the attribute's details in one statement.
            SqlHelper.Execute("DELETE FROM [AttributeDetail] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Deletes the attribute's details whose ids are not in ListGuid, a list of quoted Guids ("'id1', 'id2'") made by the caller from Guid values.
        /// </summary>
        public static void Delete_Inverse(Guid GAttributeID, string ListGuid, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // ListGuid goes into the SQL text while GAttributeID stays a parameter; with "'a1',
            // 'b2'" every other detail of the attribute is deleted. The list must hold at least
            // one id, because NOT IN () is rejected by SQL Server. A null ListGuid throws
            // NullReferenceException at ToUpper before anything runs.
            SqlHelper.Execute("DELETE FROM [AttributeDetail] WHERE GAttributeID = @GAttributeID AND GAttributeDetailID NOT IN (" + ListGuid.ToUpper() + ")", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
