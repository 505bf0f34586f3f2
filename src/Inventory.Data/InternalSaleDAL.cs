/*
 * Reads and writes internal sales in [InternalSale] and links them to their goods and ledger rows.
 * Insert and Update share one Columns list, which string edits turn into parameter lists, so a
 * column added there is written by both. Insert also writes the key and creation columns, which
 * Update never touches. Delete removes the ledger rows, then the goods, then the sale.
 * ChaneSanadByKardex rewrites voucher line amounts from the priced ledger rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Internal sales between branches (InternalSale); their goods are in InternalSaleItems, their movements in SanadKala (GOperID the sale).</summary>
    public static class InternalSaleDAL
    {
        /// <summary>
        /// Each name must be both a column and an InternalSaleModel property, because Insert and
        /// Update turn every name into an @-parameter. The names are separated by exactly ", ",
        /// which the Replace and Split below rely on.
        /// </summary>
        private const string Columns = "GCompanyID, InternalSaleID, InternalSaleNo, InternalSaleDate, FinancialYear, GFromInvId, GToInvId, SRFromInv, SRToInv, GFromBranchId, GToBranchId,"
            + " FromBranchName, ToBranchName, GSellerId, GBuyerId, Description, SanadNo, FinalStatusCode, GLastUpDatedBy, LastUpdatedDate";

        public static Guid Insert(InternalSaleModel InternalSale, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (InternalSale.GInternalSaleId == Guid.Empty)
                InternalSale.GInternalSaleId = Guid.NewGuid();
            string InsertColumns = "GInternalSaleId, GCreatedBy, CreatedDate, " + Columns;
            // Replace turns "A, B" into "A, @B", and the leading "@" covers the first name. The
            // result is VALUES (@GInternalSaleId, @GCreatedBy, ...).
            SqlHelper.Execute("INSERT INTO [InternalSale] (" + InsertColumns + ") VALUES (@" + InsertColumns.Replace(", ", ", @") + ")", InternalSale, SqlCon, SqlTran, DatabaseName);
            return InternalSale.GInternalSaleId;
        }

        public static void Update(InternalSaleModel InternalSale, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Builds "GCompanyID = @GCompanyID, InternalSaleID = @InternalSaleID, ...".
            // GCreatedBy, CreatedDate, GSanadId, GOkBy and OkDate are not in Columns, so Update
            // never changes them; the last three change only through UpdateSanad and UpdateForOK.
            SqlHelper.Execute("UPDATE [InternalSale] SET " + string.Join(", ", Columns.Split(", ").Select(Column => Column + " = @" + Column)) + " WHERE GInternalSaleId = @GInternalSaleId",
                InternalSale, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Writes the sale's voucher key (GSanadId).</summary>
        public static void UpdateSanad(InternalSaleModel InternalSale, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [InternalSale] SET GSanadId = @GSanadId WHERE GInternalSaleId = @GInternalSaleId", InternalSale, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateForOK(Guid GInternalSaleId, Guid GOkBy, string OkDate, byte FinalStatusCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [InternalSale] SET GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode WHERE GInternalSaleId = @GInternalSaleId",
                new { GInternalSaleId, GOkBy, OkDate, FinalStatusCode }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the sale with its goods and its ledger rows (of kind OperKind).</summary>
        public static void Delete(InternalSaleModel InternalSale, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The order is ledger rows, then goods, then the sale, so child rows go before the row
            // they point at. The same connection and transaction are handed to all three deletes.
            SanadKalaData.DeleteSanadKalaByGOperID(InternalSale.GInternalSaleId, OperKind, SqlCon, SqlTran, DatabaseName);
            InternalSaleItemsDAL.DeleteByGInternalSaleId(InternalSale.GInternalSaleId, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("DELETE FROM [InternalSale] WHERE GInternalSaleId = @GInternalSaleId", InternalSale, SqlCon, SqlTran, DatabaseName);
        }

        public static InternalSaleModel Select(Guid GInternalSaleId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<InternalSaleModel>("SELECT * FROM [InternalSale] WHERE GInternalSaleId = @GInternalSaleId", new { GInternalSaleId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<InternalSaleModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<InternalSaleModel>("SELECT * FROM [InternalSale] ORDER BY FinancialYear, InternalSaleDate, InternalSaleNo", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The sales of the year made by the user (GuCode).</summary>
        public static List<InternalSaleModel> SelectAllByFinancialYear(int FinancialYear, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<InternalSaleModel>("SELECT * FROM [InternalSale] WHERE FinancialYear = @FinancialYear AND GCreatedBy = @GuCode ORDER BY InternalSaleDate, InternalSaleNo",
                new { FinancialYear, GuCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGFromInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 only when at least one sale uses this store as its source, and no row
            // otherwise. SelectByGToInvIDTop asks the same question of the destination store.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [InternalSale] WHERE GFromInvId = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGToInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [InternalSale] WHERE GToInvId = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Posts the store lines of the vouchers of the internal sales between the dates at the priced cost of their ledger rows (kind 144).</summary>
        public static void ChaneSanadByKardex(string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Sums the TotalPrice of the kind-144 ledger rows that belong to the sales on the
            // line's own voucher, counting only stores whose GAccID is the line's account. {0} is
            // Varede for debit lines and Sadere for credit lines.
            const string Cost = "(SELECT SUM(s.TotalPrice) FROM [SanadKala] s JOIN [Inv] i ON i.GInvID = s.GInvID JOIN [InternalSale] x ON x.GInternalSaleId = s.GOperID"
                + " WHERE x.GSanadId = [Sanadrad].GSanadID AND s.OperKind = 144 AND i.GAccID = [Sanadrad].GAccID AND s.{0} > 0)";
            // Only lines on vouchers of sales dated between the two dates (inclusive) are changed,
            // and only if the line already has a positive amount on that side and the cost is
            // positive. A line with no priced rows keeps its amount instead of becoming null.
            const string Sales = " WHERE GSanadID IN (SELECT GSanadId FROM [InternalSale] WHERE InternalSaleDate BETWEEN @FromDate AND @ToDate) AND {0} > 0 AND {1} > 0";
            // Example: a debit line on account A, whose sales have rows in A's stores with Varede
            // > 0 and TotalPrice 300 and 200, gets Debit 500.
            SqlHelper.Execute("UPDATE [Sanadrad] SET Debit = " + string.Format(Cost, "Varede") + string.Format(Sales, "Debit", string.Format(Cost, "Varede")), new { FromDate, ToDate }, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("UPDATE [Sanadrad] SET Credit = " + string.Format(Cost, "Sadere") + string.Format(Sales, "Credit", string.Format(Cost, "Sadere")), new { FromDate, ToDate }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
