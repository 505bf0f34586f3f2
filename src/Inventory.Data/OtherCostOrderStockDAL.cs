/*
 * Records other costs against issue orders and keeps the OtherCost of each order's ledger rows
 * (SanadKala, kind 134) in step with them. Insert and DeleteByGOrderStockId both change the cost
 * rows first. They then call Spread for each order they touched, which recomputes every row's
 * share from the current total.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Other costs of issue orders (OtherCostOrderStock). Their total is spread over the order's ledger rows (kind 134)
    /// as OtherCost, in proportion to the quantity of each row.
    /// </summary>
    public static class OtherCostOrderStockDAL
    {
        private const byte OrderOperKind = 134;

        public static void Insert(List<OtherCostOrderStockModel> lstOtherCost, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (OtherCostOrderStockModel OtherCost in lstOtherCost)
            {
                if (OtherCost.GOtherCostOrderStockId == Guid.Empty)
                    OtherCost.GOtherCostOrderStockId = Guid.NewGuid();
                SqlHelper.Execute("INSERT INTO [OtherCostOrderStock] (GOtherCostOrderStockId, GOrderStockId, Price, Description, GMoinId_D, GTafzilId_D, GTafzil5Id_D, GTafzil6Id_D, GMoinId_C, GTafzilId_C, GTafzil5Id_C, GTafzil6Id_C)"
                    + " VALUES (@GOtherCostOrderStockId, @GOrderStockId, @Price, @Description, @GMoinId_D, @GTafzilId_D, @GTafzil5Id_D, @GTafzil6Id_D, @GMoinId_C, @GTafzilId_C, @GTafzil5Id_C, @GTafzil6Id_C)",
                    OtherCost, SqlCon, SqlTran, DatabaseName);
            }
            // Distinct makes Spread run once per order, even when several costs belong to it. The
            // call must come after the inserts so that the sum includes the new costs.
            foreach (Guid GOrderStockId in lstOtherCost.Select(o => o.GOrderStockId).Distinct())
                Spread(GOrderStockId, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGOrderStockId(Guid GOrderStockId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [OtherCostOrderStock] WHERE GOrderStockId = @GOrderStockId", new { GOrderStockId }, SqlCon, SqlTran, DatabaseName);
            // With the costs deleted, the sum becomes 0, so every ledger row of the order gets an
            // OtherCost of 0.
            Spread(GOrderStockId, SqlCon, SqlTran, DatabaseName);
        }

        private static void Spread(Guid GOrderStockId, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Each row gets the total cost times its Sadere, divided by the order's summed Sadere.
            // For example, costs of 300 over rows with Sadere 1 and 2 give shares of 100 and 200.
            SqlHelper.Execute("UPDATE [SanadKala] SET OtherCost = (SELECT ISNULL(SUM(c.Price), 0) FROM [OtherCostOrderStock] c WHERE c.GOrderStockId = @GOrderStockId) * Sadere"
                + " / (SELECT SUM(s.Sadere) FROM [SanadKala] s WHERE s.GOperID = @GOrderStockId AND s.OperKind = @OrderOperKind)"
                + " WHERE GOperID = @GOrderStockId AND OperKind = @OrderOperKind", new { GOrderStockId, OrderOperKind }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
