/*
 * Stores stock bills in BillStock, passing a BillStockModel itself as the parameter object so its
 * properties fill the @names. Insert keeps a key the caller set or makes one, and Update rewrites
 * a bill by GBillStockID. Delete first asks ReceiptStockDAL whether any receipt uses the bill and
 * throws instead of deleting when one does. SelectAll lists the bills of one company, year and
 * status by BillStockNo.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class BillStockDAL
    {
        public static Guid Insert(BillStockModel BillStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty key is replaced on the model the caller passed in, so after the call the
            // caller's object holds the same ID that is returned.
            if (BillStock.GBillStockID == Guid.Empty)
                BillStock.GBillStockID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [BillStock] (GBillStockID, GCompanyID, FinancialYear, FinalStatusCode, BillStockNo) VALUES (@GBillStockID, @GCompanyID, @FinancialYear, @FinalStatusCode, @BillStockNo)",
                BillStock, SqlCon, SqlTran, DatabaseName);
            return BillStock.GBillStockID;
        }

        public static void Update(BillStockModel BillStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [BillStock] SET GCompanyID = @GCompanyID, FinancialYear = @FinancialYear, FinalStatusCode = @FinalStatusCode, BillStockNo = @BillStockNo WHERE GBillStockID = @GBillStockID",
                BillStock, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the bill; refused, with an exception, while a stock receipt refers to it.</summary>
        public static void Delete(Guid GBillStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The check runs with the same connection and transaction as the delete; a non-null
            // result means a receipt still refers to the bill, and nothing is deleted.
            if (ReceiptStockDAL.SelectByGBillStockIDTop(GBillStockID, SqlCon, SqlTran, DatabaseName) != null)
                throw new InvalidOperationException("این قبض در رسید انبار به کار رفته است و حذف نمی شود.");
            SqlHelper.Execute("DELETE FROM [BillStock] WHERE GBillStockID = @GBillStockID", new { GBillStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static BillStockModel Select(Guid GBillStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<BillStockModel>("SELECT * FROM [BillStock] WHERE GBillStockID = @GBillStockID", new { GBillStockID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The bills of the year and company (GuCode) in the final status given.</summary>
        public static List<BillStockModel> SelectAll(int Year, Guid GuCode, int FinalStatusCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Year and GuCode are matched against the FinancialYear and GCompanyID columns.
            return SqlHelper.SelectList<BillStockModel>("SELECT * FROM [BillStock] WHERE FinancialYear = @Year AND GCompanyID = @GuCode AND FinalStatusCode = @FinalStatusCode ORDER BY BillStockNo",
                new { Year, GuCode, FinalStatusCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
