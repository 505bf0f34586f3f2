/*
 * Reads and writes issue orders in the OrderStock table and runs the checks asked for before a
 * month is priced. Every column but the send status is written through one list, Columns, which
 * Insert reuses after creating the bare row. Order dates are handled as text starting with
 * year/MM/: month checks match a LIKE pattern and ToDate is compared as text. The checks return
 * ErrorEntity rows labelled with fixed texts, and ChangeRetBuySanad rewrites amounts on the
 * order's voucher lines in Sanadrad.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Issue orders (OrderStock): numbered by financial year, of an order kind (OrderKindCode: 2 return to the seller, 10 transfer to a branch),
    /// with their voucher (GSanadID) and, for sending to another installation, SentStatusCode (0 or NULL: not sent yet).
    /// </summary>
    public static class OrderStockDAL
    {
        /// <summary>
        /// This is the same kind the checks below write as the literal 10, so a change must reach
        /// both.
        /// </summary>
        private const int TransferOrderKind = 10;

        /// <summary>
        /// SentStatusCode is not in the list, so Update and Insert leave it as stored and only
        /// UpdateSentStatus sets it.
        /// </summary>
        private const string Columns = "OrderStockNo = @OrderStockNo, AtfNo = @AtfNo, OrderStockDate = @OrderStockDate, FinancialYear = @FinancialYear, GInvID = @GInvID, OrderKindCode = @OrderKindCode,"
            + " FinalStatusCode = @FinalStatusCode, GSanadID = @GSanadID, GPreFactorID = @GPreFactorID, GSaleRequestID = @GSaleRequestID, GReturnBuyAccID = @GReturnBuyAccID,"
            + " GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6, IsOffline = @IsOffline, GCreatedBy = @GCreatedBy, GLastUpdatedBy = @GLastUpdatedBy";

        public static Guid Insert(OrderStockModel OrderStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (OrderStock.GOrderStockID == Guid.Empty)
                OrderStock.GOrderStockID = Guid.NewGuid();
            // Only the key goes in here; the Update right after fills every other column, so both
            // paths write the same set.
            SqlHelper.Execute("INSERT INTO [OrderStock] (GOrderStockID) VALUES (@GOrderStockID)", OrderStock, SqlCon, SqlTran, DatabaseName);
            Update(OrderStock, SqlCon, SqlTran, DatabaseName);
            return OrderStock.GOrderStockID;
        }

        public static void Update(OrderStockModel OrderStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [OrderStock] SET " + Columns + " WHERE GOrderStockID = @GOrderStockID", OrderStock, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GOrderStockID, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the order row goes; its lines are removed with
            // OrderStockItemsDAL.DeleteByGOrderStockID.
            SqlHelper.Execute("DELETE FROM [OrderStock] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static OrderStockModel Select(Guid GOrderStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<OrderStockModel>("SELECT * FROM [OrderStock] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateSanadID(Guid GOrderStockID, Guid GSanadID, int FinalStatusCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Sets the voucher and the status together and touches no other column.
            SqlHelper.Execute("UPDATE [OrderStock] SET GSanadID = @GSanadID, FinalStatusCode = @FinalStatusCode WHERE GOrderStockID = @GOrderStockID",
                new { GOrderStockID, GSanadID, FinalStatusCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Gives 1 when the store has any order and null when it has none, the same null test
            // CanSaveSanad relies on.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [OrderStock] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The next order number of the year: one more than the largest so far.</summary>
        public static string GetNextNo(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The cast compares numbers, not text. With "9" and "10" stored the largest is 10 and
            // "11" comes back, where text would give "9"; a year with no orders gives "1", and any
            // non-numeric number makes the cast fail.
            return Convert.ToString(SqlHelper.Scalar("SELECT ISNULL(MAX(CAST(OrderStockNo AS bigint)), 0) + 1 FROM [OrderStock] WHERE FinancialYear = @FinancialYear",
                new { FinancialYear }, SqlCon, SqlTran, DatabaseName));
        }

        #region Transfer to another installation

        public static List<OrderStockModel> SelectAllForTransfer(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // NULL and 0 both count as not sent.
            return SqlHelper.SelectList<OrderStockModel>("SELECT * FROM [OrderStock] WHERE ISNULL(SentStatusCode, 0) = 0 ORDER BY FinancialYear, OrderStockNo", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateSentStatus(OrderStockModel OrderStock, int SentStatusCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the order's key is taken from the model.
            SqlHelper.Execute("UPDATE [OrderStock] SET SentStatusCode = @SentStatusCode WHERE GOrderStockID = @GOrderStockID",
                new { OrderStock.GOrderStockID, SentStatusCode }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Checks before pricing

        /// <summary>True when the month has transfer orders to a branch other than those selected.</summary>
        public static bool HaveInvTransfer(int year, int month, List<OrderStockModel> LstSelectedOrders, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only keys are read, and for month 3 of year Y the pattern is 'Y/03/%'. Any then
            // keeps the orders whose key is not in the list, so with an empty list any transfer of
            // the month counts.
            return SqlHelper.SelectList<OrderStockModel>("SELECT GOrderStockID FROM [OrderStock] WHERE FinancialYear = @year AND OrderKindCode = @TransferOrderKind AND OrderStockDate LIKE @Month",
                new { year, TransferOrderKind, Month = year + "/" + month.ToString("00") + "/%" }, SqlCon, SqlTran, DatabaseName)
                .Any(o => !LstSelectedOrders.Any(s => s.GOrderStockID == o.GOrderStockID));
        }

        public static bool HaveInvTransfer(int year, int month, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Passes an empty list, so any transfer order of the month makes the result true.
            return HaveInvTransfer(year, month, new List<OrderStockModel>(), SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Orders up to ToDate still temporary (final status 1).</summary>
        public static List<ErrorEntity> OrderStockNoAmel(int year, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A NULL status counts as temporary too.
            return Errors("ISNULL(FinalStatusCode, 1) = 1", "حواله ثبت موقت", year, ToDate, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Orders up to ToDate with neither a pre-invoice nor a sale request.</summary>
        public static List<ErrorEntity> OrderStockNoFactor(int year, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Each link counts as missing when it is NULL or the empty Guid, which Errors binds as
            // @Empty; kinds 2 and 10 are left out.
            return Errors("(GPreFactorID IS NULL OR GPreFactorID = @Empty) AND (GSaleRequestID IS NULL OR GSaleRequestID = @Empty) AND OrderKindCode NOT IN (2, 10)", "حواله بدون فاکتور", year, ToDate, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Return and transfer orders up to ToDate that have no voucher.</summary>
        public static List<ErrorEntity> OrderStockSadereNoSanad(int year, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The reverse set of kinds: only 2 and 10 are checked for a voucher.
            return Errors("(GSanadID IS NULL OR GSanadID = @Empty) AND OrderKindCode IN (2, 10)", "حواله بدون سند", year, ToDate, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The orders of the year up to ToDate matching Where, each an ErrorEntity: its number, date and EDesc.</summary>
        private static List<ErrorEntity> Errors(string Where, string EDesc, int year, string ToDate, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Where is pasted into the SQL and may use @Empty. ToDate is compared as text, so it
            // must share the stored date format, and EDesc is sent back unchanged on every row.
            return SqlHelper.SelectList<ErrorEntity>("SELECT OrderStockNo AS ECode, OrderStockDate AS EName, @EDesc AS EDesc FROM [OrderStock]"
                + " WHERE FinancialYear = @year AND OrderStockDate <= @ToDate AND " + Where + " ORDER BY OrderStockNo",
                new { EDesc, year, ToDate, Empty = Guid.Empty }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        /// <summary>Posts a return to the seller at its priced cost (QfiPrice) instead of the price its voucher was written with (MasterQfiPrice).</summary>
        public static void ChangeRetBuySanad(Guid GOrderStockID, decimal MasterQfiPrice, decimal QfiPrice, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Both updates reach only the lines of the voucher named on the order; an order
            // without a voucher matches none.
            const string OrderSanad = " WHERE GSanadID = (SELECT GSanadID FROM [OrderStock] WHERE GOrderStockID = @GOrderStockID)";
            object Parameters = new { GOrderStockID, MasterQfiPrice, QfiPrice };
            // Only amounts equal to MasterQfiPrice change. With 1000 and 1200, a debit line and a
            // credit line of 1000 both become 1200 and lines of other amounts stay, so the voucher
            // stays balanced.
            SqlHelper.Execute("UPDATE [Sanadrad] SET Debit = @QfiPrice" + OrderSanad + " AND Debit = @MasterQfiPrice", Parameters, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("UPDATE [Sanadrad] SET Credit = @QfiPrice" + OrderSanad + " AND Credit = @MasterQfiPrice", Parameters, SqlCon, SqlTran, DatabaseName);
        }
    }
}
