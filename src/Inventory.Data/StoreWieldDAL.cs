/*
 * Keeps the header rows of stock countings in StoreWield: insert, read one, list by company and
 * year or by year alone, update, delete and derive the next counting number. Values arrive as
 * separate parameters and go to SqlHelper in anonymous objects, together with the optional
 * connection, transaction and database name. Delete removes the header only; the counting's rows
 * in StoreWieldCounting, StoreWieldDetailInv, StoreWieldDetailKala and StoreWieldSerial are
 * removed by the DeleteByGStoreWieldID method of each of those classes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Stock countings (انبارگردانی).</summary>
    public static class StoreWieldDAL
    {
        public static Guid Insert(Guid GStoreWieldID, string StoreWieldNo, int FinancialYear, string DateRegister, int StoreWieldNumber, Guid GCompanyID, Guid GStoreWieldTypeCode, Guid GSanadID, int CountingTypeCode, bool IsOffline, string StoreWieldDesc,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A non-empty id is written as given; Guid.Empty is replaced by a new one, and the id
            // actually written is returned so the caller can key detail rows to it.
            if (GStoreWieldID == Guid.Empty)
                GStoreWieldID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StoreWield] (GStoreWieldID, StoreWieldNo, FinancialYear, DateRegister, StoreWieldNumber, GCompanyID, GStoreWieldTypeCode, GSanadID, CountingTypeCode, IsOffline, StoreWieldDesc)"
                + " VALUES (@GStoreWieldID, @StoreWieldNo, @FinancialYear, @DateRegister, @StoreWieldNumber, @GCompanyID, @GStoreWieldTypeCode, @GSanadID, @CountingTypeCode, @IsOffline, @StoreWieldDesc)",
                new { GStoreWieldID, StoreWieldNo, FinancialYear, DateRegister, StoreWieldNumber, GCompanyID, GStoreWieldTypeCode, GSanadID, CountingTypeCode, IsOffline, StoreWieldDesc }, SqlCon, SqlTran, DatabaseName);
            return GStoreWieldID;
        }

        public static StoreWieldModel Select(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<StoreWieldModel>("SELECT * FROM [StoreWield] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The countings of the company in the year.</summary>
        public static List<StoreWieldModel> SelectAll(Guid GCompanyID, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StoreWieldModel>("SELECT * FROM [StoreWield] WHERE GCompanyID = @GCompanyID AND FinancialYear = @FinancialYear ORDER BY StoreWieldNo",
                new { GCompanyID, FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The countings of the year, to be sent to another system.</summary>
        public static List<StoreWieldModel> SelectAllForTransfer(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Unlike SelectAll, this query has no GCompanyID filter, so it returns the countings
            // of every company in the year.
            return SqlHelper.SelectList<StoreWieldModel>("SELECT * FROM [StoreWield] WHERE FinancialYear = @FinancialYear ORDER BY StoreWieldNo", new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(string StoreWieldNo, string DateRegister, int StoreWieldNumber, Guid GCompanyID, Guid GStoreWieldID, Guid GStoreWieldTypeCode, Guid GSanadID, int CountingTypeCode, string StoreWieldDesc,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // FinancialYear and IsOffline are not in the SET list, so they keep the values written
            // by Insert.
            SqlHelper.Execute("UPDATE [StoreWield] SET StoreWieldNo = @StoreWieldNo, DateRegister = @DateRegister, StoreWieldNumber = @StoreWieldNumber, GCompanyID = @GCompanyID,"
                + " GStoreWieldTypeCode = @GStoreWieldTypeCode, GSanadID = @GSanadID, CountingTypeCode = @CountingTypeCode, StoreWieldDesc = @StoreWieldDesc WHERE GStoreWieldID = @GStoreWieldID",
                new { StoreWieldNo, DateRegister, StoreWieldNumber, GCompanyID, GStoreWieldID, GStoreWieldTypeCode, GSanadID, CountingTypeCode, StoreWieldDesc }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [StoreWield] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGStoreWieldTypeCodeTop(Guid GStoreWieldTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 if any counting uses the sheet type and no row otherwise, which shows
            // whether the type is still referenced.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [StoreWield] WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode", new { GStoreWieldTypeCode }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The next counting number: one more than the largest so far.</summary>
        public static string SelectNewCode(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The CAST makes the maximum numeric, so numbers "9" and "10" give "11", where
            // comparing as text would pick "9"; with no rows ISNULL turns the null maximum into 0
            // and the result is "1". Every StoreWieldNo must convert to bigint or the query fails,
            // and the maximum spans all companies and years.
            return Convert.ToString(SqlHelper.Scalar("SELECT ISNULL(MAX(CAST(StoreWieldNo AS bigint)), 0) + 1 FROM [StoreWield]", null, SqlCon, SqlTran, DatabaseName));
        }
    }
}
