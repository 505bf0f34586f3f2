using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using JalnovoAccData;
using JalnovoAccModel;

namespace Inventory.Data
{
    /// <summary>
    /// Stock receipts (ReceiptStock). ReceiptStatusCode is the receipt's state towards accounting (ReceiptStatus, 0 not passed);
    /// SentStatusCode 0 while the receipt has not been sent to another installation.
    /// </summary>
    public static class ReceiptStockDAL
    {
        private const string Columns = "GReceiptStockID, GCompanyID, FinancialYear, ReceiptStockNo, AtfNo, ReceiptStockDate, GInvID, ReciveKindCode, GBillStockID, GTransferId, GSanadID, GCreatedBy, FinalStatusCode, IsOffline";

        public static Guid Insert(ReceiptStockModel ReceiptStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (ReceiptStock.GReceiptStockID == Guid.Empty)
                ReceiptStock.GReceiptStockID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ReceiptStock] (" + Columns + ", ReceiptStatusCode, SentStatusCode) VALUES (@" + Columns.Replace(", ", ", @") + ", 0, 0)",
                ReceiptStock, SqlCon, SqlTran, DatabaseName);
            return ReceiptStock.GReceiptStockID;
        }

        /// <summary>Writes the receipt under its own GReceiptStockID: added when new, else its row replaced.</summary>
        public static Guid InsertWithId(ReceiptStockModel ReceiptStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (Select(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName) == null)
                return Insert(ReceiptStock, SqlCon, SqlTran, DatabaseName);
            Update(ReceiptStock, SqlCon, SqlTran, DatabaseName);
            return ReceiptStock.GReceiptStockID;
        }

        public static void Update(ReceiptStockModel ReceiptStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ReceiptStock] SET " + string.Join(", ", Columns.Split(", ").Skip(1).Select(c => c + " = @" + c)) + " WHERE GReceiptStockID = @GReceiptStockID",
                ReceiptStock, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the receipt's row; GuCode is the user deleting it.</summary>
        public static void Delete(Guid GReceiptStockID, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ReceiptStock] WHERE GReceiptStockID = @GReceiptStockID", new { GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static ReceiptStockModel Select(Guid GReceiptStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<ReceiptStockModel>("SELECT * FROM [ReceiptStock] WHERE GReceiptStockID = @GReceiptStockID", new { GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The next receipt number of the financial year.</summary>
        public static string GetNextNo(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Convert.ToString(SqlHelper.Scalar("SELECT ISNULL(MAX(CAST(ReceiptStockNo AS int)), 0) + 1 FROM [ReceiptStock] WHERE FinancialYear = @FinancialYear",
                new { FinancialYear }, SqlCon, SqlTran, DatabaseName));
        }

        /// <summary>Sets the receipt's state towards accounting; without HasSanad its voucher link is cleared.</summary>
        public static void UpdateStatus(Guid GReceiptStockID, byte ReceiptStatusCode, bool HasSanad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ReceiptStock] SET ReceiptStatusCode = @ReceiptStatusCode, GSanadID = CASE WHEN @HasSanad = 1 THEN GSanadID END WHERE GReceiptStockID = @GReceiptStockID",
                new { GReceiptStockID, ReceiptStatusCode, HasSanad }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Takes back the receipt's passing to accounting: not passed, no voucher.</summary>
        public static void ReturnOk(Guid GReceiptStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            UpdateStatus(GReceiptStockID, 0, false, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateSentStatus(ReceiptStockModel ReceiptStock, int SentStatusCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ReceiptStock] SET SentStatusCode = @SentStatusCode WHERE GReceiptStockID = @GReceiptStockID",
                new { ReceiptStock.GReceiptStockID, SentStatusCode }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The receipts not yet sent to another installation.</summary>
        public static List<ReceiptStockModel> SelectAllForTransfer(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ReceiptStockModel>("SELECT * FROM [ReceiptStock] WHERE SentStatusCode = 0", null, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGBillStockIDTop(Guid GBillStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [ReceiptStock] WHERE GBillStockID = @GBillStockID", new { GBillStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [ReceiptStock] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The stock goods left without a price on receipts (other than returns from sale) of the year up to ToDate.</summary>
        public static List<ErrorEntity> StockReciveNoPrice(int year, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return NoPrice("<>", year, ToDate, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The stock goods left without a price on returns from sale (ReciveKindCode 2) of the year up to ToDate.</summary>
        public static List<ErrorEntity> CanReceiptReturnPrice(int year, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return NoPrice("=", year, ToDate, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>One line per unpriced stock good: receipt number (ECode), KalaNo (ECode1), KalaName (EName).</summary>
        private static List<ErrorEntity> NoPrice(string ReturnKind, int year, string ToDate, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return SqlHelper.SelectList<ErrorEntity>("SELECT r.ReceiptStockNo AS ECode, k.KalaNo AS ECode1, k.KalaName AS EName, N'بدون قیمت' AS EDesc"
                + " FROM [ReceiptStock] r INNER JOIN [ReceiptStockItem] i ON i.GReceiptStockID = r.GReceiptStockID LEFT JOIN [Kala] k ON k.GKalaID = i.GKalaID"
                + " WHERE r.FinancialYear = @year AND r.ReceiptStockDate <= @ToDate AND r.ReciveKindCode " + ReturnKind + " 2 AND i.GroupID = 1 AND ISNULL(i.UnitPrice, 0) = 0"
                + " ORDER BY r.ReceiptStockDate, r.ReceiptStockNo", new { year, ToDate }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The accounting settings of the financial year (GlobalValue).</summary>
        public static GlobalValueModel GetGlobalValue(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<GlobalValueModel>("SELECT * FROM [GlobalValue] WHERE FinancialYear = @FinancialYear", new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }
    
        /// <summary>
        /// Writes the receipt's voucher (replacing the one under ReceiptStock.GSanadID, made when empty) and links it to the receipt, passed to accounting:
        /// the store's goods account debited with the received value (the ledger's TotalPrice of every item) and the other costs,
        /// the VAT and levy accounts of the year's settings (global) with the tax rate's shares of the goods value;
        /// GCreditAccID (sub-details GSubDetailID4, GSubDetailID5) credited with the goods value, the tax and the costs paid to the supplier (SupplierPayment),
        /// GOtherCostAccID with the other costs.
        /// </summary>
        internal static void SaveSanad(ReceiptStockModel ReceiptStock, byte OperKind, Guid CreatedBy, GlobalValueModel global, TaxVatModel TaxVat, Guid GCreditAccID, Guid GSubDetailID4, Guid GSubDetailID5, Guid GOtherCostAccID,
            SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            InvModel Inv = InvDAL.Select(ReceiptStock.GInvID, SqlCon, SqlTran, DatabaseName);
            decimal Goods = ReceiptStock.lstReceiptStockItem.Sum(p => Math.Round(p.UnitPrice * p.Quantityv1) + p.OtherCost + p.RowCostPrice - p.DiscountPrice);
            List<OtherCostStockModel> AllCosts = ReceiptStock.lstOtherCostStock.Concat(ReceiptStock.lstOtherCostStock2).ToList();
            decimal Costs = AllCosts.Where(c => !c.SupplierPayment).Sum(c => c.Price), SupplierCosts = AllCosts.Where(c => c.SupplierPayment).Sum(c => c.Price);
            decimal Tax = TaxVat == null ? 0 : Math.Round(Goods * TaxVat.TaxPercent / 100), Avarez = TaxVat == null ? 0 : Math.Round(Goods * TaxVat.VatPercent / 100);
            string SanadDesc = "رسید انبار شماره " + ReceiptStock.ReceiptStockNo + " مورخ " + ReceiptStock.ReceiptStockDate;

            SanadModel Sanad = new SanadModel();
            Sanad.GSanadID = ReceiptStock.GSanadID;
            Sanad.GCompanyID = ReceiptStock.GCompanyID;
            Sanad.SanadNo = "";
            Sanad.SanadDate = ReceiptStock.ReceiptStockDate;
            Sanad.SanadDesc = SanadDesc;
            Sanad.OperKind = OperKind;
            Sanad.GOperID = ReceiptStock.GReceiptStockID;
            Sanad.Status = "0";
            Sanad.FinancialYear = ReceiptStock.FinancialYear;
            Sanad.CreatedBy = CreatedBy;
            Sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
            void Line(Guid GAccID, Guid Sub4, Guid Sub5, Guid Sub6, decimal Debit, decimal Credit)
            {
                if (Debit + Credit > 0)
                    Sanad.lstSanadrad.Add(new SanadradModel { GAccID = GAccID, GSubDetailID = Sub4, GSubDetailID5 = Sub5, GSubDetailID6 = Sub6, Debit = Debit, Credit = Credit, Description = SanadDesc });
            }
            Line(Inv.GAccID, Inv.GTafzilID, Inv.GTafzilID5, Inv.GTafzilID6, Goods + Costs + SupplierCosts, 0);
            Line(global.GVATAccId, SubDetail(global.VATSubDetail4, GSubDetailID4, global.GVATSubDetailID4), SubDetail(global.VATSubDetail5, GSubDetailID5, global.GVATSubDetailID5), SubDetail(global.VATSubDetail6, Guid.Empty, global.GVATSubDetailID6), Tax, 0);
            Line(global.GAvarezAccId, SubDetail(global.VATSubDetail4, GSubDetailID4, global.GAvarezSubDetailID4), SubDetail(global.VATSubDetail5, GSubDetailID5, global.GAvarezSubDetailID5), SubDetail(global.VATSubDetail6, Guid.Empty, global.GAvarezSubDetailID6), Avarez, 0);
            Line(GCreditAccID, GSubDetailID4, GSubDetailID5, Guid.Empty, 0, Goods + Tax + Avarez + SupplierCosts);
            Line(GOtherCostAccID, Guid.Empty, Guid.Empty, Guid.Empty, 0, Costs);

            ReceiptStock.GSanadID = SanadData.Insert(Sanad, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("UPDATE [ReceiptStock] SET GSanadID = @GSanadID, ReceiptStatusCode = @ReceiptStatusCode WHERE GReceiptStockID = @GReceiptStockID",
                new { ReceiptStock.GSanadID, ReceiptStatusCode = (byte)ReceiptStatus.PassedAccounted, ReceiptStock.GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>A VAT line's sub-detail as the settings say: 2 the party's, 3 none, else the settings' own.</summary>
        private static Guid SubDetail(int Setting, Guid Party, Guid Own)
        {
            return Setting == 2 ? Party : Setting == 3 ? Guid.Empty : Own;
        }
    }
}
