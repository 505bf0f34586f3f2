using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// The stock ledger (SanadKala): one row per goods movement, Varede in and Sadere out, of a good (GKalaID) in a store (GInvID),
    /// written by an operation (GOperID, OperKind) on OperDate (yyyy/MM/dd). Opening stock (InvKala) is written as operation kind 132.
    /// </summary>
    public static class SanadKalaData
    {
        private const byte InvKalaOperKind = 132;

        private const string InsertSql = "INSERT INTO [SanadKala] (GSanadKalaID, GCompanyID, FinancialYear, GInvID, GKalaID, GOperID, OperID, OperNo, OperKind, OperDate,"
            + " Varede, Sadere, UnitPrice, TotalPrice, OtherCost, VaredePrice, SaderePrice, GKalaSecUnitID, SecUnitVarede, SecUnitSadere, SefareshNo, RadyabiNo, IsAward, Descript)"
            + " VALUES (@GSanadKalaID, @GCompanyID, @FinancialYear, @GInvID, @GKalaID, @GOperID, @OperID, @OperNo, @OperKind, @OperDate,"
            + " @Varede, @Sadere, @UnitPrice, @TotalPrice, @OtherCost, @VaredePrice, @SaderePrice, @GKalaSecUnitID, @SecUnitVarede, @SecUnitSadere, @SefareshNo, @RadyabiNo, @IsAward, @Descript)";

        #region Ledger rows

        /// <summary>Writes the rows, each with a new GSanadKalaID when it has none.</summary>
        public static void InsertSanadKala_Guid(List<SanadKalaEntity> LstSanadKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (SanadKalaEntity SanadKala in LstSanadKala)
            {
                if (SanadKala.GSanadKalaID == Guid.Empty)
                    SanadKala.GSanadKalaID = Guid.NewGuid();
                SqlHelper.Execute(InsertSql, SanadKala, SqlCon, SqlTran, DatabaseName);
            }
        }

        public static List<SanadKalaEntity> SelectAllByGOperID(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<SanadKalaEntity>("SELECT * FROM [SanadKala] WHERE GOperID = @GOperID ORDER BY OperDate, OperKind", new { GOperID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [SanadKala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [SanadKala] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Opening stock

        /// <summary>Replaces the opening stock of the store for the year with the rows given.</summary>
        public static void InsertInvKala(List<InvKalaEntity> lstInvKala, Guid GInvID, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteInvKalaByYear(new List<InvModel> { new InvModel { GInvID = GInvID } }, FinancialYear, SqlCon, SqlTran, DatabaseName);
            foreach (InvKalaEntity InvKala in lstInvKala)
            {
                InvKala.GInvID = GInvID;
                InvKala.FinancialYear = FinancialYear;
                InvKalaDAL.Insert(InvKala, SqlCon, SqlTran, DatabaseName);
            }
        }

        /// <summary>Rewrites the ledger rows (kind 132, dated the first day of the year, operation id the store) of the store's opening stock.</summary>
        public static void InsertSanadKalaByInvKala(Guid GInvID, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteByKind(new List<InvModel> { new InvModel { GInvID = GInvID } }, FinancialYear, InvKalaOperKind, SqlCon, SqlTran, DatabaseName);
            List<SanadKalaEntity> LstSanadKala = new List<SanadKalaEntity>();
            foreach (InvKalaEntity InvKala in InvKalaDAL.SelectByGInvID(GInvID, FinancialYear, SqlCon, SqlTran, DatabaseName))
                LstSanadKala.Add(new SanadKalaEntity
                {
                    FinancialYear = FinancialYear, GInvID = GInvID, GKalaID = InvKala.GKalaID, GOperID = GInvID, OperKind = InvKalaOperKind,
                    OperDate = FinancialYear + "/01/01", Varede = InvKala.Quantity, UnitPrice = InvKala.UnitPrice, TotalPrice = InvKala.Quantity * InvKala.UnitPrice
                });
            InsertSanadKala_Guid(LstSanadKala, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteInvKalaByYear(List<InvModel> LstInv, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (InvModel Inv in LstInv)
                SqlHelper.Execute("DELETE FROM [InvKala] WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear", new { Inv.GInvID, FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the ledger rows of one operation kind in the stores for the year.</summary>
        public static void DeleteByKind(List<InvModel> LstInv, int FinancialYear, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (InvModel Inv in LstInv)
                SqlHelper.Execute("DELETE FROM [SanadKala] WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear AND OperKind = @OperKind", new { Inv.GInvID, FinancialYear, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Prices

        /// <summary>
        /// SumPrice (total price) and TotalCount (quantity) of the incoming rows of the good in the store (all stores when GInvID is empty)
        /// dated up to ToDate in the year, leaving out the operation being priced (GOperID, OperKind).
        /// </summary>
        public static DataTable GetAllIncomeKala(Guid GKalaID, Guid GInvID, string ToDate, Guid GOperID, byte OperKind, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT COALESCE(SUM(TotalPrice), 0) AS SumPrice, COALESCE(SUM(Varede), 0) AS TotalCount FROM [SanadKala]"
                + " WHERE GKalaID = @GKalaID AND FinancialYear = @FinancialYear AND OperDate <= @ToDate AND Varede > 0 AND NOT (GOperID = @GOperID AND OperKind = @OperKind)"
                + (GInvID == Guid.Empty ? "" : " AND GInvID = @GInvID"),
                new { GKalaID, GInvID, ToDate, GOperID, OperKind, FinancialYear }, SqlCon, SqlTran, DatabaseName).Tables[0];
        }

        public static DataTable GetAllIncomeKala(Guid GKalaID, string ToDate, Guid GOperID, byte OperKind, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return GetAllIncomeKala(GKalaID, Guid.Empty, ToDate, GOperID, OperKind, FinancialYear, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The last receipt of the good up to Date: UnitPrice, OperDate and OperNo; empty when there is none.</summary>
        public static Dictionary<string, string> GetLastKalaPriceByDate(Guid GKalaID, string Date, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DataTable Table = SqlHelper.SelectDataSet("SELECT TOP 1 UnitPrice, OperDate, OperNo FROM [SanadKala] WHERE GKalaID = @GKalaID AND OperKind = @OperKind AND Varede > 0 AND OperDate <= @Date ORDER BY OperDate DESC",
                new { GKalaID, Date, OperKind = (byte)OperKind.ReceiptStock }, SqlCon, SqlTran, DatabaseName).Tables[0];
            Dictionary<string, string> Result = new Dictionary<string, string>();
            if (Table.Rows.Count > 0)
                foreach (DataColumn Column in Table.Columns)
                    Result[Column.ColumnName] = Table.Rows[0][Column].ToString();
            return Result;
        }

        /// <summary>The outgoing rows of a transfer, with the good's code and name: what is to be priced.</summary>
        public static DataTable GetAllTransferKala(Guid GTransferID, int OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT s.GKalaID, s.GInvID, s.OperDate, k.KalaNo, k.KalaName FROM [SanadKala] s JOIN [Kala] k ON k.GKalaID = s.GKalaID"
                + " WHERE s.GOperID = @GTransferID AND s.OperKind = @OperKind AND s.Sadere > 0", new { GTransferID, OperKind }, SqlCon, SqlTran, DatabaseName).Tables[0];
        }

        /// <summary>Prices the good's rows (out and in) of a transfer.</summary>
        public static void SetTransferUnitPrice(Guid GKalaID, Guid GOperID, byte OperKind, decimal UnitPrice, decimal OtherCost, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SanadKala] SET UnitPrice = @UnitPrice, OtherCost = @OtherCost, TotalPrice = @UnitPrice * (Varede + Sadere) + @OtherCost"
                + " WHERE GKalaID = @GKalaID AND GOperID = @GOperID AND OperKind = @OperKind", new { GKalaID, GOperID, OperKind, UnitPrice, OtherCost }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        /// <summary>Deletes the ledger rows that the operation (GOperID, of the kind) wrote.</summary>
        public static void DeleteSanadKalaByGOperID(Guid GOperID, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [SanadKala] WHERE GOperID = @GOperID AND OperKind = @OperKind", new { GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        #region Transfers and the move to a new year

        /// <summary>Deletes the ledger rows of the kind written by the transfers made from the request.</summary>
        public static void DeleteSanadKalaByTransferRequestID(Guid GTransferRequestID, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [SanadKala] WHERE OperKind = @OperKind AND GOperID IN (SELECT GTransferID FROM [Transfer] WHERE GTransferRequestID = @GTransferRequestID)",
                new { GTransferRequestID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Unlocks every store for the year.</summary>
        public static void DeleteLockInvStatus(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [InvStatus] WHERE FinancialYear = @FinancialYear", new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Locks the stores for the year.</summary>
        public static void UpdateInvStatus(List<InvModel> LstInv, int FinancialYear, string CompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (InvModel Inv in LstInv)
                SqlHelper.Execute("INSERT INTO [InvStatus] (GInvID, FinancialYear, CompanyID) VALUES (@GInvID, @FinancialYear, @CompanyID)", new { Inv.GInvID, FinancialYear, CompanyID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Makes each store's closing stock of the year (quantity, at the average price of what came in) its opening stock (kind 132) of the next year.
        /// A good left without stock or without a price is not carried and is reported.
        /// </summary>
        public static List<DORSANEX.CommonLibrary.ErrorEntity> TransferInvToNewYear(List<InvModel> lstInv, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            List<DORSANEX.CommonLibrary.ErrorEntity> LstError = new List<DORSANEX.CommonLibrary.ErrorEntity>();
            foreach (InvModel Inv in lstInv)
            {
                DataTable Closing = SqlHelper.SelectDataSet("SELECT s.GKalaID, k.KalaNo, k.KalaName, SUM(s.Varede - s.Sadere) AS Quantity,"
                    + " ISNULL(SUM(CASE WHEN s.Varede > 0 THEN s.TotalPrice ELSE 0 END) / NULLIF(SUM(s.Varede), 0), 0) AS UnitPrice"
                    + " FROM [SanadKala] s LEFT JOIN [Kala] k ON k.GKalaID = s.GKalaID WHERE s.GInvID = @GInvID AND s.FinancialYear = @FinancialYear GROUP BY s.GKalaID, k.KalaNo, k.KalaName",
                    new { Inv.GInvID, FinancialYear }, SqlCon, SqlTran, DatabaseName).Tables[0];
                List<InvKalaEntity> LstInvKala = new List<InvKalaEntity>();
                foreach (DataRow Row in Closing.Rows)
                {
                    decimal Quantity = Convert.ToDecimal(Row["Quantity"]), UnitPrice = Convert.ToDecimal(Row["UnitPrice"]);
                    if (Quantity > 0 && UnitPrice > 0)
                        LstInvKala.Add(new InvKalaEntity { GKalaID = new Guid(Row["GKalaID"].ToString()), Quantity = Quantity, UnitPrice = UnitPrice });
                    else
                        LstError.Add(new DORSANEX.CommonLibrary.ErrorEntity { ECode = Row["KalaNo"].ToString(), EName = Row["KalaName"].ToString(), ECode1 = Inv.GInvID.ToString(),
                            EDesc = Quantity > 0 ? "The good has no price." : "The good has no stock." });
                }
                InsertInvKala(LstInvKala, Inv.GInvID, FinancialYear + 1, SqlCon, SqlTran, DatabaseName);
                InsertSanadKalaByInvKala(Inv.GInvID, FinancialYear + 1, SqlCon, SqlTran, DatabaseName);
            }
            return LstError;
        }

        #endregion

        #region Stock checks

        /// <summary>
        /// The goods of LstKala that would be short in their store: the stock there in the year up to Date, plus the changes given
        /// (in, EntryKind 1: newValue less oldValue; out: oldValue less newValue), below zero. One a good and store, with its KalaNo, KalaName and InvName.
        /// </summary>
        public static List<KalaEntityChMojodi> CheckKalaMojoodiNew(List<KalaEntityChMojodi> LstKala, int FinancialYear, string Date, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            List<KalaEntityChMojodi> Result = new List<KalaEntityChMojodi>();
            foreach (var Item in LstKala.GroupBy(k => new { k.GKalaID, k.GInvID }))
            {
                object Params = new { Item.Key.GKalaID, Item.Key.GInvID, FinancialYear, Date };
                decimal Mojoodi = Convert.ToDecimal(SqlHelper.Scalar("SELECT COALESCE(SUM(Varede - Sadere), 0) FROM [SanadKala] WHERE GKalaID = @GKalaID AND GInvID = @GInvID AND FinancialYear = @FinancialYear AND OperDate <= @Date",
                    Params, SqlCon, SqlTran, DatabaseName)) + Item.Sum(k => k.EntryKind == 1 ? k.newValue - k.oldValue : k.oldValue - k.newValue);
                if (Mojoodi < 0)
                    Result.Add(SqlHelper.SelectOne<KalaEntityChMojodi>("SELECT GKalaID, KalaNo, KalaName, (SELECT InvName FROM [Inv] WHERE GInvID = @GInvID) AS InvName FROM [Kala] WHERE GKalaID = @GKalaID",
                        Params, SqlCon, SqlTran, DatabaseName) ?? Item.First());
            }
            return Result;
        }

        #endregion

        /// <summary>Clears the prices that the automatic pricing gave the year's rows between the dates (the rows whose Filo is below 10).</summary>
        public static void DeletePricing(int year, string FromDate, string ToDate, bool OrderSadere, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SanadKala] SET UnitPrice = 0, TotalPrice = 0 WHERE FinancialYear = @year AND OperDate BETWEEN @FromDate AND @ToDate AND "
                + CalcCostDAL.FiloSql + " < 10" + CalcCostDAL.OrderSadereSql, new { year, FromDate, ToDate, OrderSadere }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Brings the unit price of every priced row (Filo below 10) in line with its total, after the totals were rounded.</summary>
        public static void UpdateUnitPrice(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SanadKala] SET UnitPrice = (TotalPrice - COALESCE(OtherCost, 0)) * 1.0 / (Varede + Sadere) WHERE Varede + Sadere > 0 AND UnitPrice > 0 AND " + CalcCostDAL.FiloSql + " < 10",
                null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
