/*
 * Reads one branch row by its key through SqlHelper.SelectOne, passing along any connection,
 * transaction and database name the caller supplies.
 */
using System;
using System.Data.SqlClient;
using BuyAndSale.Entity;
using Inventory.Data;

namespace BuyAndSale.Data
{
    /// <summary>Branches of the organisation (Branches).</summary>
    public static class BranchesDAL
    {
        public static BranchesModel Select(Guid GBranchId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<BranchesModel>("SELECT * FROM [Branches] WHERE GBranchId = @GBranchId", new { GBranchId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
