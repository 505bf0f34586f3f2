using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Virtual stock checks: the stock of each good and store in the year after the ledger rows given are deleted and inserted
    /// must not go below zero. Each shortfall is an ErrorEntity (KalaNo, store name, KalaName, the shortfall): returned when
    /// Kind is 0, else (negative stock allowed) added to lstHoshdar as a warning.
    /// </summary>
    public static class KalaData
    {
        public static List<ErrorEntity> CheckVirtualMojoodi(List<SanadKalaEntity> DeleteSanadKala, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, Guid gOperId, int OperKind, int Kind, ref List<ErrorEntity> lstHoshdar,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Check(DeleteSanadKala, InsertSanadKala, FinancialYear, Guid.Empty, Kind, lstHoshdar, SqlCon, SqlTran, DatabaseName);
        }

        public static List<ErrorEntity> CheckVirtualMojoodi_ForTajmi(List<SanadKalaEntity> DeleteSanadKala, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, int OperKind, int Kind, ref List<ErrorEntity> lstHoshdar,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Check(DeleteSanadKala, InsertSanadKala, FinancialYear, Guid.Empty, Kind, lstHoshdar, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The check for a sale: its earlier ledger rows (GOperID = GSaleFactorMasterID) are left out and the rows given put in.</summary>
        public static List<ErrorEntity> CheckVirtualMojoodiForSale(Guid GSaleFactorMasterID, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, int Kind, int InvID, ref List<ErrorEntity> lstHoshdar,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Check(new List<SanadKalaEntity>(), InsertSanadKala, FinancialYear, GSaleFactorMasterID, Kind, lstHoshdar, SqlCon, SqlTran, DatabaseName);
        }

        private static List<ErrorEntity> Check(List<SanadKalaEntity> Deleted, List<SanadKalaEntity> Inserted, int FinancialYear, Guid ExceptGOperID, int Kind, List<ErrorEntity> lstHoshdar,
            SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            List<ErrorEntity> lstError = new List<ErrorEntity>();
            var Changes = Deleted.Select(s => new { s.GKalaID, s.GInvID, Change = s.Sadere - s.Varede })
                .Concat(Inserted.Select(s => new { s.GKalaID, s.GInvID, Change = s.Varede - s.Sadere }));
            foreach (var Item in Changes.GroupBy(c => new { c.GKalaID, c.GInvID }))
            {
                object Params = new { Item.Key.GKalaID, Item.Key.GInvID, FinancialYear, ExceptGOperID };
                decimal Mojoodi = Convert.ToDecimal(SqlHelper.Scalar("SELECT COALESCE(SUM(Varede - Sadere), 0) FROM [SanadKala] WHERE GKalaID = @GKalaID AND GInvID = @GInvID AND FinancialYear = @FinancialYear"
                    + (ExceptGOperID == Guid.Empty ? "" : " AND GOperID <> @ExceptGOperID"), Params, SqlCon, SqlTran, DatabaseName)) + Item.Sum(c => c.Change);
                if (Mojoodi >= 0)
                    continue;
                ErrorEntity Error = SqlHelper.SelectOne<ErrorEntity>("SELECT KalaNo AS ECode, KalaName AS EName, (SELECT InvName FROM [Inv] WHERE GInvID = @GInvID) AS ECode1 FROM [Kala] WHERE GKalaID = @GKalaID",
                    Params, SqlCon, SqlTran, DatabaseName) ?? new ErrorEntity();
                Error.EDesc = "کسری موجودی: " + (-Mojoodi);
                (Kind == 0 ? lstError : lstHoshdar).Add(Error);
            }
            return lstError;
        }
    }
}
