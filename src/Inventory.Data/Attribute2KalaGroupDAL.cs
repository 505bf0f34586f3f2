/*
 * Keeps the links between attributes and goods groups: each link row holds a value, a priority, an
 * attribute type code and a company key. Insert and Update take loose values rather than a model.
 * The list queries sort by Priority. SelectAllGGroupID joins in every attribute so a screen can
 * show which ones the group has. The three ...Top methods test whether any link row uses a given
 * type code, group or attribute. Every call hands the optional connection, transaction and
 * database name on to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class Attribute2KalaGroupDAL
    {
        public static Guid Insert(string Value, Guid GCompanyID, Guid GAttributeID, Guid GGroupID, Guid GAttributeTypeCode, int Priority, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is always made here, so a caller cannot choose it; the returned value is the
            // only way to address the new row.
            Guid GAttribute2KalaGroupID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Attribute2KalaGroup] (GAttribute2KalaGroupID, Value, GCompanyID, GAttributeID, GGroupID, GAttributeTypeCode, Priority) VALUES (@GAttribute2KalaGroupID, @Value, @GCompanyID, @GAttributeID, @GGroupID, @GAttributeTypeCode, @Priority)",
                new { GAttribute2KalaGroupID, Value, GCompanyID, GAttributeID, GGroupID, GAttributeTypeCode, Priority }, SqlCon, SqlTran, DatabaseName);
            return GAttribute2KalaGroupID;
        }

        public static Attribute2KalaGroupModel Select(Guid GAttribute2KalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<Attribute2KalaGroupModel>("SELECT * FROM [Attribute2KalaGroup] WHERE GAttribute2KalaGroupID = @GAttribute2KalaGroupID", new { GAttribute2KalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<Attribute2KalaGroupModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Returns links for all groups together, ordered by Priority alone.
            return SqlHelper.SelectList<Attribute2KalaGroupModel>("SELECT * FROM [Attribute2KalaGroup] ORDER BY Priority", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(string Value, Guid GAttribute2KalaGroupID, Guid GCompanyID, Guid GAttributeID, Guid GGroupID, Guid GAttributeTypeCode, int Priority, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Every column except the key is overwritten, so a caller changing one field must pass
            // the current values of all the others.
            SqlHelper.Execute("UPDATE [Attribute2KalaGroup] SET Value = @Value, GCompanyID = @GCompanyID, GAttributeID = @GAttributeID, GGroupID = @GGroupID, GAttributeTypeCode = @GAttributeTypeCode, Priority = @Priority WHERE GAttribute2KalaGroupID = @GAttribute2KalaGroupID",
                new { Value, GAttribute2KalaGroupID, GCompanyID, GAttributeID, GGroupID, GAttributeTypeCode, Priority }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GAttribute2KalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Attribute2KalaGroup] WHERE GAttribute2KalaGroupID = @GAttribute2KalaGroupID", new { GAttribute2KalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Removes all of a group's attribute links in one statement.
        /// </summary>
        public static void DeleteByGGroupID(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Attribute2KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// The attributes given to the group (the ticked ones), by priority.
        /// </summary>
        public static List<Attribute2KalaGroupModel> SelectCheckedAttributeGGroupID(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<Attribute2KalaGroupModel>("SELECT * FROM [Attribute2KalaGroup] WHERE GGroupID = @GGroupID ORDER BY Priority", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Every attribute, with the group's link where the group has the attribute (else empty GAttribute2KalaGroupID and GGroupID), for a list to tick.
        /// </summary>
        public static List<Attribute2KalaGroupModel> SelectAllGGroupID(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The group test sits in the ON clause rather than in WHERE, so attributes the group
            // lacks still come back once, with the link columns null; moving it into WHERE would
            // drop them and leave only the group's own links.
            return SqlHelper.SelectList<Attribute2KalaGroupModel>("SELECT a.GAttributeID, a.GAttributeTypeCode, a.GCompanyID, l.GAttribute2KalaGroupID, l.GGroupID, l.Value, l.Priority FROM [Attribute] a LEFT JOIN [Attribute2KalaGroup] l ON l.GAttributeID = a.GAttributeID AND l.GGroupID = @GGroupID ORDER BY a.AttributeName",
                new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeTypeCodeTop(Guid GAttributeTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Existence test: the query yields the single value 1 when at least one link uses the
            // type code, and no row otherwise.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2KalaGroup] WHERE GAttributeTypeCode = @GAttributeTypeCode", new { GAttributeTypeCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGGroupIDTop(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Same existence test, for links that belong to the group.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeIDTop(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Same existence test, for links that use the attribute.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2KalaGroup] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
