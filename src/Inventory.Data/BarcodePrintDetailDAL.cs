/*
 * Writes and reads the lines of a barcode print batch in BarcodePrintDetail. Each line ties a good
 * (GKalaID) and a BarcodePrintCount to a master row by GBarcodePrintMasterID. Lines are inserted
 * one at a time under new GUID keys and are listed or removed as a whole by master. Two existence
 * checks tell whether a master or a good is used by any line. The optional connection and
 * transaction are forwarded to SqlHelper unchanged, so writing a master and its lines in one
 * transaction needs the same pair passed to every call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The lines of a barcode print batch: a good and how many of its barcodes to print.</summary>
    public static class BarcodePrintDetailDAL
    {
        /// <summary>
        /// This method does not look up the master; GBarcodePrintMasterID is written as given, and
        /// the new line's key is returned.
        /// </summary>
        public static Guid Insert(int BarcodePrintCount, Guid GCompanyID, Guid GBarcodePrintMasterID, Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GBarcodePrintDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [BarcodePrintDetail] (GBarcodePrintDetailID, BarcodePrintCount, GCompanyID, GBarcodePrintMasterID, GKalaID)"
                + " VALUES (@GBarcodePrintDetailID, @BarcodePrintCount, @GCompanyID, @GBarcodePrintMasterID, @GKalaID)",
                new { GBarcodePrintDetailID, BarcodePrintCount, GCompanyID, GBarcodePrintMasterID, GKalaID }, SqlCon, SqlTran, DatabaseName);
            return GBarcodePrintDetailID;
        }

        public static void Delete(Guid GBarcodePrintDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [BarcodePrintDetail] WHERE GBarcodePrintDetailID = @GBarcodePrintDetailID", new { GBarcodePrintDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Removes every line of one batch in a single statement; when the batch has no lines,
        /// nothing is deleted.
        /// </summary>
        public static void DeleteByGBarcodePrintMasterID(Guid GBarcodePrintMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [BarcodePrintDetail] WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID", new { GBarcodePrintMasterID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Lines come back in no set order, as the query has no ORDER BY.
        /// </summary>
        public static List<BarcodePrintDetailModel> SelectByGBarcodePrintMasterID(Guid GBarcodePrintMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<BarcodePrintDetailModel>("SELECT * FROM [BarcodePrintDetail] WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID", new { GBarcodePrintMasterID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGBarcodePrintMasterIDTop(Guid GBarcodePrintMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [BarcodePrintDetail] WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID", new { GBarcodePrintMasterID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Yields a single 1 when any batch line prints the good, and no row otherwise.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [BarcodePrintDetail] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
