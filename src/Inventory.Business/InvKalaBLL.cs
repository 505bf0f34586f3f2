/*
 * Business layer for inventory-item rows (InvKalaEntity). It loads the rows for a year together
 * with their serials, probes whether any row references an item or an inventory, and bulk writes
 * or deletes inside one SQL transaction. The write and delete methods open a connection, run
 * several DAL calls on that connection and transaction, then commit and close. Any exception rolls
 * everything back and is rethrown. The literal 132 is passed both when reading serials and when
 * deleting by first operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;
using System.Data.SqlClient;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class InvKalaBLL
    {
        public InvKalaBLL()
        {

        }

       
        /// <summary>
        /// Uses two queries rather than one per row: all serials for the year are fetched once with
        /// empty Guid filters and then matched in memory on both GKalaID and GInvID. With 50 rows
        /// and 200 serials, that is 10,000 comparisons. A row with no match gets an empty list and
        /// SerialCount 0.
        /// </summary>
        public List<InvKalaEntity> SelectAllForTransfer(int FinancialYear,string DatabaseName = "")
        {
            List<InvKalaEntity> InvKalaList = Data.InvKalaDAL.SelectAllForTransfer(FinancialYear, null, null, DatabaseName);

            List<Inventory.Entity.KalaSerialModel> KalaSerialList = Data.KalaSerialDAL.SelectAllByOperation(Guid.Empty, Guid.Empty, FinancialYear, 132, null, null, DatabaseName);
            foreach (var item in InvKalaList)
            {
                item.LstSerials = KalaSerialList.Where(p => p.GKalaID == item.GKalaID && p.GInvID == item.GInvID).ToList();
                item.SerialCount = item.LstSerials.Count;
            }
            return InvKalaList;
        }



        /// <summary>
        /// Returns true only when the DAL scalar is non-null and parses to exactly 1; any other
        /// integer gives false. A non-integer value makes int.Parse throw FormatException.
        /// </summary>
        public bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            Object result = Data.InvKalaDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);

            if (result != null && int.Parse(result.ToString()) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Follows the same rule as SelectByGKalaIDTop, keyed on the inventory's GInvID.
        /// InvBLL.CanDelete uses it as one of its reference probes.
        /// </summary>
        public bool SelectByGInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            Object result = Data.InvKalaDAL.SelectByGInvIDTop(tblinvModel.GInvID, null, null, DatabaseName);

            if (result != null && int.Parse(result.ToString()) == 1)
                return true;
            else
                return false;
        }

        public void InsertUpdateInvKala(List<InvKalaEntity> lstInvKalaM, string DatabaseName = "")
        {
            SqlConnection SqlCon = Data.DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The item rows are written first, then the serial links and serial rows derived
                // from the same list. All three share the transaction, so if any step fails, none
                // of the writes remain.
                Data.InvKalaDAL.InsertUpdate(lstInvKalaM,  SqlCon, SqlTran, DatabaseName);
                Data.KalaSerialDAL.Insert_FromInvKala(lstInvKalaM,  SqlCon, SqlTran, DatabaseName);
                Data.SerialDAL.Insert_FromInvKala(lstInvKalaM, SqlCon, SqlTran, DatabaseName);

                SqlTran.Commit();
                // The transaction reference is cleared before it is passed on, so CloseConnection
                // receives null after a commit as well as after a rollback.
                SqlTran = null;
                Data.DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                Data.DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        public void DeleteInvKala(Guid GInvID, int FinancialYear, string DatabaseName = "")
        {
            SqlConnection SqlCon = Data.DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // Deletes in the reverse direction of InsertUpdateInvKala, all for this one
                // inventory and year: serial rows and serial links first, then the item-document
                // rows for the year, then the documents of kind 132.
                Data.SerialDAL.DeleteByFirstOperation(GInvID, 132, FinancialYear, SqlCon, SqlTran, DatabaseName);
                Data.KalaSerialDAL.DeleteByFirstOperation(GInvID, 132, FinancialYear, SqlCon, SqlTran, DatabaseName);
                List<InvModel> inv = new List<InvModel>();
                // DeleteInvKalaByYear and DeleteByKind take a list of inventories, so the single
                // GInvID is wrapped in a one-element list holding a model that carries only that
                // id.
                inv.Add(new InvModel() { GInvID = GInvID });
                Data.SanadKalaData.DeleteInvKalaByYear(inv, FinancialYear, SqlCon, SqlTran, DatabaseName);
                Data.SanadKalaData.DeleteByKind(inv, FinancialYear, 132, SqlCon, SqlTran, DatabaseName);

                SqlTran.Commit();
                SqlTran = null;
                Data.DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                Data.DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }
    }


}
