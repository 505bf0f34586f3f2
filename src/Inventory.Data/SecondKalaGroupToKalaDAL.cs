using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public static class SecondKalaGroupToKalaDAL
    {
        public static object SelectByGSecondKalaGroupIDTop(Guid GSecondKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [SecondKalaGroupToKala] WHERE GSecondKalaGroupID = @GSecondKalaGroupID", new { GSecondKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
