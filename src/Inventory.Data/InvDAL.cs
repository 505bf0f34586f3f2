/*
 * Keeps stores in [Inv], each with GAccID and GTafzilID keys and a second set of the same keys
 * prefixed GKasr. Insert fills an empty GInvID in the model and returns it. Update rewrites every
 * column, GCompanyID included, so a store can be moved to another company. SelectAll filters by
 * company unless the company key is empty.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Stores (Inv) of a company, with the accounts their vouchers are written to.</summary>
    public static class InvDAL
    {
        public static Guid Insert(InvModel Inv, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A GInvID set by the caller is kept. An empty one is replaced in the model.
            if (Inv.GInvID == Guid.Empty)
                Inv.GInvID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Inv] (GInvID, InvName, GCompanyID, GAccID, GTafzilID, GTafzilID5, GTafzilID6, GKasrAccID, GKasrTafzilID, GKasrTafzilID5, GKasrTafzilID6)"
                + " VALUES (@GInvID, @InvName, @GCompanyID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GKasrAccID, @GKasrTafzilID, @GKasrTafzilID5, @GKasrTafzilID6)", Inv, SqlCon, SqlTran, DatabaseName);
            return Inv.GInvID;
        }

        public static void Update(InvModel Inv, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [Inv] SET InvName = @InvName, GCompanyID = @GCompanyID, GAccID = @GAccID, GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6,"
                + " GKasrAccID = @GKasrAccID, GKasrTafzilID = @GKasrTafzilID, GKasrTafzilID5 = @GKasrTafzilID5, GKasrTafzilID6 = @GKasrTafzilID6 WHERE GInvID = @GInvID", Inv, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Inv] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static InvModel Select(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<InvModel>("SELECT * FROM [Inv] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The company's stores by name; every store when GCompanyID is empty.</summary>
        public static List<InvModel> SelectAll(Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The WHERE is added only for a non-empty company; @GCompanyID is passed either way
            // and goes unused without the WHERE. Example: Guid.Empty gives "SELECT * FROM [Inv]
            // ORDER BY InvName".
            return SqlHelper.SelectList<InvModel>("SELECT * FROM [Inv]" + (GCompanyID == Guid.Empty ? "" : " WHERE GCompanyID = @GCompanyID") + " ORDER BY InvName", new { GCompanyID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
