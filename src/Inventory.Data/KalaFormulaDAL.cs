/*
 * Keeps the KalaFormula rows of a good as a set that is written one row at a time and removed all
 * at once by GKalaMasterID. There is no update, so a good's formula is changed by deleting its
 * rows and inserting them again. Every call goes through SqlHelper with the caller's optional
 * connection, transaction and database name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Formulas of goods (KalaFormula): the goods (GKalaID) and amounts that one unit of a good (GKalaMasterID) is made of.</summary>
    public static class KalaFormulaDAL
    {
        public static Guid Insert(Guid GKalaMasterID, Guid GKalaID, Guid GCompanyID, decimal Amount, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Each component row gets a new key, so adding the same component twice puts it in the
            // formula twice.
            Guid GKalaFormulaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaFormula] (GKalaFormulaID, GKalaMasterID, GKalaID, GCompanyID, Amount) VALUES (@GKalaFormulaID, @GKalaMasterID, @GKalaID, @GCompanyID, @Amount)",
                new { GKalaFormulaID, GKalaMasterID, GKalaID, GCompanyID, Amount }, SqlCon, SqlTran, DatabaseName);
            return GKalaFormulaID;
        }

        public static void DeleteByGKalaMasterID(Guid GKalaMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaFormula] WHERE GKalaMasterID = @GKalaMasterID", new { GKalaMasterID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaFormulaModel> SelectByGKalaMasterID(Guid GKalaMasterID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no ORDER BY, so components come back in whatever order the database returns
            // them.
            return SqlHelper.SelectList<KalaFormulaModel>("SELECT * FROM [KalaFormula] WHERE GKalaMasterID = @GKalaMasterID", new { GKalaMasterID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
