/*
 * Records which attribute details a goods group allows. Rows are added one at a time with a new
 * key. They are removed either per listed pair of group and detail or all at once for a group.
 * SelectCheckedByGroupID_AttributeIDByDataSet lists all of an attribute's details with a flag for
 * the group, for a screen of checkboxes. The ...Top methods test for any row by group, attribute
 * or detail. All calls hand the optional connection, transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeDetail2KalaGroupDAL
    {
        public static Guid Insert(Guid GCompanyID, Guid GGroupID, Guid GAttributeDetailID, Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is always generated here and returned to the caller.
            Guid GAttributeDetail2KalaGroupID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [AttributeDetail2KalaGroup] (GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID) VALUES (@GAttributeDetail2KalaGroupID, @GCompanyID, @GGroupID, @GAttributeDetailID, @GAttributeID)",
                new { GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID }, SqlCon, SqlTran, DatabaseName);
            return GAttributeDetail2KalaGroupID;
        }

        /// <summary>
        /// Takes each listed attribute detail off its group.
        /// </summary>
        public static void Delete(List<AttributeDetail2KalaGroupModel> LstAttributeDetail2KalaGroup, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // One DELETE runs per item, bound to that item's GGroupID and GAttributeDetailID; an
            // empty list runs nothing, and a pair with no row deletes nothing.
            foreach (AttributeDetail2KalaGroupModel Item in LstAttributeDetail2KalaGroup)
                SqlHelper.Execute("DELETE FROM [AttributeDetail2KalaGroup] WHERE GGroupID = @GGroupID AND GAttributeDetailID = @GAttributeDetailID", Item, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGGroupID(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Clears all of the group's detail links at once.
            SqlHelper.Execute("DELETE FROM [AttributeDetail2KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<AttributeDetail2KalaGroupModel> SelectByGGroupID(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<AttributeDetail2KalaGroupModel>("SELECT * FROM [AttributeDetail2KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// The attribute's details, each with Checked = 1 when the group has it, else 0.
        /// </summary>
        public static DataSet SelectCheckedByGroupID_AttributeIDByDataSet(Guid GGroupID, Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Every detail of the attribute comes back exactly once, since EXISTS only sets the
            // flag; if details A and B exist and the group links only B, A has Checked 0 and B has
            // Checked 1.
            return SqlHelper.SelectDataSet("SELECT d.GAttributeDetailID, d.GAttributeID, d.AttributeDetailCode, d.AttributeDetailValue, CASE WHEN EXISTS (SELECT 1 FROM [AttributeDetail2KalaGroup] g WHERE g.GGroupID = @GGroupID AND g.GAttributeDetailID = d.GAttributeDetailID) THEN 1 ELSE 0 END AS Checked FROM [AttributeDetail] d WHERE d.GAttributeID = @GAttributeID ORDER BY d.AttributeDetailCode",
                new { GGroupID, GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGGroupIDTop(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when the group has any detail link, and no row otherwise.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [AttributeDetail2KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeIDTop(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any group links a detail of this attribute.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [AttributeDetail2KalaGroup] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeDetailIDTop(Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any group links this detail.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [AttributeDetail2KalaGroup] WHERE GAttributeDetailID = @GAttributeDetailID", new { GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
