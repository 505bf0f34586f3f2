/*
 * Handles the financial-year rollover of inventories through SanadKalaData. One method resets the
 * lock status for a year and can set it again, inside a single transaction. The other runs a
 * transfer and returns error entries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;
using DORSANEX.CommonLibrary;

namespace Inventory.Business
{
    [DataObject]
    public class TransferToNewYearBLL
    {
        /// <summary>
        /// Lock rows for the year are cleared first and rewritten from LstInv only when LockInv is
        /// true, so passing false simply unlocks. Failures are not thrown: the transaction is
        /// rolled back and false is returned.
        /// </summary>
        public bool UpdateInvStatus(List<InvModel> LstInv ,int FinancialYear, string CompanyID, bool LockInv, string DatabaseName = "")
        {
            bool Result = false;
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                SanadKalaData.DeleteLockInvStatus(FinancialYear, SqlCon, SqlTran, DatabaseName);
                if (LockInv)
                    SanadKalaData.UpdateInvStatus(LstInv, FinancialYear, CompanyID, SqlCon, SqlTran, DatabaseName);
                SqlTran.Commit();
                SqlTran = null;

                Result = true;

                
            }
            catch 
            {
                SqlTran.Rollback();
                SqlTran = null;
            }
            DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);

            return Result;
        }

        /// <summary>
        /// Passes an empty DatabaseName and no transaction instead of taking them from the caller.
        /// Problems come back as ErrorEntity items rather than exceptions raised here.
        /// </summary>
        public List<ErrorEntity> TransferInvToNewYear(List<InvModel> lstInv, int year)
        {
            return SanadKalaData.TransferInvToNewYear(lstInv, year, null, null, "");
        }  

    }
}
