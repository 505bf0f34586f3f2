using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>Pre-invoices (PreFactorMaster): the issue order made from one.</summary>
    public static class PreFactorMasterDAL
    {
        /// <summary>Kind 1 links the pre-invoice to the order; any other kind (2, the order deleted) clears the link.</summary>
        public static void UpdateOrderStockID(Guid GPreFactorID, Guid GOrderStockID, byte Kind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [PreFactorMaster] SET GOrderStockID = CASE WHEN @Kind = 1 THEN @GOrderStockID ELSE NULL END WHERE GPreFactorID = @GPreFactorID",
                new { GPreFactorID, GOrderStockID, Kind }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
