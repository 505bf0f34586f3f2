/*
 * Stores stock balancings and keeps each one's single ledger row in SanadKala in step with it.
 * Insert writes the balancing and then its ledger row, while Update and Delete first remove the
 * old ledger row, found through the GSanadKalaID held on the balancing row. That removal must come
 * before the balancing row is changed or deleted. Every method takes an optional connection,
 * transaction and database name and hands them to SqlHelper, so a caller can run the balancing
 * write and its ledger write on the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Stock balancings: each adjusts the stock of a good in a store to the counted amount, and is written in the stock ledger
    /// as one row (GSanadKalaID) of the counting kind 139, in for a positive Amount, out for a negative one.
    /// </summary>
    public static class StockInventoryBalancingDAL
    {
        /// <summary>
        /// Every ledger row that InsertSanadKala writes carries this OperKind; the deletions here
        /// find their row by GSanadKalaID, not by this kind.
        /// </summary>
        private const byte CountingOperKind = 139;

        private const string Columns = "StockInventoryBalancingNo, DateRegister, Amount, Price, Description, RadyabiNo, SefareshNo, GCompanyID, GInvID, GKalaID, GSanadID, GSanadKalaID, InventoryBalancingTypeCode,"
            + " GDebitMoinId, GDebitTafzilId, GDebitTafzil5Id, GDebitTafzil6Id, GCreditMoinId, GCreditTafzilId, GCreditTafzil5Id, GCreditTafzil6Id, GKalaSecUnitID, SecUnitQuantity, CreatedName";

        /// <summary>Writes the balancing and its ledger row (operation GOperID); makes the keys when empty and returns the balancing's.</summary>
        public static Guid Insert(Guid GStockInventoryBalancingID, string StockInventoryBalancingNo, string DateRegister, decimal Amount, decimal Price, string Description, string RadyabiNo, string SefareshNo, Guid GCompanyID, Guid GOperID,
            Guid GInvID, Guid GKalaID, Guid GSanadID, Guid GSanadKalaID, int InventoryBalancingTypeCode, Guid GDebitMoinId, Guid GDebitTafzilId, Guid GDebitTafzil5Id, Guid GDebitTafzil6Id,
            Guid GCreditMoinId, Guid GCreditTafzilId, Guid GCreditTafzil5Id, Guid GCreditTafzil6Id, Guid GKalaSecUnitID, decimal SecUnitQuantity, bool IsFromInd, string CreatedName,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A caller that passes an empty key gets a new one, which is the value returned.
            if (GStockInventoryBalancingID == Guid.Empty)
                GStockInventoryBalancingID = Guid.NewGuid();
            // The balancing stores this key, and DeleteSanadKala later finds the ledger row
            // through it.
            if (GSanadKalaID == Guid.Empty)
                GSanadKalaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StockInventoryBalancing] (GStockInventoryBalancingID, IsFromInd, " + Columns + ") VALUES (@GStockInventoryBalancingID, @IsFromInd, @" + Columns.Replace(", ", ", @") + ")",
                new { GStockInventoryBalancingID, IsFromInd, StockInventoryBalancingNo, DateRegister, Amount, Price, Description, RadyabiNo, SefareshNo, GCompanyID, GInvID, GKalaID, GSanadID, GSanadKalaID, InventoryBalancingTypeCode,
                    GDebitMoinId, GDebitTafzilId, GDebitTafzil5Id, GDebitTafzil6Id, GCreditMoinId, GCreditTafzilId, GCreditTafzil5Id, GCreditTafzil6Id, GKalaSecUnitID, SecUnitQuantity, CreatedName }, SqlCon, SqlTran, DatabaseName);
            // The ledger row's operation is GOperID when one is given, else the balancing itself;
            // Update always uses the balancing.
            InsertSanadKala(GSanadKalaID, GCompanyID, DateRegister, GInvID, GKalaID, GOperID == Guid.Empty ? GStockInventoryBalancingID : GOperID, StockInventoryBalancingNo, Amount, Price, GKalaSecUnitID, SecUnitQuantity, SefareshNo, RadyabiNo, Description,
                SqlCon, SqlTran, DatabaseName);
            return GStockInventoryBalancingID;
        }

        public static StockInventoryBalancingModel Select(Guid GStockInventoryBalancingID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<StockInventoryBalancingModel>("SELECT * FROM [StockInventoryBalancing] WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID",
                new { GStockInventoryBalancingID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The balancings of the company registered from FromDate to ToDate (yyyy/MM/dd).</summary>
        public static List<StockInventoryBalancingModel> SelectAll(Guid GCompanyID, string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StockInventoryBalancingModel>("SELECT * FROM [StockInventoryBalancing] WHERE GCompanyID = @GCompanyID AND DateRegister >= @FromDate AND DateRegister <= @ToDate"
                + " ORDER BY DateRegister, StockInventoryBalancingNo", new { GCompanyID, FromDate, ToDate }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Rewrites the balancing and its ledger row (operation the balancing itself).</summary>
        public static void Update(string StockInventoryBalancingNo, string DateRegister, decimal Amount, decimal Price, string Description, string RadyabiNo, string SefareshNo, Guid GCompanyID, Guid GStockInventoryBalancingID,
            Guid GInvID, Guid GKalaID, Guid GSanadID, Guid GSanadKalaID, int InventoryBalancingTypeCode, Guid GDebitMoinId, Guid GDebitTafzilId, Guid GDebitTafzil5Id, Guid GDebitTafzil6Id,
            Guid GCreditMoinId, Guid GCreditTafzilId, Guid GCreditTafzil5Id, Guid GCreditTafzil6Id, Guid GKalaSecUnitID, decimal SecUnitQuantity, string CreatedName,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // This runs before the UPDATE, while the row still holds the old GSanadKalaID;
            // afterwards the subquery would find the new key and leave the old ledger row behind.
            // Passing the old GSanadKalaID keeps the key, while passing an empty one gives the
            // rewritten row a fresh key.
            DeleteSanadKala(GStockInventoryBalancingID, SqlCon, SqlTran, DatabaseName);
            if (GSanadKalaID == Guid.Empty)
                GSanadKalaID = Guid.NewGuid();
            // GStockInventoryBalancingID appears only in the WHERE clause, so the key itself is
            // never changed.
            SqlHelper.Execute("UPDATE [StockInventoryBalancing] SET " + string.Join(", ", Array.ConvertAll(Columns.Split(", "), c => c + " = @" + c)) + " WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID",
                new { GStockInventoryBalancingID, StockInventoryBalancingNo, DateRegister, Amount, Price, Description, RadyabiNo, SefareshNo, GCompanyID, GInvID, GKalaID, GSanadID, GSanadKalaID, InventoryBalancingTypeCode,
                    GDebitMoinId, GDebitTafzilId, GDebitTafzil5Id, GDebitTafzil6Id, GCreditMoinId, GCreditTafzilId, GCreditTafzil5Id, GCreditTafzil6Id, GKalaSecUnitID, SecUnitQuantity, CreatedName }, SqlCon, SqlTran, DatabaseName);
            InsertSanadKala(GSanadKalaID, GCompanyID, DateRegister, GInvID, GKalaID, GStockInventoryBalancingID, StockInventoryBalancingNo, Amount, Price, GKalaSecUnitID, SecUnitQuantity, SefareshNo, RadyabiNo, Description,
                SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GStockInventoryBalancingID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The ledger row goes first because its key is read from the balancing row that the
            // next statement deletes.
            DeleteSanadKala(GStockInventoryBalancingID, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("DELETE FROM [StockInventoryBalancing] WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID", new { GStockInventoryBalancingID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Returns 1 when any balancing uses the good, null when none does.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StockInventoryBalancing] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Returns 1 when any balancing uses the store, null when none does.
        /// </summary>
        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StockInventoryBalancing] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Whether a balancing registered from FromDate to ToDate has no price.</summary>
        public static bool HaveZiroPrice(string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A NULL price counts as zero. Dates are compared as text, which orders correctly only
            // because yyyy/MM/dd has a fixed width. Unlike SelectAll, this check covers every
            // company.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StockInventoryBalancing] WHERE DateRegister >= @FromDate AND DateRegister <= @ToDate AND ISNULL(Price, 0) = 0",
                new { FromDate, ToDate }, SqlCon, SqlTran, DatabaseName) != null;
        }

        /// <summary>The ledger row of the balancing, dated DateRegister, in its financial year (the year of the date).</summary>
        private static void InsertSanadKala(Guid GSanadKalaID, Guid GCompanyID, string DateRegister, Guid GInvID, Guid GKalaID, Guid GOperID, string OperNo, decimal Amount, decimal Price, Guid GKalaSecUnitID, decimal SecUnitQuantity,
            string SefareshNo, string RadyabiNo, string Description, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // The sign picks the direction: Amount 5 gives Varede 5 and Sadere 0, while Amount -3
            // gives Varede 0 and Sadere 3. Zero is treated as out, with both sides 0.
            bool In = Amount > 0;
            SanadKalaData.InsertSanadKala_Guid(new List<SanadKalaEntity> { new SanadKalaEntity
            {
                // The first four characters of DateRegister are parsed as the year, so a null,
                // shorter or non-numeric date throws here. TotalPrice is positive on both sides:
                // -3 at price 10 gives 30. SecUnitSadere takes the absolute SecUnitQuantity, while
                // SecUnitVarede takes it as given.
                GSanadKalaID = GSanadKalaID, GCompanyID = GCompanyID, FinancialYear = Convert.ToInt32(DateRegister.Substring(0, 4)), GInvID = GInvID, GKalaID = GKalaID, GOperID = GOperID, OperNo = OperNo,
                OperKind = CountingOperKind, OperDate = DateRegister, Varede = In ? Amount : 0, Sadere = In ? 0 : -Amount, UnitPrice = Price, TotalPrice = Math.Abs(Amount) * Price,
                GKalaSecUnitID = GKalaSecUnitID, SecUnitVarede = In ? SecUnitQuantity : 0, SecUnitSadere = In ? 0 : Math.Abs(SecUnitQuantity), SefareshNo = SefareshNo, RadyabiNo = RadyabiNo, Descript = Description
            } }, SqlCon, SqlTran, DatabaseName);
        }

        private static void DeleteSanadKala(Guid GStockInventoryBalancingID, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Deletes nothing when no balancing has this key.
            SqlHelper.Execute("DELETE FROM [SanadKala] WHERE GSanadKalaID IN (SELECT GSanadKalaID FROM [StockInventoryBalancing] WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID)",
                new { GStockInventoryBalancingID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
