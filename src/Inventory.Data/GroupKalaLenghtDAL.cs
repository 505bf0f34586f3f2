using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class GroupKalaLenghtDAL
    {
        public static List<GroupKalaLenghtModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<GroupKalaLenghtModel>("SELECT * FROM [GroupKalaLenght]", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
