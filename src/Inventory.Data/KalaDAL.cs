using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public static class KalaDAL
    {
        /// <summary>
        /// True when a good refers to Value in the column ColumnName (so the referred record can't be deleted).
        /// </summary>
        public static bool CanDelete(string ColumnName, Guid Value, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Kala] WHERE [" + ColumnName + "] = @Value", new { Value }, SqlCon, SqlTran, DatabaseName) != null;
        }
    }
}
