/*
 * Keeps barcode print batches in BarcodePrintMaster, each carrying a GStatementPriceMainID, a
 * print date, count, description and company. Insert makes the GUID key and returns it, Update,
 * Select and Delete find a batch by that key, and SelectAll lists every batch by PrintDate. Calls
 * forward the caller's optional connection, transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Barcode print batches; their lines are in BarcodePrintDetail.</summary>
    public static class BarcodePrintMasterDAL
    {
        public static Guid Insert(Guid GStatementPriceMainID, string PrintDate, int PrintCount, string Descrioption, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GBarcodePrintMasterID = Guid.NewGuid();
            // PrintDate is stored as the string given; the column list and the anonymous object
            // must keep the spelling Descrioption together.
            SqlHelper.Execute("INSERT INTO [BarcodePrintMaster] (GBarcodePrintMasterID, GStatementPriceMainID, PrintDate, PrintCount, Descrioption, GCompanyID)"
                + " VALUES (@GBarcodePrintMasterID, @GStatementPriceMainID, @PrintDate, @PrintCount, @Descrioption, @GCompanyID)",
                new { GBarcodePrintMasterID, GStatementPriceMainID, PrintDate, PrintCount, Descrioption, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GBarcodePrintMasterID;
        }

        public static void Update(Guid GStatementPriceMainID, string PrintDate, int PrintCount, string Descrioption, Guid GBarcodePrintMasterID, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Every column but the key is rewritten, so a caller changing one field must pass the
            // others unchanged.
            SqlHelper.Execute("UPDATE [BarcodePrintMaster] SET GStatementPriceMainID = @GStatementPriceMainID, PrintDate = @PrintDate, PrintCount = @PrintCount, Descrioption = @Descrioption,"
                + " GCompanyID = @GCompanyID WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID",
                new { GStatementPriceMainID, PrintDate, PrintCount, Descrioption, GBarcodePrintMasterID, GCompanyID }, SqlCon, SqlTran, DatabaseName);
        }

        public static BarcodePrintMasterModel Select(Guid GBarcodePrintMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<BarcodePrintMasterModel>("SELECT * FROM [BarcodePrintMaster] WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID", new { GBarcodePrintMasterID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<BarcodePrintMasterModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Ordering is by PrintDate text, which matches date order only when every date has the
            // same fixed-width form.
            return SqlHelper.SelectList<BarcodePrintMasterModel>("SELECT * FROM [BarcodePrintMaster] ORDER BY PrintDate", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Only the master row is deleted; its lines are removed through
        /// BarcodePrintDetailDAL.DeleteByGBarcodePrintMasterID.
        /// </summary>
        public static void Delete(Guid GBarcodePrintMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [BarcodePrintMaster] WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID", new { GBarcodePrintMasterID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
