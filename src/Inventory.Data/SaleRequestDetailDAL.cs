using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>Lines of sale requests (SaleRequestDetail): a good's status (7 ordered, 3 open again) and the quantity ordered.</summary>
    public static class SaleRequestDetailDAL
    {
        public static void UpdateStatusByKala(Guid GSaleRequestMasterId, Guid GKalaID, int Status, decimal Quantity, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SaleRequestDetail] SET Status = @Status, OrderQuantity = CASE WHEN @Status = 7 THEN @Quantity ELSE 0 END"
                + " WHERE GSaleRequestMasterId = @GSaleRequestMasterId AND GKalaID = @GKalaID", new { GSaleRequestMasterId, GKalaID, Status, Quantity }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
