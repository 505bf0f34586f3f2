/*
 * Writes, deletes and probes KalaStandardPrice rows. Delete and IsDuplicateFinancialYear work on a
 * whole store-year, while Insert adds one good at a time and does not look for an existing price.
 * To keep one price per good, a caller deletes the store-year first or tests
 * IsDuplicateFinancialYear before inserting.
 */
using System;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>Standard prices: one price per good, store and financial year.</summary>
    public static class KalaStandardPriceDAL
    {
        public static Guid Insert(decimal Price, int FinancialYear, Guid GCompanyID, Guid GKalaID, Guid GInvId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new key is made on every call, so a second insert for the same good, store and
            // year adds a second row.
            Guid GKalaStandardPriceID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaStandardPrice] (GKalaStandardPriceID, Price, FinancialYear, GCompanyID, GKalaID, GInvId) VALUES (@GKalaStandardPriceID, @Price, @FinancialYear, @GCompanyID, @GKalaID, @GInvId)",
                new { GKalaStandardPriceID, Price, FinancialYear, GCompanyID, GKalaID, GInvId }, SqlCon, SqlTran, DatabaseName);
            return GKalaStandardPriceID;
        }

        /// <summary>Deletes the store's standard prices for the year.</summary>
        public static void Delete(int FinancialYear, Guid GInvId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes the price of every good for the store in that year, not just one good's
            // price.
            SqlHelper.Execute("DELETE FROM [KalaStandardPrice] WHERE FinancialYear = @FinancialYear AND GInvId = @GInvId", new { FinancialYear, GInvId }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>True when the store already has standard prices for the year.</summary>
        public static bool IsDuplicateFinancialYear(int FinancialYear, Guid GInvId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Returns true as soon as one row exists for the store and year, even if other goods
            // have no price.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [KalaStandardPrice] WHERE FinancialYear = @FinancialYear AND GInvId = @GInvId", new { FinancialYear, GInvId }, SqlCon, SqlTran, DatabaseName) != null;
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Yields 1 if any price row names the good, in any year or store. The caller tests the
            // result against null.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [KalaStandardPrice] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
