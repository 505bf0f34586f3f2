/*
 * Manages StoreWield headers and their detail lists: inventory detail, item detail, counting and
 * serial rows. Plain Insert, Update and Delete act on the header alone. InsertUpdate and
 * DeleteStoreWield instead open one SqlConnection and SqlTransaction and pass them to every DAL
 * call, so the header and its children commit or roll back together. SelectAllForTransfer returns
 * headers already filled with LstStoreWieldDetailInv, the same list that InsertUpdate writes, so
 * its output can be passed to InsertUpdate. The InsertStoreWield... methods loop over a list with
 * one DAL call per row and no transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using System.Data.SqlClient;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class StoreWieldBLL
    {
        public StoreWieldBLL() { }
        public Guid Insert(StoreWieldModel SW, string DatabaseName = "")
        {
            // Arguments are positional and include FinancialYear and IsOffline, which Update below
            // does not send.
            return StoreWieldDAL.Insert (SW.GStoreWieldID
                                         ,SW.StoreWieldNo
                                         ,SW.FinancialYear
                                         ,SW.DateRegister
                                         ,SW.StoreWieldNumber
                                         ,SW.GCompanyID
                                         ,SW.GStoreWieldTypeCode
                                         ,SW.GSanadID
                                         ,SW.CountingTypeCode
                                         ,SW.IsOffline
                                         ,SW.StoreWieldDesc
                                         ,DatabaseName: DatabaseName);
        }
        public StoreWieldModel Select(StoreWieldModel storewieldModel, string DatabaseName = "")
        {
            // The model must not be null; only GStoreWieldID is read.
            return StoreWieldDAL.Select(storewieldModel.GStoreWieldID, DatabaseName: DatabaseName);
        }
        public List<StoreWieldModel> SelectAll(Guid GuCode,int FinancialYear, string DatabaseName = "")
        {
            return StoreWieldDAL.SelectAll(GuCode,FinancialYear, DatabaseName: DatabaseName);
        }
        public void Update(StoreWieldModel SW, string DatabaseName = "")
        {
            StoreWieldDAL.Update (SW.StoreWieldNo
                                  ,SW.DateRegister
                                  ,SW.StoreWieldNumber
                                  ,SW.GCompanyID
                                  ,SW.GStoreWieldID
                                  ,SW.GStoreWieldTypeCode
                                  ,SW.GSanadID
                                  ,SW.CountingTypeCode
                                  ,SW.StoreWieldDesc
                                  ,DatabaseName: DatabaseName);            
        }
        public void Delete(StoreWieldModel SW, string DatabaseName = "")
        {
            // Removes the header row only. DeleteStoreWield is the method that also clears serial,
            // counting, detail and matching SanadKala rows.
            StoreWieldDAL.Delete(SW.GStoreWieldID, DatabaseName: DatabaseName);
        }
        internal bool SelectByGStoreWieldTypeCodeTop(StoreWieldTypeModel storewieldtypeModel, string DatabaseName = "")
        {
            // Gives a yes-or-no answer for GStoreWieldTypeCode: true only when the DAL value is
            // non-null and parses to 1.
            object SelectById =Inventory.Data.StoreWieldDAL.SelectByGStoreWieldTypeCodeTop(storewieldtypeModel.GStoreWieldTypeCode, DatabaseName: DatabaseName);
            if (SelectById != null && int.Parse(SelectById.ToString())== 1)
                return true;
            else
                return false;
        }

        public void InsertUpdate(StoreWieldModel SW, string DatabaseName = "")
        {
            // Every DAL call below shares this connection and transaction, so the existence check,
            // the header write and the detail rewrite form one unit.
            SqlConnection _Cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _Trn = _Cnn.BeginTransaction();
            try
            {
                // Looking the header up inside the transaction decides between the insert branch
                // and the update branch.
                StoreWieldModel store = StoreWieldDAL.Select(SW.GStoreWieldID, _Cnn, _Trn, DatabaseName);
                if (store == null)
                {
                    // A new header takes the next code from the DAL, padded on the left with zeros
                    // to ten characters. For example, "123" becomes "0000000123", and a code of
                    // ten or more characters stays as it is. The caller's StoreWieldNo is
                    // replaced.
                    SW.StoreWieldNo = StoreWieldDAL.SelectNewCode(_Cnn, _Trn, DatabaseName).PadLeft(10, '0');
                    // Records created through this path are marked IsOffline = true before the
                    // insert.
                    SW.IsOffline = true;
                    StoreWieldDAL.Insert(SW.GStoreWieldID
                                         , SW.StoreWieldNo
                                         , SW.FinancialYear
                                         , SW.DateRegister
                                         , SW.StoreWieldNumber
                                         , SW.GCompanyID
                                         , SW.GStoreWieldTypeCode
                                         , SW.GSanadID
                                         , SW.CountingTypeCode
                                         , SW.IsOffline
                                         , SW.StoreWieldDesc, _Cnn, _Trn, DatabaseName);
                }
                else
                {
                    // An existing header keeps its stored StoreWieldNo over whatever number the
                    // caller sent, and SW is changed so the caller sees the kept number.
                    SW.StoreWieldNo = store.StoreWieldNo;
                    // FinancialYear and IsOffline are not among these arguments.
                    StoreWieldDAL.Update(SW.StoreWieldNo
                                  , SW.DateRegister
                                  , SW.StoreWieldNumber
                                  , SW.GCompanyID
                                  , SW.GStoreWieldID
                                  , SW.GStoreWieldTypeCode
                                  , SW.GSanadID
                                  , SW.CountingTypeCode
                                  , SW.StoreWieldDesc, _Cnn, _Trn, DatabaseName);
                    // Existing inventory detail rows are deleted so that the loop below can insert
                    // the full new list; the details are replaced, not merged.
                    StoreWieldDetailInvDAL.DeleteByGStoreWieldID(SW.GStoreWieldID, _Cnn, _Trn, DatabaseName);
                }

                // Runs on both branches. Each detail is stored with its own GStoreWieldID, which
                // this method does not overwrite with SW.GStoreWieldID. An empty list leaves an
                // updated header with no inventory details.
                foreach (StoreWieldDetailInvModel storewielddetailinv in SW.LstStoreWieldDetailInv)
                {
                    StoreWieldDetailInvDAL.Insert(storewielddetailinv.GStoreWieldDetailInvID, storewielddetailinv.GCompanyID, storewielddetailinv.GStoreWieldID, storewielddetailinv.GInvID, _Cnn, _Trn, DatabaseName);
                }

                // The commit comes only after every detail is inserted, so the header and details
                // change all at once or not at all.
                _Trn.Commit();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
            }
            catch
            {
                // Any exception in the try, including a null detail list, rolls back the
                // transaction, closes the connection and rethrows the original exception.
                _Trn.Rollback();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
                throw;
            }
        }

        public void InsertStoreWieldDetailKala(List<StoreWieldDetailKalaModel> LstStoreWieldDetailKala, string DatabaseName = "")
        {
            // Makes one DAL call per row with no transaction opened here. An exception stops the
            // loop, so later rows are not inserted; an empty list does nothing.
            foreach (StoreWieldDetailKalaModel storewielddetailkala in LstStoreWieldDetailKala)
            {
                // GStoreWieldDetailInvID ties each row to an inventory detail row, and this is why
                // DeleteStoreWield removes these rows before the inventory details.
                StoreWieldDetailKalaDAL.Insert(storewielddetailkala.GStoreWieldDetailKalaID, storewielddetailkala.GStoreWieldID, storewielddetailkala.GCompanyID, storewielddetailkala.GStoreWieldDetailInvID, storewielddetailkala.GKalaID, storewielddetailkala.GInvID, storewielddetailkala.GKalaSecUnitID, storewielddetailkala.SefareshNo, storewielddetailkala.RadyabiNo, DatabaseName: DatabaseName);
            }
        }
       
        public void InsertStoreWieldCounting(List<StoreWieldCountingModel> LstStoreWieldCounting, string DatabaseName = "")
        {
            // One DAL call per counting row, outside any transaction opened here.
            foreach (StoreWieldCountingModel storewieldcounting in LstStoreWieldCounting)
            {
                StoreWieldCountingDAL.Insert(storewieldcounting, DatabaseName: DatabaseName);
            }
        }
        public void InsertStoreWieldSerial(List<StoreWieldSerialModel> LstStoreWieldSerial, string DatabaseName = "")
        {
            // One DAL call per serial row, outside any transaction opened here.
            foreach (StoreWieldSerialModel storewieldserial in LstStoreWieldSerial)
            {
                StoreWieldSerialDAL.Insert(storewieldserial, DatabaseName: DatabaseName);
            }
        }
        
        public void DeleteStoreWield(Guid GStoreWieldID, string DatabaseName = "")
        {
            SqlConnection _Cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _Trn = _Cnn.BeginTransaction();
            try
            {                        
                // Children are removed before the header, all in one transaction: serials,
                // SanadKala rows, counting rows, item detail rows, inventory detail rows, and last
                // the StoreWield row.
                StoreWieldSerialDAL.DeleteByGStoreWieldID(GStoreWieldID, _Cnn, _Trn, DatabaseName);
                // The StoreWield ID serves as the GOperID under Operation.TaG, so only SanadKala
                // rows of that operation kind are removed.
                SanadKalaData.DeleteSanadKalaByGOperID(GStoreWieldID, (byte)Operation.TaG,_Cnn,_Trn, DatabaseName);
                StoreWieldCountingDAL.DeleteByGStoreWieldID(GStoreWieldID, _Cnn, _Trn, DatabaseName);
                StoreWieldDetailKalaDAL.DeleteByGStoreWieldID(GStoreWieldID, _Cnn, _Trn, DatabaseName);
                StoreWieldDetailInvDAL.DeleteByGStoreWieldID(GStoreWieldID, _Cnn, _Trn, DatabaseName);
                StoreWieldDAL.Delete(GStoreWieldID, _Cnn, _Trn, DatabaseName);

                _Trn.Commit();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
            }
            catch
            {
                // A failure at any step undoes all the deletes above, closes the connection and
                // rethrows.
                _Trn.Rollback();
                _Trn = null;
                DorsanexConnectionManager.CloseConnection(_Cnn, _Trn);
                throw;
            }
        }
        public List<StoreWieldModel> SelectAllForTransfer(int FinancialYear, string DatabaseName = "")
        {
            // Loads the year's headers and then runs one more query per header to fill
            // LstStoreWieldDetailInv, so N headers take N + 1 DAL calls.
            List<StoreWieldModel> LstStoreWield = StoreWieldDAL.SelectAllForTransfer(FinancialYear, DatabaseName: DatabaseName);
            foreach (StoreWieldModel SW in LstStoreWield)
            {
                // Replaces any list already on the model with the DAL result.
                SW.LstStoreWieldDetailInv = StoreWieldDetailInvDAL.SelectByGStoreWieldID(SW.GStoreWieldID, DatabaseName: DatabaseName);
            }
            return LstStoreWield;
        }
    }
}
