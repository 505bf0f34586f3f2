using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public static class KalaGroupDAL
    {
        /// <summary>The name of the group of goods with the code, or null.</summary>
        public static string SelectNameByCode(string GroupCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return (string)SqlHelper.Scalar("SELECT GroupName FROM [KalaGroup] WHERE GroupCode = @GroupCode", new { GroupCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
