using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>Sale requests (SaleRequestMaster): their status (3 open, 6 ordered) and the issue order made from one.</summary>
    public static class SaleRequestMasterDAL
    {
        public static void UpdateStatus(Guid GSaleRequestID, int Status, Guid GStatusBy, string StatusDesc, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SaleRequestMaster] SET Status = @Status, GStatusBy = @GStatusBy, StatusDesc = @StatusDesc WHERE GSaleRequestID = @GSaleRequestID",
                new { GSaleRequestID, Status, GStatusBy, StatusDesc }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Kind 1 links the request to the order; any other kind (2, the order deleted) clears the link.</summary>
        public static void UpdateOrderStockID(Guid GSaleRequestID, Guid GOrderStockID, byte Kind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SaleRequestMaster] SET GOrderStockID = CASE WHEN @Kind = 1 THEN @GOrderStockID ELSE NULL END WHERE GSaleRequestID = @GSaleRequestID",
                new { GSaleRequestID, GOrderStockID, Kind }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
