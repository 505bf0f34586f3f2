/*
 * Reads and writes the KalaGroup table, whose rows form a tree through GParentGroupID and carry a
 * code and a name. Insert and Update bind the whole KalaGroupModel as parameters, so its property
 * names must match the SQL parameter names. Lists are ordered by GroupCode, and the code is also
 * the key for the name lookup and for finding a group's children.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaGroupDAL
    {
        /// <summary>The name of the group of goods with the code, or null.</summary>
        public static string SelectNameByCode(string GroupCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The cast to string requires GroupName to hold text or be absent.
            return (string)SqlHelper.Scalar("SELECT GroupName FROM [KalaGroup] WHERE GroupCode = @GroupCode", new { GroupCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static Guid Insert(KalaGroupModel KalaGroup, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only an empty Guid is replaced, so a caller can choose the group's id beforehand.
            // The new id is written back onto the model, so the caller sees it as well.
            if (KalaGroup.GGroupID == Guid.Empty)
                KalaGroup.GGroupID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaGroup] (GGroupID, GParentGroupID, GroupCode, GroupName) VALUES (@GGroupID, @GParentGroupID, @GroupCode, @GroupName)", KalaGroup, SqlCon, SqlTran, DatabaseName);
            return KalaGroup.GGroupID;
        }

        public static KalaGroupModel Select(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<KalaGroupModel>("SELECT * FROM [KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaGroupModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<KalaGroupModel>("SELECT * FROM [KalaGroup] ORDER BY GroupCode", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(KalaGroupModel KalaGroup, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // GGroupID selects the row and is never changed; a group is moved by setting
            // GParentGroupID.
            SqlHelper.Execute("UPDATE [KalaGroup] SET GParentGroupID = @GParentGroupID, GroupCode = @GroupCode, GroupName = @GroupName WHERE GGroupID = @GGroupID", KalaGroup, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only this row is removed; groups under it are left as they are.
            SqlHelper.Execute("DELETE FROM [KalaGroup] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The groups directly under the group with the code.</summary>
        public static List<KalaGroupModel> SelectChildrenByGroupCode(string GroupCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // In this self-join, p is the parent found by code and c its direct children, so
            // grandchildren are not included. A code that matches no group gives no rows.
            return SqlHelper.SelectList<KalaGroupModel>("SELECT c.* FROM [KalaGroup] c INNER JOIN [KalaGroup] p ON p.GGroupID = c.GParentGroupID WHERE p.GroupCode = @GroupCode ORDER BY c.GroupCode",
                new { GroupCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
