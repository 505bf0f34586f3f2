/*
 * Saves StoreWield counting rows through StoreWieldCountingDAL. Each write runs in its own
 * SqlConnection and SqlTransaction, which commit on success and on any exception roll back, close
 * and rethrow. UpSert handles a whole list in one transaction: it turns the count text into
 * decimals and picks insert or update for each row by whether its ID is set. The internal
 * SelectBy...Top methods answer whether a GKalaID or GInvID appears in counting rows.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using System.Data.SqlClient;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class StoreWieldCountingBLL
    {
        public StoreWieldCountingBLL() { }
        public Guid Insert(StoreWieldCountingModel StoreWieldCounting, string DatabaseName = "")
        {
            Guid _GUID;
            // A single DAL call in its own transaction, so the insert is either committed or
            // rolled back before the method returns.
            SqlConnection _Cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _Trn = _Cnn.BeginTransaction();
            try
            {
                _GUID = StoreWieldCountingDAL.Insert(StoreWieldCounting, _Cnn, _Trn, DatabaseName);

                _Trn.Commit();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
            }
            catch
            {
                _Trn.Rollback();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
                throw;
            }
            // Reached only after the commit; on failure the catch rethrows, so _GUID is never
            // returned unset.
            return _GUID;
        }
        public void Update(StoreWieldCountingModel StoreWieldCounting, string DatabaseName = "")
        {
            SqlConnection _Cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _Trn = _Cnn.BeginTransaction();
            try
            {
                StoreWieldCountingDAL.Update(StoreWieldCounting, _Cnn, _Trn, DatabaseName);

                _Trn.Commit();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
            }
            catch
            {
                _Trn.Rollback();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
                throw;
            }
        }      
        internal bool SelectByGKalaIDTop(KalaModel Kala, string DatabaseName = "")
        {
            object SelectById = StoreWieldCountingDAL.SelectByGKalaIDTop(Kala.GKalaID, DatabaseName: DatabaseName);
            // True only when the DAL value is non-null and parses to 1; null, 0 or other numbers
            // give false.
            if (SelectById != null && int.Parse(SelectById.ToString()) == 1)
                return true;
            else
                return false;
        }

        internal bool SelectByGInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            object SelectById = StoreWieldCountingDAL.SelectByGInvIDTop(Inv.GInvID, DatabaseName: DatabaseName);
            if (SelectById != null && int.Parse(SelectById.ToString()) == 1)
                return true;
            else
                return false;
        }

        public List<StoreWieldCountingModel> SelectAllByGStoreWieldID(Guid GStoreWieldID, string DatabaseName = "")
        {
            return StoreWieldCountingDAL.SelectByGStoreWieldID(GStoreWieldID, DatabaseName: DatabaseName);
        }
        /// <summary>
        /// Returns true after the commit. On failure it throws instead of returning false, so any
        /// value it returns is true.
        /// </summary>
        public bool UpSert(List<StoreWieldCountingModel> LstStoreWieldCounting, string DatabaseName = "")
        {
            SqlConnection _Cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _Trn = _Cnn.BeginTransaction();
            try
            {
                foreach (StoreWieldCountingModel model in LstStoreWieldCounting)
                {

                    // Putting "0" in front makes an empty or null count parse as 0 and leaves a
                    // number's value unchanged: "" becomes "0", which is 0, and "12.5" becomes
                    // "012.5", which is 12.5. A value such as "-3" becomes "0-3", fails to parse
                    // and rolls back the whole list.
                    model.DecimalCounting1 =decimal.Parse("0" + model.Counting1);
                    model.DecimalCounting2 = decimal.Parse("0" + model.Counting2);
                    model.DecimalCounting3 = decimal.Parse("0" + model.Counting3);

                    // An ID equal to new Guid() makes the row an insert, and the new ID is written
                    // back into the model; any other ID updates that row.
                    if (model.GStoreWieldCountingID != new Guid())
                        StoreWieldCountingDAL.Update(model, _Cnn, _Trn, DatabaseName);
                    else
                        model.GStoreWieldCountingID = StoreWieldCountingDAL.Insert(model, _Cnn, _Trn, DatabaseName);
                }

                _Trn.Commit();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
                return true;
            }
            catch
            {
                // Undoes every insert and update made for the list so far.
                _Trn.Rollback();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
                throw;
            }
        }

    }
}
