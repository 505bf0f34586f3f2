/*
 * Works with SanadKala data through SanadKalaData. It offers two internal existence checks, a read
 * by GOperId and a bulk insert. InsertInvKala runs several writes across SanadKalaData, SerialDAL
 * and KalaSerialDAL in one transaction. The existence checks return true only when the DAL scalar
 * reads as 1.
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
    public class SanadKalaBLL
    {
      

        /// <summary>
        /// True only when the scalar parses to 1. Null gives false, and a non-numeric value makes
        /// Int32.Parse throw.
        /// </summary>
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object obj = SanadKalaData.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }

        internal bool SelectByGInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object obj = SanadKalaData.SelectByGInvIDTop(tblinvModel.GInvID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }

        /// <summary>
        /// The steps run in a fixed order: InvKala rows go in first, then SanadKala rows are
        /// written from gInvID and FinancialYear, serial rows for operation code 132 are removed,
        /// and serial rows are inserted from the same list. All steps share one transaction, so a
        /// failure in any step rolls back every earlier one and the exception is rethrown.
        /// </summary>
        public void InsertInvKala(List<InvKalaEntity> lstInvKalaM, Guid gInvID, int FinancialYear, string DatabaseName = "")
        {
            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();
            try
            {
                SanadKalaData.InsertInvKala(lstInvKalaM, gInvID, FinancialYear, SqlCon, SqlTran, DatabaseName);
                SanadKalaData.InsertSanadKalaByInvKala(gInvID, FinancialYear, SqlCon, SqlTran, DatabaseName);
                //جهت برگشت سندهای سریال حساب شده هستند
                SerialDAL.DeleteByFirstOperation(gInvID, (byte)132, FinancialYear, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByFirstOperation(gInvID, (byte)132, FinancialYear, SqlCon, SqlTran, DatabaseName);

                // KalaSerial rows are inserted before Serial rows, the reverse of the delete order
                // just above.
                KalaSerialDAL.Insert_FromInvKala(lstInvKalaM, SqlCon, SqlTran, DatabaseName);
                SerialDAL.Insert_FromInvKala(lstInvKalaM, SqlCon, SqlTran, DatabaseName);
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

        public List<SanadKalaEntity> SelectAllByGOperID(Guid GOperId, string DatabaseName = "")
        {
            return SanadKalaData.SelectAllByGOperID(GOperId, null, null, DatabaseName);
        }

        /// <summary>
        /// Unlike InsertInvKala, no connection or transaction is opened here; the whole list goes
        /// to the DAL in one call.
        /// </summary>
        public void InsertSanadKala(List<SanadKalaEntity> LstSanadKala, string DatabaseName = "")
        {
            SanadKalaData.InsertSanadKala_Guid(LstSanadKala, null, null, DatabaseName);
        }
    }
}
