/*
 * Stores attributes (name, type code, company) through SqlHelper, keyed by GAttributeID. Insert
 * keeps a key the caller has already set. SelectAll sorts by name and can put a label item first
 * for a combo box. SelectByGAttributeTypeCodeTop tests whether any attribute uses a type code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeDAL
    {
        public static Guid Insert(AttributeModel Attribute, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only an empty key is replaced, so a caller may set the key beforehand and link other
            // rows to it before this insert.
            if (Attribute.GAttributeID == Guid.Empty)
                Attribute.GAttributeID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Attribute] (GAttributeID, AttributeName, GAttributeTypeCode, GCompanyID) VALUES (@GAttributeID, @AttributeName, @GAttributeTypeCode, @GCompanyID)", Attribute, SqlCon, SqlTran, DatabaseName);
            return Attribute.GAttributeID;
        }

        public static AttributeModel Select(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<AttributeModel>("SELECT * FROM [Attribute] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// All attributes by name; with SelectLabel the list starts with a "choose" item (empty key) for a combo box.
        /// </summary>
        public static List<AttributeModel> SelectAll(bool SelectLabel, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The label item is inserted after the query has sorted the list by name, so it stays
            // first whatever its name would sort as.
            List<AttributeModel> List = SqlHelper.SelectList<AttributeModel>("SELECT * FROM [Attribute] ORDER BY AttributeName", null, SqlCon, SqlTran, DatabaseName);
            if (SelectLabel)
                List.Insert(0, new AttributeModel { AttributeName = "انتخاب کنید" });
            return List;
        }

        public static void Update(AttributeModel Attribute, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Rewrites name, type code and company together for the row with this key.
            SqlHelper.Execute("UPDATE [Attribute] SET AttributeName = @AttributeName, GAttributeTypeCode = @GAttributeTypeCode, GCompanyID = @GCompanyID WHERE GAttributeID = @GAttributeID", Attribute, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes only the Attribute row; its details and links live in other tables and are
            // not touched here.
            SqlHelper.Execute("DELETE FROM [Attribute] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeTypeCodeTop(Guid GAttributeTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when at least one attribute has the type code, and no row otherwise.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute] WHERE GAttributeTypeCode = @GAttributeTypeCode", new { GAttributeTypeCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
