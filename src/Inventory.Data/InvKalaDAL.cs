/*
 * Keeps opening stock in [InvKala], one row per store, good and financial year. InsertUpdate is an
 * upsert made of an UPDATE with a fallback Insert. The SelectBy...Top methods tell whether a good
 * or a store has any opening row at all.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Opening stock: one row per good, store and financial year.</summary>
    public static class InvKalaDAL
    {
        public static Guid Insert(InvKalaEntity InvKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (InvKala.GInvKalaID == Guid.Empty)
                InvKala.GInvKalaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [InvKala] (GInvKalaID, GInvID, GKalaID, FinancialYear, Quantity, UnitPrice) VALUES (@GInvKalaID, @GInvID, @GKalaID, @FinancialYear, @Quantity, @UnitPrice)",
                InvKala, SqlCon, SqlTran, DatabaseName);
            return InvKala.GInvKalaID;
        }

        /// <summary>Updates the quantity and price of each good's opening row in its store and year, or adds the row when there is none.</summary>
        public static void InsertUpdate(List<InvKalaEntity> lstInvKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Each entity is first tried as an update matched on store, good and year. Insert adds
            // it with a new key only when Execute returns 0. Example: if one list holds two
            // entities for the same store, good and year, the first is inserted and the second
            // then updates that row.
            foreach (InvKalaEntity InvKala in lstInvKala)
                if (SqlHelper.Execute("UPDATE [InvKala] SET Quantity = @Quantity, UnitPrice = @UnitPrice WHERE GInvID = @GInvID AND GKalaID = @GKalaID AND FinancialYear = @FinancialYear",
                    InvKala, SqlCon, SqlTran, DatabaseName) == 0)
                    Insert(InvKala, SqlCon, SqlTran, DatabaseName);
        }

        public static List<InvKalaEntity> SelectByGInvID(Guid GInvID, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<InvKalaEntity>("SELECT * FROM [InvKala] WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear", new { GInvID, FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Returns the rows of every store for the year. SelectByGInvID runs the same query
        /// narrowed to one store.
        /// </summary>
        public static List<InvKalaEntity> SelectAllForTransfer(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<InvKalaEntity>("SELECT * FROM [InvKala] WHERE FinancialYear = @FinancialYear", new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// TOP 1 1 stops at the first match. The result is 1 when the good has an opening row in
        /// any store or year, and no row otherwise.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [InvKala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [InvKala] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
