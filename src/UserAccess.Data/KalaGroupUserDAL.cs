using System;
using System.Data.SqlClient;
using Inventory.Data;

namespace UserAccess.Data
{
    /// <summary>The users who may use each group of goods (table KalaGroupUser).</summary>
    public static class KalaGroupUserDAL
    {
        /// <summary>Gives the group GGroupID the users of its parent group GParentId.</summary>
        public static void InsertByGParentId(Guid GGroupID, Guid GParentId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("INSERT INTO [KalaGroupUser] (GGroupID, GUserID) SELECT @GGroupID, GUserID FROM [KalaGroupUser] WHERE GGroupID = @GParentId",
                new { GGroupID, GParentId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
