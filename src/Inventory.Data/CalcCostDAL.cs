using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    /// <summary>Reads and writes of the automatic inventory pricing.</summary>
    public static class CalcCostDAL
    {
        /// <summary>
        /// The year's accounts of other earnings (GEarnedAccID …) and other costs (GCostAccID …) with their detail accounts and where those come from
        /// (…SubDetail4/5/6: 2 the branch's, else the one set); no row when the year has them not set.
        /// </summary>
        public static DataSet GetEarnCostGlobalValue(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [GlobalValue] WHERE FinancialYear = @FinancialYear AND GEarnedAccID IS NOT NULL AND GCostAccID IS NOT NULL",
                new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
