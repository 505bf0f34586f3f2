/*
 * Stores, for a GKalaID, the secondary units it can be counted in, each row holding a GSecUnitID
 * with its name stored alongside in SecUnitName and the pair SecUnitAmt and MainUnitAmt exactly as
 * passed. Rows are only added or wiped per good, never edited here, and every call can share the
 * caller's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class SecondaryUnitsDAL
    {
        public static Guid Insert(Guid GKalaID, Guid GSecUnitID, string SecUnitName, decimal SecUnitAmt, decimal MainUnitAmt, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GSecondaryUnitsID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [SecondaryUnits] (GSecondaryUnitsID, GKalaID, GSecUnitID, SecUnitName, SecUnitAmt, MainUnitAmt, GCompanyID)"
                + " VALUES (@GSecondaryUnitsID, @GKalaID, @GSecUnitID, @SecUnitName, @SecUnitAmt, @MainUnitAmt, @GCompanyID)",
                new { GSecondaryUnitsID, GKalaID, GSecUnitID, SecUnitName, SecUnitAmt, MainUnitAmt, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GSecondaryUnitsID;
        }

        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [SecondaryUnits] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<SecondaryUnitsModel> SelectByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // SELECT * fills every SecondaryUnitsModel property whose name matches a column; rows
            // come back alphabetical by SecUnitName, not in insertion order.
            return SqlHelper.SelectList<SecondaryUnitsModel>("SELECT * FROM [SecondaryUnits] WHERE GKalaID = @GKalaID ORDER BY SecUnitName", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
