/*
 * Adds, deletes and reads TakmilDetail rows tied to an operation key through SqlHelper, with every
 * method passing along the caller's optional connection, transaction and database name.
 */
using System;
using System.Data.SqlClient;
using BuyAndSale.Entity;
using Inventory.Data;

namespace BuyAndSale.Data
{
    /// <summary>Supplementary details (TakmilDetail), one row per operation or operation line.</summary>
    public static class TakmilDetailDAL
    {
        public static Guid Insert(TakmilDetailModel TakmilDetail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key the caller has already set is kept, and a new one is made only when it is
            // Guid.Empty; either way the key that was written is returned.
            if (TakmilDetail.GTakmilDetailID == Guid.Empty)
                TakmilDetail.GTakmilDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [TakmilDetail] (GTakmilDetailID, GOperID, Description) VALUES (@GTakmilDetailID, @GOperID, @Description)", TakmilDetail, SqlCon, SqlTran, DatabaseName);
            return TakmilDetail.GTakmilDetailID;
        }

        /// <summary>
        /// Removes every TakmilDetail row that carries this GOperID, not just one row.
        /// </summary>
        public static void Delete(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [TakmilDetail] WHERE GOperID = @GOperID", new { GOperID }, SqlCon, SqlTran, DatabaseName);
        }

        public static TakmilDetailModel SelectByGOperID(Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TakmilDetailModel>("SELECT * FROM [TakmilDetail] WHERE GOperID = @GOperID", new { GOperID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
