/*
 * Full create, read, update and delete for StockRecOrd2Detail rows keyed by GStockRecOrd2DetailID,
 * plus an existence check by GOrderKindCode. Each row keeps both Guid references (GOrderKindCode,
 * GReciveKindCode) and int codes (OrderKindCode, ReciveKindCode) beside RecOrdKind and GAccID, and
 * the code stores each exactly as passed without relating the two forms. Every call goes through
 * SqlHelper on the caller's connection and transaction or its own.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class StockRecOrd2DetailDAL
    {
        public static Guid Insert(Guid GCompanyID, Guid GDetailID, Guid GOrderKindCode, Guid GReciveKindCode, Guid GAccID, byte RecOrdKind, int OrderKindCode, int ReciveKindCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is made here and returned; callers need it for Select, Update and Delete.
            Guid GStockRecOrd2DetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StockRecOrd2Detail] (GStockRecOrd2DetailID, GCompanyID, GDetailID, GOrderKindCode, GReciveKindCode, GAccID, RecOrdKind, OrderKindCode, ReciveKindCode) VALUES (@GStockRecOrd2DetailID, @GCompanyID, @GDetailID, @GOrderKindCode, @GReciveKindCode, @GAccID, @RecOrdKind, @OrderKindCode, @ReciveKindCode)",
                new { GStockRecOrd2DetailID, GCompanyID, GDetailID, GOrderKindCode, GReciveKindCode, GAccID, RecOrdKind, OrderKindCode, ReciveKindCode }, SqlCon, SqlTran, DatabaseName);
            return GStockRecOrd2DetailID;
        }

        public static StockRecOrd2DetailModel Select(Guid GStockRecOrd2DetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<StockRecOrd2DetailModel>("SELECT * FROM [StockRecOrd2Detail] WHERE GStockRecOrd2DetailID = @GStockRecOrd2DetailID", new { GStockRecOrd2DetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<StockRecOrd2DetailModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Sorted by RecOrdKind, then by the int codes OrderKindCode and ReciveKindCode, so
            // rows of one kind come together; there is no GCompanyID filter.
            return SqlHelper.SelectList<StockRecOrd2DetailModel>("SELECT * FROM [StockRecOrd2Detail] ORDER BY RecOrdKind, OrderKindCode, ReciveKindCode", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(Guid GStockRecOrd2DetailID, Guid GCompanyID, Guid GDetailID, Guid GOrderKindCode, Guid GReciveKindCode, Guid GAccID, byte RecOrdKind, int OrderKindCode, int ReciveKindCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // All columns but the key are overwritten, so a partial change must first Select the
            // row and resend its other fields; an unknown key updates nothing and raises no error.
            SqlHelper.Execute("UPDATE [StockRecOrd2Detail] SET GCompanyID = @GCompanyID, GDetailID = @GDetailID, GOrderKindCode = @GOrderKindCode, GReciveKindCode = @GReciveKindCode, GAccID = @GAccID, RecOrdKind = @RecOrdKind, OrderKindCode = @OrderKindCode, ReciveKindCode = @ReciveKindCode WHERE GStockRecOrd2DetailID = @GStockRecOrd2DetailID",
                new { GStockRecOrd2DetailID, GCompanyID, GDetailID, GOrderKindCode, GReciveKindCode, GAccID, RecOrdKind, OrderKindCode, ReciveKindCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GStockRecOrd2DetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes only this row; nothing here looks at other tables first.
            SqlHelper.Execute("DELETE FROM [StockRecOrd2Detail] WHERE GStockRecOrd2DetailID = @GStockRecOrd2DetailID", new { GStockRecOrd2DetailID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>1 when a link refers to the order kind GOrderKindCode, else null.</summary>
        public static object SelectByGOrderKindCodeTop(Guid GOrderKindCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // TOP 1 ends the scan at the first match; only the Guid column is compared, not the
            // int OrderKindCode.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StockRecOrd2Detail] WHERE GOrderKindCode = @GOrderKindCode", new { GOrderKindCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
