using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaDAL
    {
        /// <summary>
        /// True when a good refers to Value in the column ColumnName (so the referred record can't be deleted).
        /// </summary>
        public static bool CanDelete(string ColumnName, Guid Value, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // ColumnName goes into the SQL text, not as a parameter, so it must be a column of
            // Kala named by code. TOP 1 1 yields a row only when a good matches, so a non-null
            // result means the value is in use.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Kala] WHERE [" + ColumnName + "] = @Value", new { Value }, SqlCon, SqlTran, DatabaseName) != null;
        }

        /// <summary>Inserts a good (its image is written by UpdateKalaImage); its number KalaID follows the highest one given so far, read with the table held, so that two users never take the same one.</summary>
        public static Guid Insert(KalaModel Kala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty key gets a new one; a key set by the caller is kept and returned.
            if (Kala.GKalaID == Guid.Empty)
                Kala.GKalaID = Guid.NewGuid();
            // KalaID is the highest so far plus one, e.g. 41 gives 42; on an empty table ISNULL
            // makes the first 1. UPDLOCK and HOLDLOCK keep the range locked until the transaction
            // ends, so a concurrent insert waits instead of reading the same maximum.
            SqlHelper.Execute("INSERT INTO [Kala] (GKalaID, KalaID, KalaNo, KalaName, GGroupID, GBrandId, GCountryId, GModelKalaId, GVarietyId, GCompanyID)"
                + " SELECT @GKalaID, ISNULL(MAX(KalaID), 0) + 1, @KalaNo, @KalaName, @GGroupID, @GBrandId, @GCountryId, @GModelKalaId, @GVarietyId, @GCompanyID FROM [Kala] WITH (UPDLOCK, HOLDLOCK)", Kala, SqlCon, SqlTran, DatabaseName);
            return Kala.GKalaID;
        }

        public static void Update(KalaModel Kala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // KalaID and kImage are left unchanged.
            SqlHelper.Execute("UPDATE [Kala] SET KalaNo = @KalaNo, KalaName = @KalaName, GGroupID = @GGroupID, GBrandId = @GBrandId, GCountryId = @GCountryId, GModelKalaId = @GModelKalaId,"
                + " GVarietyId = @GVarietyId, GCompanyID = @GCompanyID WHERE GKalaID = @GKalaID", Kala, SqlCon, SqlTran, DatabaseName);
        }

        public static void UpdateKalaImage(Guid GKalaID, byte[] kImage, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [Kala] SET kImage = @kImage WHERE GKalaID = @GKalaID", new { GKalaID, kImage }, SqlCon, SqlTran, DatabaseName);
        }

        public static KalaModel Select(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<KalaModel>("SELECT * FROM [Kala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<KalaModel>("SELECT * FROM [Kala] ORDER BY KalaNo", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Kala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGGroupIDTop(Guid GGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Returns 1 when the group has any good, otherwise null.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Kala] WHERE GGroupID = @GGroupID", new { GGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        #region Buy and sale invoices: true when a line of the invoice table names the good (by its number KalaID)
        public static bool SelecttblBuyFactorItemsByKalaID(int KalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return InFactorItems("tblBuyFactorItems", KalaID, SqlCon, SqlTran, DatabaseName);
        }

        public static bool SelecttbltblSelFactorItemsByKalaID(int KalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return InFactorItems("tblSelFactorItems", KalaID, SqlCon, SqlTran, DatabaseName);
        }

        public static bool SelecttblRetBuyFactorItemsByKalaID(int KalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return InFactorItems("tblRetBuyFactorItems", KalaID, SqlCon, SqlTran, DatabaseName);
        }

        public static bool SelecttblRetSelFactorItemsByKalaID(int KalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return InFactorItems("tblRetSelFactorItems", KalaID, SqlCon, SqlTran, DatabaseName);
        }

        private static bool InFactorItems(string Table, int KalaID, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Table goes into the SQL text, so only the four fixed names above may be passed.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [" + Table + "] WHERE KalaID = @KalaID", new { KalaID }, SqlCon, SqlTran, DatabaseName) != null;
        }
        #endregion

        /// <summary>
        /// The good numbered KalaNo, when it has ledger rows in the store in the year and the user GuCode may use its group (KalaGroupUser).
        /// </summary>
        public static KalaModel SelectByKalaNoAndInv(string KalaNo, Guid GInvID, int FinancialYear, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Null when no good matches. With TOP 1 and no ORDER BY, which of several goods
            // sharing a KalaNo is returned is not fixed.
            return SqlHelper.SelectOne<KalaModel>("SELECT TOP 1 k.* FROM [Kala] k INNER JOIN [KalaGroupUser] u ON u.GGroupID = k.GGroupID AND u.GUserID = @GuCode WHERE k.KalaNo = @KalaNo"
                + " AND EXISTS (SELECT 1 FROM [SanadKala] s WHERE s.GKalaID = k.GKalaID AND s.GInvID = @GInvID AND s.FinancialYear = @FinancialYear)",
                new { KalaNo, GInvID, FinancialYear, GuCode }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Rebuilds KalaAttribute, the goods' attributes laid flat for the export: each good's own (Attribute2TblKala) and those its group gives it (Attribute2KalaGroup).
        /// </summary>
        public static void ExecuteAttribute(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The table is emptied and wholly rebuilt, so it reflects the sources only as of the
            // last call. A good's own attribute without a detail gets a null value from the LEFT
            // JOIN. UNION ALL keeps duplicates, so an attribute a good has both ways appears
            // twice.
            SqlHelper.Execute("DELETE FROM [KalaAttribute];"
                + " INSERT INTO [KalaAttribute] (GKalaID, AttributeName, AttributeValue)"
                + " SELECT t.GKalaID, a.AttributeName, d.AttributeDetailValue FROM [Attribute2TblKala] t INNER JOIN [Attribute] a ON a.GAttributeID = t.GAttributeID"
                + " LEFT JOIN [AttributeDetail] d ON d.GAttributeDetailID = t.GAttributeDetailID"
                + " UNION ALL SELECT k.GKalaID, a.AttributeName, g.Value FROM [Kala] k INNER JOIN [Attribute2KalaGroup] g ON g.GGroupID = k.GGroupID INNER JOIN [Attribute] a ON a.GAttributeID = g.GAttributeID",
                null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The goods listed in GKalaIDs (keys separated by commas), each with its group and a row per attribute, for Excel.</summary>
        public static DataSet SelectForExcel(string GKalaIDs, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Each key is parsed as a GUID before it goes into the SQL text. An entry that isn't
            // one, including an empty entry from a stray comma, throws FormatException before any
            // query. Two keys give "'<key1>', '<key2>'".
            string Keys = string.Join(", ", GKalaIDs.Split(',').Select(Id => "'" + Guid.Parse(Id.Trim()) + "'"));
            // The LEFT JOINs keep a good with no group or no attributes as one row with nulls; a
            // good with three attributes gives three rows.
            return SqlHelper.SelectDataSet("SELECT k.GKalaID, k.KalaNo, k.KalaName, g.GroupName, ka.AttributeName, ka.AttributeValue FROM [Kala] k LEFT JOIN [KalaGroup] g ON g.GGroupID = k.GGroupID"
                + " LEFT JOIN [KalaAttribute] ka ON ka.GKalaID = k.GKalaID WHERE k.GKalaID IN (" + Keys + ") ORDER BY k.KalaNo, ka.AttributeName", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The voucher of a stock receipt: GResponseAccID (the supplier's account) credited, the other costs paid to others credited to GEntezamAccID.</summary>
        public static void SaveReceiveSanadNew(ReceiptStockModel ReceiptStock, byte OperKind, Guid CreatedBy, GlobalValueModel global, TaxVatModel TaxVat, Guid GResponseAccID, Guid GEntezamAccID,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A receipt saved here carries no sub-details, so both are Guid.Empty.
            ReceiptStockDAL.SaveSanad(ReceiptStock, OperKind, CreatedBy, global, TaxVat, GResponseAccID, Guid.Empty, Guid.Empty, GEntezamAccID, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// The voucher of a receipt taken in from another installation, rebuilt here: the account credited on the voucher sent with it (its largest credit line)
        /// credited here, under the sender's sub-details GSubDetailId4 and GSubDetailId5, with the costs paid to the supplier; the costs paid to others
        /// credited to the sent voucher's other credit account, as the sender's voucher credits them.
        /// </summary>
        public static void SaveReceiveSanad_ForTransfer(ReceiptStockModel ReceiptStock, byte OperKind, Guid CreatedBy, GlobalValueModel global, TaxVatModel TaxVat, Guid GSubDetailId4, Guid GSubDetailId5,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The account of the largest credit line; among equal credits the first listed wins.
            // An empty voucher gives Guid.Empty.
            Guid GCreditAccID = ReceiptStock.Sanad.lstSanadrad.OrderByDescending(r => r.Credit).Select(r => r.GAccID).FirstOrDefault();
            // The first other credited account, falling back to GCreditAccID. Lines crediting A
            // 900 and B 100 give A and B; a voucher crediting only A gives A for both.
            Guid GOtherCostAccID = ReceiptStock.Sanad.lstSanadrad.Where(r => r.Credit > 0 && r.GAccID != GCreditAccID).Select(r => r.GAccID).DefaultIfEmpty(GCreditAccID).First();
            ReceiptStockDAL.SaveSanad(ReceiptStock, OperKind, CreatedBy, global, TaxVat, GCreditAccID, GSubDetailId4, GSubDetailId5, GOtherCostAccID, SqlCon, SqlTran, DatabaseName);
        }
    }
}
