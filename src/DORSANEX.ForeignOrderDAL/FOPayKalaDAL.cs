using System;
using System.Data.SqlClient;
using Inventory.Data;

namespace DORSANEX.ForeignOrderDAL
{
    /// <summary>Goods paid for on a foreign order (FOPayKala), marked with the receipt item that received them.</summary>
    public static class FOPayKalaDAL
    {
        public static void Update_Receipt(Guid GFOPayKalaID, Guid GReceiptStockID, Guid GReceiptStockItemID, decimal ReceiptQuantity, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [FOPayKala] SET GReceiptStockID = @GReceiptStockID, GReceiptStockItemID = @GReceiptStockItemID, ReceiptQuantity = @ReceiptQuantity WHERE GFOPayKalaID = @GFOPayKalaID",
                new { GFOPayKalaID, GReceiptStockID, GReceiptStockItemID, ReceiptQuantity }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
