using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using JalnovoAccModel;

namespace Inventory.Data
{
    /// <summary>
    /// The automatic inventory pricing: the dates to price (AutoInvPriceLog), the ledger rows (SanadKala) of a date and the prices that
    /// the moving weighted average of the good in its store gives them, the sums the pricing vouchers post, and the period vouchers (YearMonthSanad).
    /// A row that keeps its own price (receipts other than returned sales, opening stock 132, counting 139) has Filo 11; the others Filo 1.
    /// Also named CalculateCostDAL and CalcCostDAL_New.
    /// </summary>
    public static class CalcCostDAL
    {
        /// <summary>The Filo of a ledger row, in a statement whose ledger table is not aliased.</summary>
        internal const string FiloSql = "CASE WHEN [SanadKala].OperKind IN (132, 139) OR ([SanadKala].OperKind = 135 AND NOT EXISTS"
            + " (SELECT 1 FROM [ReceiptStock] r WHERE r.GReceiptStockID = [SanadKala].GOperID AND r.ReciveKindCode = 2)) THEN 11 ELSE 1 END";

        /// <summary>Orders of goods in transit (kind 10) are priced only when OrderSadere is set.</summary>
        internal const string OrderSadereSql = " AND (@OrderSadere = 1 OR NOT EXISTS (SELECT 1 FROM [OrderStock] o WHERE o.GOrderStockID = [SanadKala].GOperID AND o.OrderKindCode = 10))";

        /// <summary>The priced total in (vp) and out (sp) of the rows summed.</summary>
        private const string InOutSql = "COALESCE(SUM(CASE WHEN Varede > 0 THEN TotalPrice ELSE 0 END), 0) AS vp, COALESCE(SUM(CASE WHEN Sadere > 0 THEN TotalPrice ELSE 0 END), 0) AS sp";

        #region Dates to price

        /// <summary>Registers, under the batch AutoInvPrice, every ledger date of the year between the dates; returns how many.</summary>
        public static int InsertOperDateList(Guid AutoInvPrice, string fromDate, string toDate, int year, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            int Count = 0;
            foreach (string OperDate in SelectOperDateList(fromDate, toDate, year, SqlCon, SqlTran, DatabaseName))
                Count += InsertPriceDate(AutoInvPrice, OperDate, year, GuCode, SqlCon, SqlTran, DatabaseName);
            return Count;
        }

        /// <summary>Registers the last day of every month between the dates, the date a month's voucher is made on.</summary>
        public static void InsertSanadDates(Guid AutoInvPrice, string fromDate, string toDate, int year, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            for (int Month = int.Parse(fromDate.Substring(5, 2)); Month <= int.Parse(toDate.Substring(5, 2)); Month++)
            {
                int LastDay = Month <= 6 ? 31 : Month <= 11 ? 30 : new PersianCalendar().GetDaysInMonth(year, 12);
                string MonthEnd = year.ToString("0000") + "/" + Month.ToString("00") + "/" + LastDay.ToString("00");
                if (string.CompareOrdinal(MonthEnd, fromDate) >= 0 && string.CompareOrdinal(MonthEnd, toDate) <= 0)
                    InsertPriceDate(AutoInvPrice, MonthEnd, year, GuCode, SqlCon, SqlTran, DatabaseName);
            }
        }

        private static int InsertPriceDate(Guid GID, string AutoPriceDate, int FinancialYear, Guid GCreatedBy, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return SqlHelper.Execute("INSERT INTO [AutoInvPriceLog] (GID, AutoPriceDate, FinancialYear, GCreatedBy, PriceStatus)"
                + " SELECT @GID, @AutoPriceDate, @FinancialYear, @GCreatedBy, 0 WHERE NOT EXISTS (SELECT 1 FROM [AutoInvPriceLog] WHERE GID = @GID AND AutoPriceDate = @AutoPriceDate)",
                new { GID, AutoPriceDate, FinancialYear, GCreatedBy }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The dates of the year between the dates that the ledger has rows on, in order.</summary>
        public static List<string> SelectOperDateList(string fromDate, string toDate, int year, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            List<string> Result = new List<string>();
            foreach (DataRow Row in SqlHelper.SelectDataSet("SELECT DISTINCT OperDate FROM [SanadKala] WHERE FinancialYear = @year AND OperDate BETWEEN @fromDate AND @toDate ORDER BY OperDate",
                new { fromDate, toDate, year }, SqlCon, SqlTran, DatabaseName).Tables[0].Rows)
                Result.Add(Row["OperDate"].ToString());
            return Result;
        }

        /// <summary>Marks the receipts and orders of the year between the dates final once priced.</summary>
        public static void Update_Resid_Havale_Status(string FromDate, string ToDate, int year, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            object Parameters = new { FromDate, ToDate, year, FinalStatusCode = (int)FinalStatusCode.Submited };
            SqlHelper.Execute("UPDATE [ReceiptStock] SET FinalStatusCode = @FinalStatusCode WHERE FinancialYear = @year AND ReceiptStockDate BETWEEN @FromDate AND @ToDate", Parameters, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("UPDATE [OrderStock] SET FinalStatusCode = @FinalStatusCode WHERE FinancialYear = @year AND OrderStockDate BETWEEN @FromDate AND @ToDate", Parameters, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Pricing the ledger rows

        /// <summary>The ledger rows of the date, those that keep their own price (Filo 11) first.</summary>
        public static List<SanadKalaPricingEntity> SelectOperationByDate(string OperDate, int FinancialYear, bool OrderSadere, bool SefRad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<SanadKalaPricingEntity>("SELECT [SanadKala].GSanadKalaID, [SanadKala].GKalaID, [SanadKala].GInvID, [SanadKala].GOperID, [SanadKala].OperKind,"
                + " COALESCE((SELECT o.OrderKindCode FROM [OrderStock] o WHERE o.GOrderStockID = [SanadKala].GOperID), 0) AS OperKindCode, " + FiloSql + " AS Filo,"
                + " [SanadKala].OperNo, [SanadKala].SefareshNo, [SanadKala].RadyabiNo, k.KalaNo, k.KalaName, i.InvName, [SanadKala].Varede + [SanadKala].Sadere AS Quantity, [SanadKala].Descript,"
                + " (SELECT SUM(r.Varede - r.Sadere) FROM [SanadKala] r WHERE r.GKalaID = [SanadKala].GKalaID AND r.GInvID = [SanadKala].GInvID"
                + " AND r.FinancialYear = [SanadKala].FinancialYear AND r.OperDate <= [SanadKala].OperDate) AS KRemain"
                + " FROM [SanadKala] LEFT JOIN [Kala] k ON k.GKalaID = [SanadKala].GKalaID LEFT JOIN [Inv] i ON i.GInvID = [SanadKala].GInvID"
                + " WHERE [SanadKala].OperDate = @OperDate AND [SanadKala].FinancialYear = @FinancialYear" + OrderSadereSql + " ORDER BY Filo DESC, [SanadKala].OperKind",
                new { OperDate, FinancialYear, OrderSadere }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The store of a receipt.</summary>
        public static Guid SelectSInv(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            object GInvID = SqlHelper.Scalar("SELECT GInvID FROM [ReceiptStock] WHERE GReceiptStockID = @GOperID", new { GOperID }, SqlCon, SqlTran, DatabaseName);
            return GInvID == null ? Guid.Empty : new Guid(GInvID.ToString());
        }

        /// <summary>The store that the good leaves in the operation (the sending store of a transfer).</summary>
        public static Guid SelectBSInv(Guid GOperID, Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            object GInvID = SqlHelper.Scalar("SELECT TOP 1 GInvID FROM [SanadKala] WHERE GOperID = @GOperID AND GKalaID = @GKalaID AND Sadere > 0", new { GOperID, GKalaID }, SqlCon, SqlTran, DatabaseName);
            return GInvID == null ? Guid.Empty : new Guid(GInvID.ToString());
        }

        /// <summary>
        /// Prices a ledger row whose Filo is below 10 at the cost of the good in store GInvID before the operation: the moving weighted average
        /// (value over quantity left of the priced rows up to the date), or with SimplePricing the average of the receipts alone; with SefRad
        /// only rows of the same order and tracking numbers count. A good with no priced receipt before it is returned as an error.
        /// </summary>
        public static ErrorEntity UpdateUnitPrice(Guid GSanadKalaID, Guid GKalaID, Guid GInvID, int FinancialYear, string OperDate, Guid GOperID, int OperKind, int Filo, int OperKindCode,
            bool SimplePricing, bool SefRad, string SefareshNo, string RadyabiNo, decimal Quantity, string Descript, decimal KRemain,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (Filo >= 10)
                return new ErrorEntity();
            DataRow Cost = SqlHelper.SelectDataSet("SELECT COALESCE(SUM(CASE WHEN Varede > 0 THEN TotalPrice ELSE 0 END), 0) AS InPrice, COALESCE(SUM(Varede), 0) AS InQty,"
                + " COALESCE(SUM(CASE WHEN Sadere > 0 THEN TotalPrice ELSE 0 END), 0) AS OutPrice, COALESCE(SUM(Sadere), 0) AS OutQty FROM [SanadKala]"
                + " WHERE GKalaID = @GKalaID AND GInvID = @GInvID AND FinancialYear = @FinancialYear AND OperDate <= @OperDate AND GOperID <> @GOperID"
                + " AND (UnitPrice > 0 OR (Varede > 0 AND TotalPrice > 0))"
                + " AND (@SefRad = 0 OR (COALESCE(SefareshNo, '') = @SefareshNo AND COALESCE(RadyabiNo, '') = @RadyabiNo))",
                new { GKalaID, GInvID, FinancialYear, OperDate, GOperID, SefRad, SefareshNo = SefareshNo ?? "", RadyabiNo = RadyabiNo ?? "" }, SqlCon, SqlTran, DatabaseName).Tables[0].Rows[0];
            decimal InPrice = Convert.ToDecimal(Cost["InPrice"]), InQty = Convert.ToDecimal(Cost["InQty"]);
            decimal LeftPrice = InPrice - Convert.ToDecimal(Cost["OutPrice"]), LeftQty = InQty - Convert.ToDecimal(Cost["OutQty"]);
            if (InQty <= 0)
            {
                SanadKalaPricingEntity Row = SqlHelper.SelectOne<SanadKalaPricingEntity>("SELECT s.OperNo, k.KalaNo, k.KalaName, i.InvName FROM [SanadKala] s"
                    + " LEFT JOIN [Kala] k ON k.GKalaID = s.GKalaID LEFT JOIN [Inv] i ON i.GInvID = @GInvID WHERE s.GSanadKalaID = @GSanadKalaID",
                    new { GSanadKalaID, GInvID }, SqlCon, SqlTran, DatabaseName) ?? new SanadKalaPricingEntity();
                return new ErrorEntity
                {
                    ECode = string.IsNullOrEmpty(Row.KalaNo) ? GKalaID.ToString() : Row.KalaNo, ECode1 = Row.InvName, EName = Row.KalaName,
                    EDesc = "کالا پیش از حواله " + Row.OperNo + " در تاریخ " + OperDate + " رسید قیمت دار ندارد"
                };
            }
            decimal UnitPrice = SimplePricing || LeftQty <= 0 ? InPrice / InQty : LeftPrice / LeftQty;
            SetPrice(GSanadKalaID, UnitPrice, Quantity, SqlCon, SqlTran, DatabaseName);
            return new ErrorEntity();
        }

        private static void SetPrice(Guid GSanadKalaID, decimal UnitPrice, decimal Quantity, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            SqlHelper.Execute("UPDATE [SanadKala] SET UnitPrice = @UnitPrice, TotalPrice = @TotalPrice + COALESCE(OtherCost, 0) WHERE GSanadKalaID = @GSanadKalaID",
                new { GSanadKalaID, UnitPrice = Math.Round(UnitPrice, 4), TotalPrice = Math.Round(UnitPrice * Quantity) }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Prices the incoming row of a transfer at the unit price of the good's outgoing row in the same operation.</summary>
        public static ErrorEntity UpdateUnitPrice_Reciept_Enteghal(Guid GSanadKalaID, Guid GOperID, Guid GKalaID, Guid GInvID, int FinancialYear, bool SimplePricing, decimal Quantity, decimal KRemain,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            object UnitPrice = SqlHelper.Scalar("SELECT TOP 1 UnitPrice FROM [SanadKala] WHERE GOperID = @GOperID AND GKalaID = @GKalaID AND Sadere > 0 AND UnitPrice > 0",
                new { GOperID, GKalaID }, SqlCon, SqlTran, DatabaseName);
            if (UnitPrice == null)
                return new ErrorEntity { ECode = GKalaID.ToString(), ECode1 = GInvID.ToString(), EDesc = "حواله انتقال این کالا قیمت ندارد" };
            SetPrice(GSanadKalaID, Convert.ToDecimal(UnitPrice), Quantity, SqlCon, SqlTran, DatabaseName);
            return new ErrorEntity();
        }

        /// <summary>Prices an assembly: its consumed goods at their cost, its products at the consumed total over their quantity.</summary>
        public static ErrorEntity UpdateUnitPrice_KalaAssembly(Guid GOperID, bool SimplePricing, bool SefRad, string OperDate, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return PriceProducts(GOperID, FinancialYear, OperDate, SimplePricing, SefRad, false, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Prices an outsourced production: consumed goods at their cost, products at that total with the contractor's and other payments.</summary>
        public static void UpdateUnitPrice_BoroonSepari(Guid GOperID, int FinancialYear, string OperDate, bool SimplePricing, bool SefRad, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            PriceProducts(GOperID, FinancialYear, OperDate, SimplePricing, SefRad, true, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateUnitPrice_Production(Guid GOperID, Guid GKalaID, Guid GInvID, int FinancialYear, int Month, bool SimplePricing, bool SefRad, Guid GuCode, string OperDate,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            PriceProducts(GOperID, FinancialYear, OperDate, SimplePricing, SefRad, true, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateUnitPrice_PinpProduct(Guid GOperID, Guid GKalaID, Guid GInvID, int FinancialYear, int Month, bool SimplePricing, bool SefRad, string OperDate,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            PriceProducts(GOperID, FinancialYear, OperDate, SimplePricing, SefRad, true, SqlCon, SqlTran, DatabaseName);
        }

        private static ErrorEntity PriceProducts(Guid GOperID, int FinancialYear, string OperDate, bool SimplePricing, bool SefRad, bool WithPayments, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            ErrorEntity Result = new ErrorEntity();
            foreach (SanadKalaPricingEntity Row in SelectOperRows(GOperID, Guid.Empty, "Sadere > 0", SqlCon, SqlTran, DatabaseName))
            {
                ErrorEntity Error = UpdateUnitPrice(Row.GSanadKalaID, Row.GKalaID, Row.GInvID, FinancialYear, OperDate, GOperID, 0, 1, 0, SimplePricing, SefRad, Row.SefareshNo, Row.RadyabiNo, Row.Quantity, "", 0, SqlCon, SqlTran, DatabaseName);
                if (!string.IsNullOrEmpty(Error.ECode))
                    Result = Error;
            }
            decimal AbsPayment = 0, AbsHead = 0, AbsPaymankar = 0;
            bool IsPiecework = false;
            if (WithPayments)
                CalculatePaymentForProduct(GOperID, ref AbsPayment, ref AbsHead, ref IsPiecework, ref AbsPaymankar, FinancialYear, 0, SqlCon, SqlTran, DatabaseName);
            decimal Cost = GetSumMaterialsForProduct(GOperID, SqlCon, SqlTran, DatabaseName) + AbsPayment + AbsHead + AbsPaymankar;
            object Quantity = SqlHelper.Scalar("SELECT SUM(Varede) FROM [SanadKala] WHERE GOperID = @GOperID AND Varede > 0", new { GOperID }, SqlCon, SqlTran, DatabaseName);
            if (Quantity != null && Convert.ToDecimal(Quantity) > 0)
                SqlHelper.Execute("UPDATE [SanadKala] SET UnitPrice = @UnitPrice, TotalPrice = ROUND(@UnitPrice * Varede, 0) + COALESCE(OtherCost, 0) WHERE GOperID = @GOperID AND Varede > 0",
                    new { GOperID, UnitPrice = Math.Round(Cost / Convert.ToDecimal(Quantity), 4) }, SqlCon, SqlTran, DatabaseName);
            return Result;
        }

        /// <summary>The operation's ledger rows that Filter picks (GKalaID given as @GKalaID), with their quantity.</summary>
        private static List<SanadKalaPricingEntity> SelectOperRows(Guid GOperID, Guid GKalaID, string Filter, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return SqlHelper.SelectList<SanadKalaPricingEntity>("SELECT GSanadKalaID, GKalaID, GInvID, Varede + Sadere AS Quantity, SefareshNo, RadyabiNo FROM [SanadKala] WHERE GOperID = @GOperID AND " + Filter,
                new { GOperID, GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region The same, in the forms AutoInvPricingBLL_New (CalcCostDAL_New) calls them: the year taken from the date

        /// <summary>Prices the good's rows of the operation at its cost in store GInvID, as UpdateUnitPrice prices a row.</summary>
        public static ErrorEntity UpdateUnitPrice(Guid GKalaID, Guid GInvID, string OperDate, Guid GOperID, int OperKind, int Filo, int OperKindCode, bool SimplePricing, bool SefRad,
            string SefareshNo, string RadyabiNo, decimal Quantity, string Descript, decimal KRemain, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            ErrorEntity Result = new ErrorEntity();
            foreach (SanadKalaPricingEntity Row in SelectOperRows(GOperID, GKalaID, "GKalaID = @GKalaID", SqlCon, SqlTran, DatabaseName))
            {
                ErrorEntity Error = UpdateUnitPrice(Row.GSanadKalaID, GKalaID, GInvID, int.Parse(OperDate.Substring(0, 4)), OperDate, GOperID, OperKind, Filo, OperKindCode,
                    SimplePricing, SefRad, SefareshNo, RadyabiNo, Row.Quantity, Descript, KRemain, SqlCon, SqlTran, DatabaseName);
                if (!string.IsNullOrEmpty(Error.ECode))
                    Result = Error;
            }
            return Result;
        }

        /// <summary>Prices the good's incoming rows of the transfer, as UpdateUnitPrice_Reciept_Enteghal prices a row.</summary>
        public static ErrorEntity UpdateUnitPrice_Reciept_Enteghal(Guid GOperID, Guid GKalaID, Guid GInvID, bool SimplePricing, decimal Quantity, decimal KRemain, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            ErrorEntity Result = new ErrorEntity();
            foreach (SanadKalaPricingEntity Row in SelectOperRows(GOperID, GKalaID, "GKalaID = @GKalaID AND Varede > 0", SqlCon, SqlTran, DatabaseName))
                Result = UpdateUnitPrice_Reciept_Enteghal(Row.GSanadKalaID, GOperID, GKalaID, GInvID, 0, SimplePricing, Row.Quantity, KRemain, SqlCon, SqlTran, DatabaseName);
            return Result;
        }

        public static ErrorEntity UpdateUnitPrice_KalaAssembly(Guid GOperID, bool SimplePricing, bool SefRad, string OperDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return PriceProducts(GOperID, int.Parse(OperDate.Substring(0, 4)), OperDate, SimplePricing, SefRad, false, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateUnitPrice_BoroonSepari(Guid GOperID, string OperDate, bool SimplePricing, bool SefRad, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            PriceProducts(GOperID, int.Parse(OperDate.Substring(0, 4)), OperDate, SimplePricing, SefRad, true, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Clears the prices of the year's rows between the dates that the pricing computes, before it prices them again.</summary>
        public static void PrepareCalcCost_New(string year, string fromDate, string toDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SanadKalaData.DeletePricing(int.Parse(year), fromDate, toDate, true, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The year's assemblies between the dates: the priced total of their products (vp) and of what they consumed (sp).</summary>
        public static DataSet GetAssemblyPrice(int year, string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT " + InOutSql + " FROM [SanadKala] WHERE FinancialYear = @year AND OperKind = @OperKind AND OperDate BETWEEN @FromDate AND @ToDate",
                new { year, FromDate, ToDate, OperKind = (byte)Operation.Assembly }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Sums for the vouchers

        /// <summary>
        /// The operations between the dates, as the vouchers read them: OperKind 133 for receipts (OperKindCode 6 a returned sale, 135 another kind;
        /// purchases carry their own voucher), 134 for orders (OperKindCode the order kind), 135 for transfers between stores, else the ledger kind.
        /// </summary>
        public static DataSet SelectOperationForSanad(string FromDate, string ToDate, bool OrderSadere, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT DISTINCT [SanadKala].GOperID, [SanadKala].GInvID,"
                + " CASE [SanadKala].OperKind WHEN 135 THEN 133 WHEN 147 THEN 135 ELSE [SanadKala].OperKind END AS OperKind,"
                + " CASE WHEN [SanadKala].OperKind = 135 THEN CASE WHEN r.ReciveKindCode = 2 THEN 6 ELSE 135 END ELSE COALESCE(o.OrderKindCode, 0) END AS OperKindCode,"
                + " COALESCE(o.GTafzilID, @EmptyID) AS GSubDetailID"
                + " FROM [SanadKala] LEFT JOIN [ReceiptStock] r ON r.GReceiptStockID = [SanadKala].GOperID LEFT JOIN [OrderStock] o ON o.GOrderStockID = [SanadKala].GOperID"
                + " WHERE [SanadKala].OperDate BETWEEN @FromDate AND @ToDate AND [SanadKala].OperKind <> 132 AND COALESCE(r.ReciveKindCode, 0) NOT IN (1, 7)" + OrderSadereSql,
                new { FromDate, ToDate, OrderSadere, EmptyID = Guid.Empty }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The priced total of the operation's rows in the store.</summary>
        public static decimal GetSumPrice(Guid GOperID, Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Convert.ToDecimal(SqlHelper.Scalar("SELECT COALESCE(SUM(TotalPrice), 0) FROM [SanadKala] WHERE GOperID = @GOperID AND GInvID = @GInvID", new { GOperID, GInvID }, SqlCon, SqlTran, DatabaseName));
        }

        /// <summary>The priced total of the operation's award rows (IsAward) or of its other rows, in the store.</summary>
        public static decimal GetSumPrice(Guid GOperID, Guid GInvID, bool IsAward, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Convert.ToDecimal(SqlHelper.Scalar("SELECT COALESCE(SUM(TotalPrice), 0) FROM [SanadKala] WHERE GOperID = @GOperID AND GInvID = @GInvID AND COALESCE(IsAward, 0) = @IsAward",
                new { GOperID, GInvID, IsAward }, SqlCon, SqlTran, DatabaseName));
        }

        /// <summary>The cost of the sale's goods, one debit line a good, the account left for the caller.</summary>
        public static List<SanadradModel> GetBTSanadradDebit(Guid GOperID, Guid GInvID, bool IsAward, string MonthName, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<SanadradModel>("SELECT SUM(TotalPrice) AS Debit, @Description AS Description FROM [SanadKala]"
                + " WHERE GOperID = @GOperID AND GInvID = @GInvID AND COALESCE(IsAward, 0) = @IsAward GROUP BY GKalaID HAVING SUM(TotalPrice) > 0",
                new { GOperID, GInvID, IsAward, Description = "قیمت تمام شده کالای فروش رفته " + MonthName }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The priced total of each good of the order in the store (QfiPrice), with the account of the order kind and the order's detail accounts.</summary>
        public static IDataReader SelectOrderStockItems(Guid GOperID, Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT s.GKalaID, SUM(s.TotalPrice) AS QfiPrice, MAX(d.GAccID) AS GAccID, o.GTafzilID AS GSubDetailID4, o.GTafzilID5 AS GSubDetailID5, o.GTafzilID6 AS GSubDetailID6, o.GTafzilID"
                + " FROM [SanadKala] s JOIN [OrderStock] o ON o.GOrderStockID = s.GOperID LEFT JOIN [StockRecOrd2Detail] d ON d.OrderKindCode = o.OrderKindCode"
                + " WHERE s.GOperID = @GOperID AND s.GInvID = @GInvID GROUP BY s.GKalaID, o.GTafzilID, o.GTafzilID5, o.GTafzilID6",
                new { GOperID, GInvID }, SqlCon, SqlTran, DatabaseName).CreateDataReader();
        }

        /// <summary>A return to the seller: the price its voucher posted (MasterQFiPrice, its items) and the priced cost of its ledger rows (QfiPrice).</summary>
        public static IDataReader SelectOrderStockItems_RetBuy(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT (SELECT COALESCE(SUM(TotalPrice), 0) FROM [OrderStockItems] WHERE GOrderStockID = @GOperID) AS MasterQFiPrice,"
                + " (SELECT COALESCE(SUM(TotalPrice), 0) FROM [SanadKala] WHERE GOperID = @GOperID) AS QfiPrice", new { GOperID }, SqlCon, SqlTran, DatabaseName).CreateDataReader();
        }

        /// <summary>The priced total in (vp) and out (sp) of the operation in the store.</summary>
        public static DataSet GetTransferPrice(Guid GOperID, Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SelectPriceByInv(GOperID, " AND GInvID = @GInvID", GInvID, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The priced total in (vp) and out (sp) of the production, a row per store.</summary>
        public static DataSet GetProductionPrice(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SelectPriceByInv(GOperID, "", Guid.Empty, SqlCon, SqlTran, DatabaseName);
        }

        private static DataSet SelectPriceByInv(Guid GOperID, string InvFilter, Guid GInvID, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return SqlHelper.SelectDataSet("SELECT GInvID, " + InOutSql + " FROM [SanadKala] WHERE GOperID = @GOperID" + InvFilter + " GROUP BY GInvID", new { GOperID, GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Production

        /// <summary>The productions (ledger kind 150) between the dates, IsKala when they bring goods in, with their balancing account.</summary>
        public static DataSet SelectForSanadProduction(string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SelectProductions(FromDate, ToDate, (byte)Operation.ProductionToKala, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The processings (ledger kind 151) between the dates.</summary>
        public static DataSet SelectForSanadPinpProduct(string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SelectProductions(FromDate, ToDate, (byte)Operation.ProductionKhadamat, SqlCon, SqlTran, DatabaseName);
        }

        private static DataSet SelectProductions(string FromDate, string ToDate, byte OperKind, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return SqlHelper.SelectDataSet("SELECT p.GOperID, CASE WHEN EXISTS (SELECT 1 FROM [SanadKala] WHERE GOperID = p.GOperID AND Varede > 0) THEN 'True' ELSE 'False' END AS IsKala,"
                + " p.GAccId, p.GSubDetailId, p.GSubDetailId5, p.GSubDetailId6 FROM [Production] p"
                + " WHERE EXISTS (SELECT 1 FROM [SanadKala] WHERE GOperID = p.GOperID AND OperKind = @OperKind AND OperDate BETWEEN @FromDate AND @ToDate)",
                new { FromDate, ToDate, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The priced total of the goods the production consumed.</summary>
        public static decimal GetSumMaterialsForProduct(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Convert.ToDecimal(SqlHelper.Scalar("SELECT COALESCE(SUM(TotalPrice), 0) FROM [SanadKala] WHERE GOperID = @GOperID AND Sadere > 0", new { GOperID }, SqlCon, SqlTran, DatabaseName));
        }

        /// <summary>The wages (AbsPayment), overhead (AbsHead) and contractor's pay (AbsPaymankar) of the production, and whether it is piecework.</summary>
        public static void CalculatePaymentForProduct(Guid GOperID, ref decimal AbsPayment, ref decimal AbsHead, ref bool IsPiecework, ref decimal AbsPaymankar, int year, int Month,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DataTable Table = SqlHelper.SelectDataSet("SELECT AbsPayment, AbsHead, AbsPaymankar, IsPiecework FROM [Production] WHERE GOperID = @GOperID", new { GOperID }, SqlCon, SqlTran, DatabaseName).Tables[0];
            if (Table.Rows.Count == 0)
                return;
            AbsPayment = Convert.ToDecimal(Table.Rows[0]["AbsPayment"]);
            AbsHead = Convert.ToDecimal(Table.Rows[0]["AbsHead"]);
            AbsPaymankar = Convert.ToDecimal(Table.Rows[0]["AbsPaymankar"]);
            IsPiecework = Convert.ToBoolean(Table.Rows[0]["IsPiecework"]);
        }

        /// <summary>The consumed goods of a processing, with its wages and overhead.</summary>
        public static decimal GetSumPriceForPinpProduct(Guid GOperID, ref decimal AbsPayment, ref decimal AbsHead, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            decimal AbsPaymankar = 0;
            bool IsPiecework = false;
            CalculatePaymentForProduct(GOperID, ref AbsPayment, ref AbsHead, ref IsPiecework, ref AbsPaymankar, 0, 0, SqlCon, SqlTran, DatabaseName);
            return GetSumMaterialsForProduct(GOperID, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The accounts that production vouchers post to.</summary>
        public static IDataReader SelectIndustrySanadSetting(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT TOP 1 * FROM [IndustrySanadSetting]", null, SqlCon, SqlTran, DatabaseName).CreateDataReader();
        }

        /// <summary>The contractors' pay of the outsourced productions (ledger kind 148) between the dates, one credit line each.</summary>
        public static List<SanadradModel> GetKalaFromPymankar(string FromDate, string ToDate, string MonthName, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<SanadradModel>("SELECT st.GAbsPaymankarAccId AS GAccID, st.GAbsPaymankarSubDetailId4 AS GSubDetailID, st.GAbsPaymankarSubDetailId5 AS GSubDetailID5,"
                + " st.GAbsPaymankarSubDetailId6 AS GSubDetailID6, p.AbsPaymankar AS Credit, @Description AS Description FROM [Production] p CROSS JOIN [IndustrySanadSetting] st"
                + " WHERE p.AbsPaymankar > 0 AND EXISTS (SELECT 1 FROM [SanadKala] WHERE GOperID = p.GOperID AND OperKind = 148 AND OperDate BETWEEN @FromDate AND @ToDate)",
                new { FromDate, ToDate, Description = "دستمزد پیمانکار " + MonthName }, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        #region Period vouchers and the end of a pricing

        public static void InsertYearMonthSanad(YearMonthSanadModel YearMonthSanad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("INSERT INTO [YearMonthSanad] (GSanadID, FinancialYear, Month, SanadDate, YearMonthSanadTypeCode) VALUES (@GSanadID, @FinancialYear, @Month, @SanadDate, @YearMonthSanadTypeCode)",
                YearMonthSanad, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The period vouchers of the kind dated between the dates.</summary>
        public static List<YearMonthSanadModel> SelectYearMonthSanadByDate(int year, string FromDate, string ToDate, byte YearMonthSanadTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<YearMonthSanadModel>("SELECT * FROM [YearMonthSanad] WHERE FinancialYear = @year AND SanadDate BETWEEN @FromDate AND @ToDate AND YearMonthSanadTypeCode = @YearMonthSanadTypeCode",
                new { year, FromDate, ToDate, YearMonthSanadTypeCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteYearMonthSanad(YearMonthSanadModel YearMonthSanad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [YearMonthSanad] WHERE GSanadID = @GSanadID", YearMonthSanad, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Rounds the totals of the year's ledger rows up to the date to whole rials.</summary>
        public static void SanadKalaFix10R(int FinancialYear, string toDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SanadKala] SET TotalPrice = ROUND(TotalPrice, 0) WHERE FinancialYear = @FinancialYear AND OperDate <= @toDate AND TotalPrice <> ROUND(TotalPrice, 0)",
                new { FinancialYear, toDate }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Copies the priced totals into the ledger's in (VaredePrice) and out (SaderePrice) values.</summary>
        public static void UpdateSanadKalaFromTemp(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SanadKala] SET VaredePrice = CASE WHEN Varede > 0 THEN TotalPrice ELSE 0 END, SaderePrice = CASE WHEN Sadere > 0 THEN TotalPrice ELSE 0 END",
                null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Writes the priced unit cost of each transferred good back onto the transfer's items.</summary>
        public static void UpdateOperationsFromTemp(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            const string Priced = "(SELECT MAX(s.UnitPrice) FROM [SanadKala] s WHERE s.GOperID = [TransferItems].GTransferID AND s.GKalaID = [TransferItems].GKalaID AND s.Sadere > 0)";
            SqlHelper.Execute("UPDATE [TransferItems] SET UnitPrice = " + Priced + " WHERE " + Priced + " > 0", null, SqlCon, SqlTran, DatabaseName);
        }

        #endregion

        /// <summary>
        /// The year's accounts of other earnings (GEarnedAccID …) and other costs (GCostAccID …) with their detail accounts and where those come from
        /// (…SubDetail4/5/6: 2 the branch's, else the one set); no row when the year has them not set.
        /// </summary>
        public static DataSet GetEarnCostGlobalValue(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [GlobalValue] WHERE FinancialYear = @FinancialYear AND GEarnedAccID IS NOT NULL AND GCostAccID IS NOT NULL",
                new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
