/*
 * Reads and writes stock transfers between stores in the Transfer table and ties them to their
 * items and ledger rows. Inserts build their column and parameter lists from one Columns constant,
 * and Update leaves the approval fields GOkBy and OkDate to UpdateForOK. Deletes remove child rows
 * before the header within whatever connection and transaction the caller passes, and numbering,
 * listings by year, month or creator, and store-usage probes complete the class.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Transfers between stores (Transfer); their items are in TransferItems and their movements in SanadKala (GOperID the transfer).</summary>
    public static class TransferDAL
    {
        /// <summary>
        /// Each name doubles as its parameter name in InsertWithId, so entries must be separated by
        /// exactly ", " for the @ prefixes to land; the continuation strings begin with a space to
        /// keep that pattern at each join.
        /// </summary>
        private const string Columns = "GTransferID, GCompanyID, TransferID, TransferNo, TransferDate, RegDate, FinancialYear, GFromInvID, GToInvID, SRFromInv, SRToInv, AtfNo, Description,"
            + " FinalStatusCode, GCreatedBy, CreatedDate, LastUpdatedDate, GOkBy, OkDate, GTransferRequestID, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId,"
            + " TahvilDate, TahvilTime, TahvilGirande, TahvilDesc";

        public static Guid Insert(TransferModel Transfer, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Filling the id before the insert means the caller's object holds the id that was
            // written, and the same value is returned.
            if (Transfer.GTransferID == Guid.Empty)
                Transfer.GTransferID = Guid.NewGuid();
            InsertWithId(Transfer, SqlCon, SqlTran, DatabaseName);
            return Transfer.GTransferID;
        }

        /// <summary>Writes the transfer under the GTransferID it has.</summary>
        public static void InsertWithId(TransferModel Transfer, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Replace puts @ after each comma and the literal @ covers the first name, so
            // "GTransferID, GCompanyID, ..." becomes "@GTransferID, @GCompanyID, ...". An empty
            // GTransferID is written as it is, since only Insert fills it in.
            SqlHelper.Execute("INSERT INTO [Transfer] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")", Transfer, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(TransferModel Transfer, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key, GCompanyID, TransferID, FinancialYear, RegDate, GCreatedBy, CreatedDate,
            // GOkBy, OkDate, GTransferRequestID and GSaleRequestID are left out of the SET list
            // and keep their values.
            SqlHelper.Execute("UPDATE [Transfer] SET TransferNo = @TransferNo, TransferDate = @TransferDate, GFromInvID = @GFromInvID, GToInvID = @GToInvID, SRFromInv = @SRFromInv, SRToInv = @SRToInv,"
                + " AtfNo = @AtfNo, Description = @Description, FinalStatusCode = @FinalStatusCode, LastUpdatedDate = @LastUpdatedDate, CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2,"
                + " MasrafUnitId = @MasrafUnitId, TahvilDate = @TahvilDate, TahvilTime = @TahvilTime, TahvilGirande = @TahvilGirande, TahvilDesc = @TahvilDesc WHERE GTransferID = @GTransferID",
                Transfer, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateForOK(Guid GTransferID, Guid GOkBy, string OkDate, byte FinalStatusCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [Transfer] SET GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode WHERE GTransferID = @GTransferID",
                new { GTransferID, GOkBy, OkDate, FinalStatusCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Transfer] WHERE GTransferID = @GTransferID", new { GTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the transfer with its items and its ledger rows (OperKind).</summary>
        public static void Delete(TransferModel Transfer, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Ledger rows of this OperKind for the transfer go first, then its items, and the
            // header last, so no item or ledger row is left naming a removed transfer. All three
            // calls share SqlCon and SqlTran, so a transaction passed in covers them together.
            SanadKalaData.DeleteSanadKalaByGOperID(Transfer.GTransferID, OperKind, SqlCon, SqlTran, DatabaseName);
            TransferItemsDAL.DeleteByGTransferID(Transfer.GTransferID, SqlCon, SqlTran, DatabaseName);
            Delete(Transfer.GTransferID, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the transfers made from the request, with their items.</summary>
        public static void DeleteByGTransferRequestID(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The items must go first, because their subquery finds the transfers through the
            // Transfer rows; deleting those rows first would leave the items behind. Ledger rows
            // are not touched here.
            SqlHelper.Execute("DELETE FROM [TransferItems] WHERE GTransferID IN (SELECT GTransferID FROM [Transfer] WHERE GTransferRequestID = @GTransferRequestID)", new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("DELETE FROM [Transfer] WHERE GTransferRequestID = @GTransferRequestID", new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>True when transfers have been made from the request.</summary>
        public static bool SelectByGTransferRequestID(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The query yields 1 when any transfer carries the request id and no row otherwise,
            // and the null test turns that into true or false.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Transfer] WHERE GTransferRequestID = @GTransferRequestID", new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName) != null;
        }

        /// <summary>The number after the year's highest transfer number.</summary>
        public static string GetNextNo(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Numbers restart in each FinancialYear and the CAST compares them as int, so "9" and
            // "10" give "11"; a year with no transfers gives "1" through ISNULL, and a TransferNo
            // that is not an int makes the query fail.
            return Convert.ToString(SqlHelper.Scalar("SELECT ISNULL(MAX(CAST(TransferNo AS int)), 0) + 1 FROM [Transfer] WHERE FinancialYear = @FinancialYear", new { FinancialYear }, SqlCon, SqlTran, DatabaseName));
        }

        public static TransferModel Select(Guid GTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TransferModel>("SELECT * FROM [Transfer] WHERE GTransferID = @GTransferID", new { GTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<TransferModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<TransferModel>("SELECT * FROM [Transfer] ORDER BY FinancialYear, TransferDate, TransferNo", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The year's transfers dated in the month.</summary>
        public static List<TransferModel> SelectAllByMonth(int FinancialYear, int Month, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The pattern expects yyyy/MM/dd text: Month 5 becomes "____/05/%", where each
            // underscore matches one character of the year and % matches the day.
            return SqlHelper.SelectList<TransferModel>("SELECT * FROM [Transfer] WHERE FinancialYear = @FinancialYear AND TransferDate LIKE @Month ORDER BY TransferDate, TransferNo",
                new { FinancialYear, Month = "____/" + Month.ToString("00") + "/%" }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The year's transfers made by the user GuCode.</summary>
        public static List<TransferModel> SelectAllByFinancialYear(int FinancialYear, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // GuCode is matched against GCreatedBy, so the list holds the transfers the user
            // created, not the ones the user approved.
            return SqlHelper.SelectList<TransferModel>("SELECT * FROM [Transfer] WHERE FinancialYear = @FinancialYear AND GCreatedBy = @GuCode ORDER BY TransferDate, TransferNo",
                new { FinancialYear, GuCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGFromInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 when any transfer leaves from the store and no row otherwise;
            // SelectByGToInvIDTop does the same for the receiving store.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Transfer] WHERE GFromInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGToInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Transfer] WHERE GToInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
