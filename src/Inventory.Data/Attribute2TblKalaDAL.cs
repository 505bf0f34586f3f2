using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public static class Attribute2TblKalaDAL
    {
        public static object SelectByGKalaGroupIDTop(Guid GKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2TblKala] WHERE GKalaGroupID = @GKalaGroupID", new { GKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeIDTop(Guid GAttributeID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2TblKala] WHERE GAttributeID = @GAttributeID", new { GAttributeID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGAttributeDetailIDTop(Guid GAttributeDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Attribute2TblKala] WHERE GAttributeDetailID = @GAttributeDetailID", new { GAttributeDetailID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
