using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>How a stock receipt is paid (ReceiptNahvePardakht): its rows go with the receipt.</summary>
    public static class ReceiptNahvePardakhtDAL
    {
        public static void Delete(Guid GReceiptStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ReceiptNahvePardakht] WHERE GReceiptStockID = @GReceiptStockID", new { GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
