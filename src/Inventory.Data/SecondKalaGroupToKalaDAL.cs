/*
 * Keeps the links between a GKalaID and the GSecondKalaGroupID values it belongs to, each method
 * sending one SQL command through SqlHelper on the caller's connection and transaction when given,
 * or on a connection SqlHelper gets and releases itself. No method updates a link, so a good's set
 * of links is changed by DeleteByGKalaID and then one Insert per group; passing the same SqlTran
 * to every call keeps them in one unit.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class SecondKalaGroupToKalaDAL
    {
        public static object SelectByGSecondKalaGroupIDTop(Guid GSecondKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // TOP 1 stops at the first match, and Scalar turns "no row" into null, so the result
            // is a boxed 1 when any link names the group and null when none does.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [SecondKalaGroupToKala] WHERE GSecondKalaGroupID = @GSecondKalaGroupID", new { GSecondKalaGroupID }, SqlCon, SqlTran, DatabaseName);
        }

        public static Guid Insert(Guid GCompanyID, Guid GKalaID, Guid GSecondKalaGroupID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GSecondKalaGroupToKalaID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [SecondKalaGroupToKala] (GSecondKalaGroupToKalaID, GCompanyID, GKalaID, GSecondKalaGroupID) VALUES (@GSecondKalaGroupToKalaID, @GCompanyID, @GKalaID, @GSecondKalaGroupID)",
                new { GSecondKalaGroupToKalaID, GCompanyID, GKalaID, GSecondKalaGroupID }, SqlCon, SqlTran, DatabaseName);
            return GSecondKalaGroupToKalaID;
        }

        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [SecondKalaGroupToKala] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<SecondKalaGroupToKalaModel> SelectByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The LEFT JOIN keeps a link whose group row is gone; SecondKalaGroupName is then
            // NULL, which Map skips, leaving that property at its default.
            return SqlHelper.SelectList<SecondKalaGroupToKalaModel>("SELECT t.GSecondKalaGroupID, g.SecondKalaGroupName FROM [SecondKalaGroupToKala] t"
                + " LEFT JOIN [SecondKalaGroup] g ON g.GSecondKalaGroupID = t.GSecondKalaGroupID WHERE t.GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
