/*
 * Writes and checks KalaStandardPriceModel rows keyed by inventory and financial year through
 * KalaStandardPriceDAL. Insert and Update open one connection and transaction and pass them to
 * every DAL call, so a whole list is saved together. On any failure they roll back and rethrow.
 * The remaining methods make single calls without a shared transaction. The boolean lookup is true
 * only when the DAL's scalar reads as 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class KalaStandardPriceBLL
    {
        /// <summary>
        /// All rows share SqlCon and SqlTran, so if any Insert throws, none of the earlier rows
        /// from this list stay committed. An empty list commits an empty transaction.
        /// </summary>
        public void Insert(List<KalaStandardPriceModel> lstKalaStandardPrice, string DatabaseName = "")
        {

            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();
            try
            {
                foreach (KalaStandardPriceModel KSP in lstKalaStandardPrice)
                {

                    KalaStandardPriceDAL.Insert(KSP.Price, KSP.FinancialYear, KSP.GCompanyID, KSP.GKalaID, KSP.GInvId, SqlCon, SqlTran, DatabaseName);
                }
                SqlTran.Commit();
                // SqlTran is cleared after commit, so CloseConnection is given null rather than
                // the committed transaction.
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        /// <summary>
        /// Replaces a set of prices. The delete is keyed only by the first element's FinancialYear
        /// and GInvId, and then every element is inserted. Example: three items for inventory A in
        /// one year remove A's rows for that year and insert three. An empty list makes the [0]
        /// index throw inside the try, so the transaction is rolled back and the exception
        /// rethrown.
        /// </summary>
        public void Update(List<KalaStandardPriceModel> lstKalaStandardPrice, string DatabaseName = "")
        {

            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();
            try
            {
                KalaStandardPriceDAL.Delete(lstKalaStandardPrice[0].FinancialYear, lstKalaStandardPrice[0].GInvId, SqlCon, SqlTran, DatabaseName);
                foreach (KalaStandardPriceModel KSP in lstKalaStandardPrice)
                {
                    KalaStandardPriceDAL.Insert(KSP.Price, KSP.FinancialYear, KSP.GCompanyID, KSP.GKalaID, KSP.GInvId, SqlCon, SqlTran, DatabaseName);
                }
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        /// <summary>
        /// Keys only on FinancialYear and GInvId; Price, GKalaID and the other fields of KSP are
        /// not used.
        /// </summary>
        public void Delete(KalaStandardPriceModel KSP, string DatabaseName = "")
        {
            KalaStandardPriceDAL.Delete(KSP.FinancialYear, KSP.GInvId, null, null, DatabaseName);
        }

        public bool IsDuplicateFinancialYear(int FinancialYear, Guid GInvId, string DatabaseName = "")
        {

            return KalaStandardPriceDAL.IsDuplicateFinancialYear(FinancialYear, GInvId, null, null, DatabaseName);

        }

        /// <summary>
        /// True only when the scalar from the DAL parses to 1. Null or any other number gives
        /// false, and a non-numeric value makes Int32.Parse throw.
        /// </summary>
        public bool SelectByGKalaIDTop(KalaModel Kala, string DatabaseName = "")
        {
            object obj = KalaStandardPriceDAL.SelectByGKalaIDTop(Kala.GKalaID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }
    }
}
