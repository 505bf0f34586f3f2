/*
 * Adds, reads, changes and deletes secondary goods groups in the SecondKalaGroup table, each keyed
 * by a Guid and also carrying a running number. Every method hands its optional connection,
 * transaction and database name on to SqlHelper, so a caller can run several of them in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class SecondKalaGroupDAL
    {
        /// <summary>
        /// Inserts a secondary group; its number SecondKalaGroupID follows the highest one given so far, the table held (UPDLOCK, HOLDLOCK) while it is read, so that two users never take the same number.
        /// </summary>
        public static Guid Insert(string SecondKalaGroupCode, string SecondKalaGroupName, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is made here rather than by the database, so it can be returned without
            // reading the new row back.
            Guid GSecondKalaGroupID = Guid.NewGuid();
            // The number is MAX plus one over all rows, whatever their company. An empty table
            // gives ISNULL(NULL, 0) + 1 = 1, and a highest number of 7 gives 8.
            SqlHelper.Execute("INSERT INTO [SecondKalaGroup] (GSecondKalaGroupID, SecondKalaGroupID, SecondKalaGroupCode, SecondKalaGroupName, GCompanyID) SELECT @GSecondKalaGroupID, ISNULL(MAX(SecondKalaGroupID), 0) + 1, @SecondKalaGroupCode, @SecondKalaGroupName, @GCompanyID FROM [SecondKalaGroup] WITH (UPDLOCK, HOLDLOCK)",
                new { GSecondKalaGroupID, SecondKalaGroupCode, SecondKalaGroupName, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GSecondKalaGroupID;
        }

        public static SecondKalaGroupModel Select(Guid GSecondKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<SecondKalaGroupModel>("SELECT * FROM [SecondKalaGroup] WHERE GSecondKalaGroupID = @GSecondKalaGroupID", new { GSecondKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<SecondKalaGroupModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Lists the groups of every company, ordered by code rather than by number.
            return SqlHelper.SelectList<SecondKalaGroupModel>("SELECT * FROM [SecondKalaGroup] ORDER BY SecondKalaGroupCode", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(int SecondKalaGroupID, string SecondKalaGroupCode, string SecondKalaGroupName, Guid GCompanyID, Guid GSecondKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Writes whatever number the caller passes, so unlike Insert it does not take the next
            // free one.
            SqlHelper.Execute("UPDATE [SecondKalaGroup] SET SecondKalaGroupID = @SecondKalaGroupID, SecondKalaGroupCode = @SecondKalaGroupCode, SecondKalaGroupName = @SecondKalaGroupName, GCompanyID = @GCompanyID WHERE GSecondKalaGroupID = @GSecondKalaGroupID",
                new { SecondKalaGroupID, SecondKalaGroupCode, SecondKalaGroupName, GCompanyID, GSecondKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GSecondKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Deletes by the Guid key, so a key that matches no row changes nothing.
            SqlHelper.Execute("DELETE FROM [SecondKalaGroup] WHERE GSecondKalaGroupID = @GSecondKalaGroupID", new { GSecondKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
