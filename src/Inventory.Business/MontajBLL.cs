/*
 * Runs the business layer for a stock conversion document: a header with a list of produced goods,
 * a list of consumed goods and, optionally, an accounting voucher. Each write method opens one
 * connection and transaction from the connection manager. It builds a stock-availability request
 * from the lines and passes it to SanadKalaData.CheckKalaMojoodiNew. Any shortage is appended to
 * the caller's LstError and the method returns without calling Commit. Otherwise it writes or
 * removes detail rows and serials, rebuilds stock ledger rows through InsertSanadKala and, for
 * Insert and Update when IsMontaj is false, the voucher through InsertSanad, then commits. On an
 * exception the transaction is rolled back, the connection is closed and the exception is
 * rethrown.
 */
using Inventory.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;

namespace Inventory.Business
{
    /// <summary>
    /// The DataObject attribute from System.ComponentModel lets design-time data-source tools list
    /// this class. The class keeps no fields, so each call works only with the connection it opens
    /// itself or with none.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class MontajBLL
    {
        public MontajBLL()
        { }

        #region Anbar Montaj

        #region MontajBLL

        /// <summary>
        /// Saves a new document. MontajDAL.Insert writes the header first, and the id it returns
        /// becomes retVal. Consumption lines are then checked for stock before any detail row is
        /// written. On success the method returns the new GMontajID. When the check reports
        /// shortages it returns a default Guid after adding one ErrorEntity per short item.
        /// LstError is only appended to, never cleared.
        /// </summary>
        public Guid Insert(MontajModel Montaj, ref List<ErrorEntity> LstError, String DatabaseName = "")
        {
            Guid retVal = new Guid();
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction is opened before the try block, so a failure in GetConnection or
            // BeginTransaction propagates without reaching the rollback in the catch block.
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The new id is written back onto the model because the detail loops,
                // InsertSanadKala and InsertSanad below all read Montaj.GMontajID.
                Montaj.GMontajID = MontajDAL.Insert(Montaj, SqlCon, SqlTran, DatabaseName);
                retVal = Montaj.GMontajID;
                // Only consumption lines are sent to the check here; the product lines of a new
                // document are not.
                List<KalaEntityChMojodi> LstCheckKalaMojodi = new List<KalaEntityChMojodi>();
                foreach (MontajConsumModel Item in Montaj.lstMontajConsum)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    // oldValue 0 with newValue Quantity describes a line that did not exist
                    // before. The removal paths use the reverse pairing, newValue 0 with oldValue
                    // Quantity.
                    EntryItem.newValue = Item.Quantity;
                    EntryItem.oldValue = 0;
                    EntryItem.EntryKind = (byte)EntryKind.Deli;  //مصرفی
                    // SefareshNo, RadyabiNo, KalaNo, KalaName and InvName are copied so that a
                    // shortage entry returned by the check still carries the text used to build
                    // the error entries below.
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                Kala KalaServices = new Kala();
                List<KalaEntityChMojodi> ChkMojoodi;
                // The check runs on the same transaction, so it can see the header inserted just
                // above. The code treats any returned entry as a shortage, and an empty list as a
                // pass.
                ChkMojoodi = SanadKalaData.CheckKalaMojoodiNew(LstCheckKalaMojodi, Montaj.FinancialYear, Montaj.MontajDate, SqlCon, SqlTran, DatabaseName);
                if (ChkMojoodi.Count > 0)
                {
                    foreach (KalaEntityChMojodi Item in ChkMojoodi)
                    {
                        ErrorEntity Er = new ErrorEntity();
                        Er.ECode = Item.KalaNo;
                        Er.EName = Item.KalaName;
                        Er.EDesc = Item.InvName;
                        LstError.Add(Er);
                    }
                    // Leaves without calling Commit. Unlike the success path, which nulls SqlTran
                    // first, this path still passes the transaction object to CloseConnection.
                    DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return new Guid();
                }

                // Existing product rows for this id are removed so the loop below can insert the
                // full list.
                MontajProductDAL.DeleteByGMontajID(retVal, SqlCon, SqlTran, DatabaseName);
                foreach (MontajProductModel DetailItem in Montaj.lstMontajProduct)
                {
                    DetailItem.GMontajID = retVal;
                    // Each product row is followed by its serial numbers. They are written to both
                    // KalaSerialDAL and SerialDAL under Operation.KalaConvert and this document
                    // id, the same keys that Update and Delete use to remove them.
                    MontajProductDAL.Insert(DetailItem, SqlCon, SqlTran, DatabaseName);
                    //ثبت سریال های کالای محصول
                    KalaSerialDAL.Insert(DetailItem.LstSerials, (Byte)Operation.KalaConvert, retVal, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(DetailItem.LstSerials,
                            (Byte)Operation.KalaConvert, retVal, SqlCon, SqlTran, DatabaseName);
                }

                // Consumption rows are rewritten the same way, but their serials go only to
                // SerialDAL. KalaSerialDAL receives serials of produced items only.
                MontajConsumDAL.DeleteByGMontajID(retVal, SqlCon, SqlTran, DatabaseName);
                foreach (MontajConsumModel DetailItem in Montaj.lstMontajConsum)
                {
                    DetailItem.GMontajID = retVal;
                    MontajConsumDAL.Insert(DetailItem, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(DetailItem.LstSerials,
                            (Byte)Operation.KalaConvert, retVal, SqlCon, SqlTran, DatabaseName);
                }
                // InsertSanadKala posts an inward stock row for each product line and an outward
                // row for each consumption line. Every ledger row carries GMontajID as its
                // GOperID, so this call has to come after the header id is set.
                InsertSanadKala(Montaj, SqlCon, SqlTran, DatabaseName);
                // When IsMontaj is false, an accounting voucher is also built from the line
                // totals. When it is true, only stock rows are posted.
                if (!Montaj.IsMontaj)
                    InsertSanad(Montaj, SqlCon, SqlTran, DatabaseName);
                // SqlTran is set to null after Commit so that CloseConnection receives no
                // transaction. The catch path does the same after Rollback.
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // An exception from any DAL call, the stock check or voucher posting undoes every
                // write made on this transaction, including the header insert, and is then
                // rethrown unchanged.
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// Loads a document and both of its line lists using only the GMontajID of the passed
        /// model; the argument's other fields are ignored. A null argument yields a new empty
        /// MontajModel rather than null. The three reads pass null for connection and transaction,
        /// so each runs on its own.
        /// </summary>
        public MontajModel Select(MontajModel MontajModel, String DatabaseName = "")
        {
            MontajModel retVal = new MontajModel();
            if (MontajModel != null)
            {
                retVal = MontajDAL.Select(MontajModel.GMontajID, null, null, DatabaseName);
                retVal.lstMontajConsum = MontajConsumDAL.SelectByGMontajID(MontajModel.GMontajID, null, null, DatabaseName);
                retVal.lstMontajProduct = MontajProductDAL.SelectByGMontajID(MontajModel.GMontajID, null, null, DatabaseName);
            }
            return retVal;
        }
        /// <summary>
        /// Passes straight through to MontajDAL.SelectAll for one financial year, with no
        /// connection or transaction supplied.
        /// </summary>
        public List<MontajModel> SelectAll(int FinancialYear, String DatabaseName = "")
        {
            return MontajDAL.SelectAll(FinancialYear, null, null, DatabaseName);
        }

        /// <summary>
        /// Replaces a document's header, lines, serials and ledger rows in one transaction. The
        /// stock check receives four groups: new product lines as inward with newValue = Quantity,
        /// old product lines as inward being withdrawn with oldValue = Quantity, and the same two
        /// pairings for consumption lines as outward. Unlike InsertMontajByKalaList, matching old
        /// and new lines are not merged, so an unchanged line reaches the check twice, once with
        /// each value.
        /// </summary>
        public void Update(MontajModel Montaj, ref List<ErrorEntity> LstError, String DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The header is updated before the stock check and inside the same transaction, so
                // no Commit is called for it on the shortage path.
                MontajDAL.Update(Montaj, SqlCon, SqlTran, DatabaseName);
                Guid MontajID = Montaj.GMontajID;

                // Old lines are read through the open transaction before anything is deleted. They
                // are the only record of the quantities being replaced.
                List<MontajProductModel> ListOldMontajProducts =
                    MontajProductDAL.SelectByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);
                List<MontajConsumModel> ListOldMontajConsums =
                    MontajConsumDAL.SelectByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);

                // بررسی مشکل در موجودی کالاهای اضافه شده
                List<KalaEntityChMojodi> LstCheckKalaMojodi = new List<KalaEntityChMojodi>();
                foreach (MontajProductModel Item in Montaj.lstMontajProduct)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    EntryItem.newValue = Item.Quantity;
                    EntryItem.oldValue = 0;
                    EntryItem.EntryKind = (byte)EntryKind.Varedi;  //ورودی
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                // Example: a product line changed from 3 to 5 units gives two entries. The loop
                // above adds one with newValue 5 and oldValue 0, and this loop adds one with
                // newValue 0 and oldValue 3.
                foreach (MontajProductModel Item in ListOldMontajProducts)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    EntryItem.newValue = 0;
                    EntryItem.oldValue = Item.Quantity;
                    EntryItem.EntryKind = (byte)EntryKind.Varedi;  //برگشت میشود
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                foreach (MontajConsumModel Item in Montaj.lstMontajConsum)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    EntryItem.newValue = Item.Quantity;
                    EntryItem.oldValue = 0;
                    EntryItem.EntryKind = (byte)EntryKind.Deli;  //مصرفی
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                // Old consumption lines are added as outward entries being withdrawn. Whatever
                // they released is weighed by the check against the new consumption above.
                foreach (MontajConsumModel Item in ListOldMontajConsums)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    EntryItem.newValue = 0;
                    EntryItem.oldValue = Item.Quantity;
                    EntryItem.EntryKind = (byte)EntryKind.Deli;  //برگشت میشود
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                List<KalaEntityChMojodi> ChkMojoodi;
                ChkMojoodi = SanadKalaData.CheckKalaMojoodiNew(LstCheckKalaMojodi, Montaj.FinancialYear, Montaj.MontajDate, SqlCon, SqlTran, DatabaseName);
                if (ChkMojoodi.Count > 0)
                {
                    foreach (KalaEntityChMojodi Item in ChkMojoodi)
                    {
                        ErrorEntity Er = new ErrorEntity();
                        Er.ECode = Item.KalaNo;
                        Er.EName = Item.KalaName;
                        Er.EDesc = Item.InvName;
                        LstError.Add(Er);
                    }
                    // Returns with the error list filled. Because the method is void, callers can
                    // detect the failure only through LstError.
                    DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return;
                }

                // All product rows and the serials in both serial tables are removed before
                // re-inserting. Serials are keyed by document id and Operation.KalaConvert rather
                // than by line, so the consumption serials in SerialDAL are removed here too and
                // written back by the consumption loop below.
                MontajProductDAL.DeleteByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(MontajID, (Byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);  //حذف سریالها
                SerialDAL.DeleteByOperation(MontajID, (Byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);  //حذف سریالها

                foreach (MontajProductModel DetailItem in Montaj.lstMontajProduct)
                {
                    DetailItem.GMontajID = MontajID;
                    MontajProductDAL.Insert(DetailItem, SqlCon, SqlTran, DatabaseName);
                    //ثبت سریال های کالای محصول
                    KalaSerialDAL.Insert(DetailItem.LstSerials, (Byte)Operation.KalaConvert, MontajID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(DetailItem.LstSerials,
                            (Byte)Operation.KalaConvert, MontajID, SqlCon, SqlTran, DatabaseName);
                }

                // Consumption rows are cleared and re-inserted from the new list, with their
                // serials added to SerialDAL only.
                MontajConsumDAL.DeleteByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);
                foreach (MontajConsumModel DetailItem in Montaj.lstMontajConsum)
                {
                    DetailItem.GMontajID = MontajID;
                    MontajConsumDAL.Insert(DetailItem, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(DetailItem.LstSerials,
                        (Byte)Operation.KalaConvert, MontajID, SqlCon, SqlTran, DatabaseName);
                }

                // Stock ledger rows for the document are cleared here. InsertSanadKala also clears
                // the same rows itself before inserting.
                SanadKalaData.DeleteSanadKalaByGOperID(Montaj.GMontajID,
                        (byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);
                InsertSanadKala(Montaj, SqlCon, SqlTran, DatabaseName);
                // The voucher is rebuilt only when IsMontaj is false. InsertSanad starts from the
                // voucher referenced by Montaj.GSanadID if one is found.
                if (!Montaj.IsMontaj)
                    InsertSanad(Montaj, SqlCon, SqlTran, DatabaseName);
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
        /// Removes a document together with its serials, stock ledger rows, voucher rows, voucher,
        /// consumption rows, product rows and header. Only the product lines on the passed model
        /// are checked, each as inward stock being withdrawn with newValue 0 and oldValue Quantity.
        /// Consumption lines are not sent to the check. The caller must pass a model whose
        /// lstMontajProduct, GSanadID, FinancialYear and MontajDate are filled, for example one
        /// returned by Select.
        /// </summary>
        public void Delete(MontajModel Montaj, ref List<ErrorEntity> LstError, String DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // بررسی مشکل در موجودی کالاهای اضافه شده
                List<KalaEntityChMojodi> LstCheckKalaMojodi = new List<KalaEntityChMojodi>();
                foreach (MontajProductModel Item in Montaj.lstMontajProduct)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    EntryItem.newValue = 0;
                    EntryItem.oldValue = Item.Quantity;
                    EntryItem.EntryKind = (byte)EntryKind.Varedi;  //برگشت میشود
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                Kala KalaServices = new Kala();
                List<KalaEntityChMojodi> ChkMojoodi;
                ChkMojoodi = SanadKalaData.CheckKalaMojoodiNew(LstCheckKalaMojodi, Montaj.FinancialYear, Montaj.MontajDate, SqlCon, SqlTran, DatabaseName);
                // If withdrawing the produced quantities would leave an item short, nothing is
                // deleted and the short items are reported through LstError.
                if (ChkMojoodi.Count > 0)
                {
                    foreach (KalaEntityChMojodi Item in ChkMojoodi)
                    {
                        ErrorEntity Er = new ErrorEntity();
                        Er.ECode = Item.KalaNo;
                        Er.EName = Item.KalaName;
                        Er.EDesc = Item.InvName;
                        LstError.Add(Er);
                    }
                    DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return;
                }

                // In the account system type, CheckCredSanad is called with the linked voucher and
                // the document date before any row is removed. An exception it throws reaches the
                // catch block while the data is still untouched.
                if (AHelper.SystemType == Aplus.Account)
                    JalnovoAccData.SanadData.CheckCredSanad(Montaj.GSanadID, Montaj.MontajDate, (byte)AccState.Short, SqlCon, SqlTran, DatabaseName);

                // Removal runs from dependants to header: serials, stock ledger rows, voucher rows
                // and voucher, then detail rows, and MontajDAL.Delete last on the GMontajID the
                // others reference.
                SerialDAL.DeleteByOperation(Montaj.GMontajID, (Byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(Montaj.GMontajID, (Byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);
                SanadKalaData.DeleteSanadKalaByGOperID(Montaj.GMontajID,
                    (byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);

                // The voucher is deleted through Montaj.GSanadID whether or not IsMontaj is set,
                // so the stored GSanadID is passed as it is.
                JalnovoAccData.SanadradData.DeleteBySanadID(Montaj.GSanadID, SqlCon, SqlTran, DatabaseName);
                JalnovoAccData.SanadData.Delete(Montaj.GSanadID, Montaj.LastUpdatedBy, SqlCon, SqlTran, DatabaseName);

                MontajConsumDAL.DeleteByGMontajID(Montaj.GMontajID, SqlCon, SqlTran, DatabaseName);
                MontajProductDAL.DeleteByGMontajID(Montaj.GMontajID, SqlCon, SqlTran, DatabaseName);
                MontajDAL.Delete(Montaj.GMontajID, SqlCon, SqlTran, DatabaseName);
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
        /// Deletes the document linked to another operation, which is identified by GOperID and
        /// OperKind as InsertMontajByKalaList stores them. If no such document exists, the method
        /// returns without opening a connection. The header and product lines are read without a
        /// transaction before one is opened. Unlike Delete, it touches neither serials nor the
        /// accounting voucher.
        /// </summary>
        public void DeleteByOperKind(Guid GOperID, byte OperKind, ref List<ErrorEntity> LstError, String DatabaseName = "")
        {
            MontajModel Montaj = MontajDAL.SelectByOperKind(GOperID, OperKind, null, null, DatabaseName);
            if (Montaj == null)
                return;
            // Product lines are loaded because the stock check below needs their quantities.
            // Consumption lines are neither loaded nor checked.
            Montaj.lstMontajProduct = MontajProductDAL.SelectByGMontajID(Montaj.GMontajID, null, null, DatabaseName);
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // بررسی مشکل در موجودی کالاهای اضافه شده
                List<KalaEntityChMojodi> LstCheckKalaMojodi = new List<KalaEntityChMojodi>();
                foreach (MontajProductModel Item in Montaj.lstMontajProduct)
                {
                    KalaEntityChMojodi EntryItem = new KalaEntityChMojodi();
                    EntryItem.GKalaID = Item.GKalaID;
                    EntryItem.GInvID = Item.GInvID;
                    EntryItem.newValue = 0;
                    EntryItem.oldValue = Item.Quantity;
                    EntryItem.EntryKind = (byte)EntryKind.Varedi;  //برگشت میشود
                    EntryItem.SefareshNo = Item.SefareshNo;
                    EntryItem.RadyabiNo = Item.RadyabiNo;
                    EntryItem.KalaNo = Item.KalaNo;
                    EntryItem.KalaName = Item.KalaName;
                    EntryItem.InvName = Item.InvName;
                    LstCheckKalaMojodi.Add(EntryItem);
                }
                Kala KalaServices = new Kala();
                List<KalaEntityChMojodi> ChkMojoodi;
                ChkMojoodi = SanadKalaData.CheckKalaMojoodiNew(LstCheckKalaMojodi, Montaj.FinancialYear, Montaj.MontajDate, SqlCon, SqlTran, DatabaseName);
                if (ChkMojoodi.Count > 0)
                {
                    foreach (KalaEntityChMojodi Item in ChkMojoodi)
                    {
                        ErrorEntity Er = new ErrorEntity();
                        Er.ECode = Item.KalaNo;
                        Er.EName = Item.KalaName;
                        Er.EDesc = Item.InvName;
                        LstError.Add(Er);
                    }
                    DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return;
                }

                // Ledger rows are removed first, then consumption and product rows, then the
                // header, all in the one transaction.
                SanadKalaData.DeleteSanadKalaByGOperID(Montaj.GMontajID,
                    (byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);

                MontajConsumDAL.DeleteByGMontajID(Montaj.GMontajID, SqlCon, SqlTran, DatabaseName);
                MontajProductDAL.DeleteByGMontajID(Montaj.GMontajID, SqlCon, SqlTran, DatabaseName);
                MontajDAL.Delete(Montaj.GMontajID, SqlCon, SqlTran, DatabaseName);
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
        /// Creates or refreshes the automatic document for an external operation. Each LstKala
        /// entry becomes one product line, and each component of that item's formula in
        /// KalaFormulaDAL becomes a consumption line scaled by the produced amount. If a document
        /// already exists for GOperID and OperKind it is updated in place; otherwise a new one is
        /// numbered by MontajDAL.GetNextNo. Returns the document id, or a default Guid after
        /// filling LstError when the stock check fails. No serials and no voucher are written on
        /// this path.
        /// </summary>
        public Guid InsertMontajByKalaList(Guid GOperID, byte OperKind, String OperNo, List<KalaEntitywithInv> LstKala, ref List<ErrorEntity> LstError, Guid GuCode, int FinancialYear, String DatabaseName = "")
        {
            Guid retVal = new Guid();
            bool InsertFlag = true;
            MontajModel Montaj = new MontajModel();
            // The lookup result replaces the model just created. Null means no document exists yet
            // for this operation and kind.
            Montaj = MontajDAL.SelectByOperKind(GOperID, OperKind, null, null, DatabaseName);

            if (Montaj == null)
            {
                Montaj = new MontajModel();

                Montaj.CreatedBy = GuCode;
                // GetNextNo runs before any transaction exists, with null connection and
                // transaction.
                Montaj.MontajNo = MontajDAL.GetNextNo(FinancialYear, null, null, DatabaseName);
                Montaj.CreatedDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
            }
            else
            {
                // On the update path, CreatedBy, CreatedDate and MontajNo keep their stored
                // values; only the update audit fields change.
                InsertFlag = false;
                Montaj.LastUpdatedBy = GuCode;
                Montaj.LastUpdatedDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
            }
            Montaj.FinancialYear = FinancialYear;
            Montaj.GOperID = GOperID;
            Montaj.OperKind = OperKind;
            Montaj.MontajAtf = OperNo;
            // The document date is set to the current date converted by AHelper.ToShamsi for both
            // new and existing documents, so each refresh moves the date to the day of the call.
            Montaj.MontajDate = DORSANEX.CommonLibrary.AHelper.ToShamsi(DateTime.Now);
            Montaj.MontajDescription = "مونتاژ و برش اتوماتیک";
            // Status is reset to Waiting on every call. Only InsertSanad sets EnterSanad, and this
            // method does not call it.
            Montaj.StatusCode = (byte)KalaConvertStatus.Waiting;
            // Add is called on the model's lists directly, so MontajModel must supply non-null
            // lstMontajProduct and lstMontajConsum.
            foreach (KalaEntitywithInv KalaItem in LstKala)
            {
                MontajProductModel MontajKala = new MontajProductModel();

                // Costs and prices start at zero and tracking numbers as empty strings. Each
                // product line uses the warehouse of its LstKala entry.
                MontajKala.CostPrice = 0;
                MontajKala.UnitPrice = 0;
                MontajKala.GInvID = KalaItem.GInvID;
                MontajKala.GKalaID = KalaItem.GKalaID;
                MontajKala.Quantity = KalaItem.Amount;
                MontajKala.RadyabiNo = "";
                MontajKala.SefareshNo = "";

                Montaj.lstMontajProduct.Add(MontajKala);

                // Each formula row is one component of the produced item. Example: a component
                // with Amount 2 in the formula of an item produced 5 times gives a consumption
                // line of 2 × 5 = 10, drawn from the same warehouse as the product.
                List<KalaFormulaModel> InputKala = KalaFormulaDAL.SelectByGKalaMasterID(KalaItem.GKalaID, null, null, DatabaseName);
                foreach (KalaFormulaModel KalaInputItem in InputKala)
                {
                    MontajConsumModel MontajInputKala = new MontajConsumModel();

                    MontajInputKala.UnitPrice = 0;
                    MontajInputKala.GInvID = KalaItem.GInvID;
                    MontajInputKala.GKalaID = KalaInputItem.GKalaID;
                    MontajInputKala.Quantity = KalaInputItem.Amount * KalaItem.Amount;
                    MontajInputKala.RadyabiNo = "";
                    MontajInputKala.SefareshNo = "";

                    Montaj.lstMontajConsum.Add(MontajInputKala);
                }
            }

            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The header is written first so that MontajID exists before the old lines are
                // read by it below.
                if (InsertFlag)
                {
                    Montaj.GMontajID = MontajDAL.Insert(Montaj, SqlCon, SqlTran, DatabaseName);
                    retVal = Montaj.GMontajID;
                }
                else
                {
                    MontajDAL.Update(Montaj, SqlCon, SqlTran, DatabaseName);
                    retVal = Montaj.GMontajID;
                }

                Guid MontajID = retVal;
                List<MontajProductModel> ListOldMontajProducts =
                    MontajProductDAL.SelectByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);
                List<MontajConsumModel> ListOldMontajConsums =
                    MontajConsumDAL.SelectByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);

                // بررسی مشکل در موجودی کالاهای اضافه شده
                List<KalaEntityChMojodi> lstMojodiEntery = new List<KalaEntityChMojodi>();

                // Unlike Update, this check merges old and new lines that share GKalaID, GInvID,
                // SefareshNo and RadyabiNo into one entry.
                foreach (MontajProductModel Item in Montaj.lstMontajProduct)
                {
                    KalaEntityChMojodi ev = new KalaEntityChMojodi();
                    ev.GKalaID = Item.GKalaID;
                    ev.GInvID = Item.GInvID;
                    ev.SefareshNo = Item.SefareshNo;
                    ev.RadyabiNo = Item.RadyabiNo;
                    ev.KalaNo = Item.KalaNo;
                    ev.KalaName = Item.KalaName;
                    ev.InvName = Item.InvName;
                    ev.oldValue = 0;
                    ev.newValue = Item.Quantity;
                    ev.EntryKind = (byte)EntryKind.Varedi; //ورودی
                    lstMojodiEntery.Add(ev);
                }

                // Example: a stored product line had 3 units and the new one has 5 with the same
                // keys. The new entry is kept and gets oldValue 3, so the check receives one entry
                // going from 3 to 5 instead of two entries. An old line with no match is added
                // with newValue 0. EntryKind is not tested here because only product entries are
                // in the list at this point.
                foreach (MontajProductModel Item in ListOldMontajProducts)
                {

                    bool Exists = false;
                    foreach (KalaEntityChMojodi k in lstMojodiEntery)
                    {
                        if (k.GKalaID == Item.GKalaID &&
                            k.GInvID == Item.GInvID &&
                            k.SefareshNo == Item.SefareshNo && k.RadyabiNo == Item.RadyabiNo)
                        {
                            k.oldValue = Item.Quantity;
                            Exists = true;
                            // break stops at the first match, so each old line updates at most one
                            // entry.
                            break;
                        }
                    }
                    if (!Exists)
                    {
                        KalaEntityChMojodi ev = new KalaEntityChMojodi();
                        ev.GKalaID = Item.GKalaID;
                        ev.GInvID = Item.GInvID;
                        ev.newValue = 0;
                        ev.oldValue = Item.Quantity;
                        ev.EntryKind = (byte)EntryKind.Varedi;  // خروجی  
                        ev.SefareshNo = Item.SefareshNo;
                        ev.RadyabiNo = Item.RadyabiNo;
                        ev.KalaNo = Item.KalaNo;
                        ev.KalaName = Item.KalaName;
                        ev.InvName = Item.InvName;
                        lstMojodiEntery.Add(ev);
                    }
                }


                foreach (MontajConsumModel Item in Montaj.lstMontajConsum)
                {
                    KalaEntityChMojodi ev = new KalaEntityChMojodi();
                    ev.GKalaID = Item.GKalaID;
                    ev.GInvID = Item.GInvID;
                    ev.SefareshNo = Item.SefareshNo;
                    ev.RadyabiNo = Item.RadyabiNo;
                    ev.KalaNo = Item.KalaNo;
                    ev.KalaName = Item.KalaName;
                    ev.InvName = Item.InvName;
                    ev.oldValue = 0;
                    ev.newValue = Item.Quantity;
                    ev.EntryKind = (byte)EntryKind.Deli; //خروجی
                    lstMojodiEntery.Add(ev);
                }

                // Old consumption lines are merged the same way, but product entries are skipped
                // by EntryKind. An item that is both produced and consumed in one warehouse is
                // therefore matched only against its consumption entry.
                foreach (MontajConsumModel Item in ListOldMontajConsums)
                {

                    bool Exists = false;
                    foreach (KalaEntityChMojodi k in lstMojodiEntery)
                    {
                        if (k.EntryKind == (byte)EntryKind.Varedi) continue;

                        if (k.GKalaID == Item.GKalaID &&
                            k.GInvID == Item.GInvID &&
                            k.SefareshNo == Item.SefareshNo && k.RadyabiNo == Item.RadyabiNo)
                        {
                            k.oldValue = Item.Quantity;
                            Exists = true;
                            break;
                        }
                    }
                    if (!Exists)
                    {
                        KalaEntityChMojodi ev = new KalaEntityChMojodi();
                        ev.GKalaID = Item.GKalaID;
                        ev.GInvID = Item.GInvID;
                        ev.newValue = 0;
                        ev.oldValue = Item.Quantity;
                        ev.EntryKind = (byte)EntryKind.Deli;  // ورودی  
                        ev.SefareshNo = Item.SefareshNo;
                        ev.RadyabiNo = Item.RadyabiNo;
                        ev.KalaNo = Item.KalaNo;
                        ev.KalaName = Item.KalaName;
                        ev.InvName = Item.InvName;
                        lstMojodiEntery.Add(ev);
                    }
                }

                Kala KalaServices = new Kala();
                List<KalaEntityChMojodi> ChkMojoodi;
                ChkMojoodi = SanadKalaData.CheckKalaMojoodiNew(lstMojodiEntery, Montaj.FinancialYear, Montaj.MontajDate, SqlCon, SqlTran, DatabaseName);
                if (ChkMojoodi.Count > 0)
                {
                    foreach (KalaEntityChMojodi Item in ChkMojoodi)
                    {
                        ErrorEntity Er = new ErrorEntity();
                        Er.ECode = Item.KalaNo;
                        Er.EName = Item.KalaName;
                        Er.EDesc = Item.InvName;
                        LstError.Add(Er);
                    }
                    DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return new Guid();
                }

                // Only after the check passes are the stored rows replaced by the new lists,
                // without any serial handling.
                MontajProductDAL.DeleteByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);
                foreach (MontajProductModel DetailItem in Montaj.lstMontajProduct)
                {
                    DetailItem.GMontajID = MontajID;
                    MontajProductDAL.Insert(DetailItem, SqlCon, SqlTran, DatabaseName);
                }

                MontajConsumDAL.DeleteByGMontajID(MontajID, SqlCon, SqlTran, DatabaseName);
                foreach (MontajConsumModel DetailItem in Montaj.lstMontajConsum)
                {
                    DetailItem.GMontajID = MontajID;
                    MontajConsumDAL.Insert(DetailItem, SqlCon, SqlTran, DatabaseName);
                }
                // The ledger delete here is followed by InsertSanadKala, which deletes the same
                // rows again before inserting and then updates order points. No InsertSanad call
                // follows, so any existing voucher is left as it is.
                SanadKalaData.DeleteSanadKalaByGOperID(Montaj.GMontajID,
                        (byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);
                InsertSanadKala(Montaj, SqlCon, SqlTran, DatabaseName);
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // Rolls back the header insert or update as well as any detail changes, then
                // rethrows.
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }

            return retVal;
        }

        // Insert Or Update تغییر 93/05/30
        private void InsertSanad(MontajModel Montaj, SqlConnection SqlCon, SqlTransaction SqlTran, String DatabaseName)
        {
            //Insert Or Update To SanadTable
            JalnovoAccModel.SanadModel NewSanad = JalnovoAccData.SanadData.Select(Montaj.GSanadID, SqlCon, SqlTran, DatabaseName);
            // If no voucher is found under Montaj.GSanadID, a new model is used. Either way the
            // header fields below are overwritten from the document.
            if (NewSanad == null)
                NewSanad = new JalnovoAccModel.SanadModel();

            NewSanad.SanadNo = "";    //شماره دستی هروقت این فیلد پر شد باید سیستم شماره سند دستی را در نظر بگیرد
            NewSanad.SanadDate = Montaj.MontajDate;
            // The description joins MontajNo, MontajDate and MontajDescription, and each voucher
            // row below repeats the same text.
            NewSanad.SanadDesc = "برش شماره " + Montaj.MontajNo + " مورخ " + Montaj.MontajDate + " توضیحات: " + Montaj.MontajDescription;
            NewSanad.OperKind = Montaj.OperKind;
            NewSanad.GOperID = Montaj.GMontajID;
            NewSanad.Status = "0";
            NewSanad.FinancialYear = Montaj.FinancialYear;
            // When GSanadID is Guid.Empty, no voucher is linked yet, so the creation audit fields
            // come from the document and the update fields are blanked. Otherwise only the update
            // fields are copied.
            if (Montaj.GSanadID == Guid.Empty)
            {
                NewSanad.CreatedBy = Montaj.CreatedBy;
                NewSanad.CreatedDate = Montaj.CreatedDate;
                NewSanad.LastUpdatedBy = new Guid();
                NewSanad.LastUpdatedDate = "";
            }
            else
            {
                NewSanad.LastUpdatedBy = Montaj.LastUpdatedBy;
                NewSanad.LastUpdatedDate = Montaj.LastUpdatedDate;
            }
            NewSanad.OkBy = new Guid();
            NewSanad.OkDate = "";


            /////Insert Or Update To SanadradTable
            NewSanad.lstSanadrad = new List<JalnovoAccModel.SanadradModel>();
            // Consumption lines become credit rows and product lines become debit rows. Each row
            // is posted to the account and detail ids of the line's warehouse from InvDAL.Select,
            // and lines with TotalPrice 0 are skipped. Example: consumption totals of 300 and 200
            // and one product total of 500 give credits of 300 and 200 and a debit of 500.
            foreach (MontajConsumModel Item in Montaj.lstMontajConsum)
            {
                if (Item.TotalPrice == 0) continue;
                JalnovoAccModel.SanadradModel NewSanadrad = new JalnovoAccModel.SanadradModel();
                // The warehouse is read inside the transaction once per line, so two lines from
                // one warehouse read it twice.
                Inventory.Entity.InvModel Anbar = Inventory.Data.InvDAL.Select(Item.GInvID, SqlCon, SqlTran, DatabaseName);
                NewSanadrad.GSanadID = NewSanad.GSanadID;
                NewSanadrad.GAccID = Anbar.GAccID;
                NewSanadrad.GSubDetailID = Anbar.GTafzilID;
                NewSanadrad.GSubDetailID5 = Anbar.GTafzilID5;
                NewSanadrad.GSubDetailID6 = Anbar.GTafzilID6;
                NewSanadrad.Debit = 0;
                NewSanadrad.Credit = Item.TotalPrice;
                NewSanadrad.AccKind = (byte)AccKind.Amani;
                NewSanadrad.Description = "برش شماره " + Montaj.MontajNo + " مورخ " + Montaj.MontajDate + " توضیحات: " + Montaj.MontajDescription;
                NewSanadrad.GCurrencyTypeID = new Guid();
                NewSanadrad.CurrencyPrice = 0;
                NewSanadrad.CurrencyRate = 0;
                NewSanad.lstSanadrad.Add(NewSanadrad);
            }

            foreach (MontajProductModel Item in Montaj.lstMontajProduct)
            {
                if (Item.TotalPrice == 0) continue;
                JalnovoAccModel.SanadradModel NewSanadrad = new JalnovoAccModel.SanadradModel();
                Inventory.Entity.InvModel Anbar = Inventory.Data.InvDAL.Select(Item.GInvID, SqlCon, SqlTran, DatabaseName);
                NewSanadrad.GSanadID = NewSanad.GSanadID;
                NewSanadrad.GAccID = Anbar.GAccID;
                NewSanadrad.GSubDetailID = Anbar.GTafzilID;
                NewSanadrad.GSubDetailID5 = Anbar.GTafzilID5;
                NewSanadrad.GSubDetailID6 = Anbar.GTafzilID6;
                NewSanadrad.Debit = Item.TotalPrice;
                NewSanadrad.Credit = 0;
                NewSanadrad.AccKind = (byte)AccKind.Amani;
                NewSanadrad.Description = "برش شماره " + Montaj.MontajNo + " مورخ " + Montaj.MontajDate + " توضیحات: " + Montaj.MontajDescription;
                NewSanadrad.GCurrencyTypeID = new Guid();
                NewSanadrad.CurrencyPrice = 0;
                NewSanadrad.CurrencyRate = 0;
                NewSanad.lstSanadrad.Add(NewSanadrad);
            }

            // Old voucher rows are removed by NewSanad.GSanadID before the branch below, so a
            // rebuild does not add to rows from an earlier one.
            JalnovoAccData.SanadradData.DeleteBySanadID(NewSanad.GSanadID, SqlCon, SqlTran, DatabaseName);
            // With at least one non-zero row, the voucher is checked (account system type only)
            // and inserted, and its id is written back to Montaj.GSanadID. The document status
            // then becomes EnterSanad through MontajDAL.UpdateStatus.
            if (NewSanad.lstSanadrad.Count > 0)
            {
                if (AHelper.SystemType == Aplus.Account)
                    JalnovoAccData.SanadData.CheckCredSanad(NewSanad, (byte)AccState.All, SqlCon, SqlTran, DatabaseName);
                Montaj.GSanadID = JalnovoAccData.SanadData.Insert(NewSanad, SqlCon, SqlTran, DatabaseName);
                Montaj.StatusCode = (byte)KalaConvertStatus.EnterSanad;
                Montaj.StatusName = "ثبت سندحسابداری";
                MontajDAL.UpdateStatus(Montaj, SqlCon, SqlTran, DatabaseName);
                // ConvertTajmieSanadByGuid runs on the id just returned. The thread then sleeps
                // one second while the transaction stays open.
                JalnovoAccData.SanadData.ConvertTajmieSanadByGuid(Montaj.GSanadID, SqlCon, SqlTran, DatabaseName);
                System.Threading.Thread.Sleep(1000);
            }
            else
            {
                // When every line total is zero, the linked voucher is deleted instead, after the
                // same account-type check that Delete uses.
                if (AHelper.SystemType == Aplus.Account)
                    JalnovoAccData.SanadData.CheckCredSanad(Montaj.GSanadID, Montaj.MontajDate, (byte)AccState.Short, SqlCon, SqlTran, DatabaseName);
                JalnovoAccData.SanadData.Delete(NewSanad.GSanadID, Montaj.LastUpdatedBy, SqlCon, SqlTran, DatabaseName);   //اگر سندی تولید نشد سند قبلی حذف میشود
            }
        }

        /// <summary>
        /// Turns the document into stock ledger rows. Product lines are inward (Varede = Quantity,
        /// Sadere 0, OtherCost = CostPrice) and consumption lines are outward (Sadere = Quantity,
        /// Varede 0, OtherCost 0). All rows use Operation.KalaConvert with GOperID = GMontajID and
        /// the document's number, date and year. Example: 5 units produced and 10 consumed give one
        /// row with Varede 5 and one with Sadere 10.
        /// </summary>
        private void InsertSanadKala(MontajModel KalaAssembl, SqlConnection SqlCon, SqlTransaction SqlTran, String DatabaseName = "")
        {
            List<SanadKalaEntity> Lst = new List<SanadKalaEntity>();
            SanadKalaEntity Item;
            foreach (var EKItem in KalaAssembl.lstMontajProduct)
            {
                Item = new SanadKalaEntity();
                Item.FinancialYear = KalaAssembl.FinancialYear;
                Item.GCompanyID = KalaAssembl.GCompanyID;
                Item.GInvID = EKItem.GInvID;
                Item.GKalaID = EKItem.GKalaID;
                Item.OperDate = KalaAssembl.MontajDate;
                Item.GOperID = KalaAssembl.GMontajID;
                Item.OperKind = (byte)Operation.KalaConvert;
                Item.OtherCost = EKItem.CostPrice;
                Item.Sadere = 0;
                Item.TotalPrice = EKItem.TotalPrice;
                Item.Varede = EKItem.Quantity;
                Item.SefareshNo = EKItem.SefareshNo;
                Item.RadyabiNo = EKItem.RadyabiNo;
                Item.OperNo = KalaAssembl.MontajNo;
                Lst.Add(Item);

            }

            foreach (var EKItem in KalaAssembl.lstMontajConsum)
            {
                Item = new SanadKalaEntity();
                Item.FinancialYear = KalaAssembl.FinancialYear;
                Item.GCompanyID = KalaAssembl.GCompanyID;
                Item.GInvID = EKItem.GInvID;
                Item.GKalaID = EKItem.GKalaID;
                Item.OperDate = KalaAssembl.MontajDate;
                Item.GOperID = KalaAssembl.GMontajID;
                Item.OperKind = (byte)Operation.KalaConvert;
                Item.OtherCost = 0;
                Item.Sadere = EKItem.Quantity;
                Item.TotalPrice = EKItem.TotalPrice;
                Item.Varede = 0;
                Item.SefareshNo = EKItem.SefareshNo;
                Item.RadyabiNo = EKItem.RadyabiNo;
                Item.OperNo = KalaAssembl.MontajNo;
                Lst.Add(Item);
            }
            // Rows already stored for the document under KalaConvert are deleted before the new
            // list is inserted, and the same list is then passed to
            // KalaOrderPointDAL.UpdateFromSanadKala.
            SanadKalaData.DeleteSanadKalaByGOperID(KalaAssembl.GMontajID,
                        (byte)Operation.KalaConvert, SqlCon, SqlTran, DatabaseName);
            SanadKalaData.InsertSanadKala_Guid(Lst, SqlCon, SqlTran, DatabaseName);
            KalaOrderPointDAL.UpdateFromSanadKala(Lst, SqlCon, SqlTran, DatabaseName);
        }


        #endregion

        #endregion
    }
}
