/*
 * Records assembly operations that take consumed items out of stock and put produced items into
 * stock, all inside one SQL transaction per call. Insert, Update, Delete, DeleteByOperKind and
 * InsertKalaAssemblyByKalaList follow the same order: build newValue/oldValue entries, ask
 * SanadKalaData.CheckKalaMojoodiNew for offending rows, and stop with errors in LstError if any
 * come back. Otherwise they rewrite the header, product and consumed rows, and the serial rows.
 * The private InsertSanadKala then rebuilds the stock-document rows. Insert and Update also call
 * InsertSanad to rebuild the linked accounting Sanad, unless IsMontaj is set. Operation kind 140
 * tags every serial, stock-document and delete-by-operation call.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;
using System.Collections.Generic;
using Inventory.Data;
using Inventory.Entity;
using ArgessAccModel = JalnovoAccModel;
using DORSANEX.CommonLibrary;
using ArgessAccData = JalnovoAccData;
using DPA = DORSANEX;
using DpaConnectionManager = Inventory.Data.DorsanexConnectionManager;
using Solrevex = Inventory.Entity.Aplus;

namespace Inventory.Business
{
    /// <summary>
    /// Holds no fields, so every call works only on its arguments and on the connection it opens
    /// for itself.
    /// </summary>
    [DataObject]
    public class KalaAssemblyBLL
    {

        #region Constructor

        public KalaAssemblyBLL()
        {
        }

        #endregion // Constructor

        #region Methods

        #region Insert

        /// <summary>
        /// Inserts a new database record.
        /// </summary>
        /// <param name="KalaAssembly">Instance of the object to be inserted.</param>
        /// <returns>The id of the inserted record, or an empty id when stock would become negative.</returns>
        public Guid Insert(Inventory.Entity.KalaAssemblyModel KalaAssembly, ref List<DPA.CommonLibrary.ErrorEntity> LstError, string DatabaseName = "")
        {
            // Stays the empty Guid until the header insert returns a real id.
            Guid GKalaAssemblyID = new Guid();

            // The connection and the transaction are opened here, and every DAL call below takes
            // both, so all writes commit or roll back together.
            SqlConnection SqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The header is written first because the product, consumed, serial and stock rows
                // all need its new id.
                KalaAssembly.GKalaAssemblyID = KalaAssemblyDAL.Insert(KalaAssembly, SqlCon, SqlTran, DatabaseName);
                GKalaAssemblyID = KalaAssembly.GKalaAssemblyID;
                // Only consumed rows are checked on insert, because they are the only ones that
                // take quantity away. Each entry has oldValue 0 and newValue equal to the full
                // quantity. For example, consuming 4 units gives one Deli entry going from 0 to 4.
                List<KalaEntityChMojodi> lstMojodi = new List<KalaEntityChMojodi>();
                foreach (KalaAssemblyConsumModel row in KalaAssembly.lstKalaAssemblyConsum)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = row.Quantity;
                    EMojodi.oldValue = 0;
                    EMojodi.EntryKind = (byte)EntryKind.Deli;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                Kala KalaBLL = new Kala();
                // This is checked against the assembly's financial year and date. Any rows that
                // come back are reported instead of saved.
                List<KalaEntityChMojodi> lstKalaNegative = SanadKalaData.CheckKalaMojoodiNew(lstMojodi, KalaAssembly.FinancialYear, KalaAssembly.KalaAssemblyDate, SqlCon, SqlTran, DatabaseName);
                // Each offending row becomes one ErrorEntity holding its item code, item name and
                // inventory name. The caller tells failure apart by a non-empty LstError together
                // with an empty returned id.
                if (lstKalaNegative.Count > 0)
                {
                    foreach (KalaEntityChMojodi row in lstKalaNegative)
                    {
                        ErrorEntity er = new ErrorEntity();
                        er.ECode = row.KalaNo;
                        er.EName = row.KalaName;
                        er.EDesc = row.InvName;
                        LstError.Add(er);

                    }
                    // Returns the empty Guid without calling Commit, so the header insert above is
                    // never committed.
                    Guid gu = new Guid();
                    DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return gu;
                }

                // Children are cleared by assembly id before they are re-inserted, so running this
                // block twice cannot duplicate rows.
                KalaAssemblyProductDAL.DeleteByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                foreach (KalaAssemblyProductModel row in KalaAssembly.lstKalaAssemblyProduct)
                {
                    row.GKalaAssemblyID = GKalaAssemblyID;
                    KalaAssemblyProductDAL.Insert(row, SqlCon, SqlTran, DatabaseName);
                    // Product serials go into two stores, KalaSerialDAL and SerialDAL. Consumed
                    // rows below only go into SerialDAL.
                    KalaSerialDAL.Insert(row.LstSerials, (byte)140, GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(row.LstSerials, (byte)140, GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                }
                KalaAssemblyConsumDAL.DeleteByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                foreach (KalaAssemblyConsumModel row in KalaAssembly.lstKalaAssemblyConsum)
                {
                    row.GKalaAssemblyID = GKalaAssemblyID;
                    KalaAssemblyConsumDAL.Insert(row, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(row.LstSerials, (byte)140, GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                }
                // The stock-document rows come from the same product and consumed lists that were
                // just saved, so they must be built after the ids are assigned.
                InsertSanadKala(KalaAssembly, SqlCon, SqlTran, DatabaseName);
                // When IsMontaj is set, no accounting Sanad is produced for this assembly.
                if (!KalaAssembly.IsMontaj)
                    InsertSanad(KalaAssembly, SqlCon, SqlTran, DatabaseName);

                // Setting SqlTran to null after commit tells CloseConnection that there is no open
                // transaction left to handle.
                SqlTran.Commit();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // Any failure rolls back every write made in this call, then rethrows the original
                // exception to the caller.
                SqlTran.Rollback();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            // On success this is the id of the new header.
            return GKalaAssemblyID;
        }

        #endregion // Insert

        #region Select

        /// <summary>
        /// Selects a single database record and returns it in a new instance of the requested object.
        /// </summary>
        /// <param name="kalaassemblyModel">Object that holds the primary key of the selected row.</param>
        /// <returns>The selected record with its consumed and produced items.</returns>
        public KalaAssemblyModel Select(Inventory.Entity.KalaAssemblyModel kalaassemblyModel, string DatabaseName = "")
        {
            // With a null argument the caller gets this empty model, not null.
            KalaAssemblyModel KalaAssembly = new KalaAssemblyModel();
            if (kalaassemblyModel != null)
            {
                // These three reads pass null for the connection and the transaction, so they run
                // outside any transaction and can see a state that is changing between reads.
                KalaAssembly = KalaAssemblyDAL.Select(kalaassemblyModel.GKalaAssemblyID, null, null, DatabaseName);
                KalaAssembly.lstKalaAssemblyConsum = KalaAssemblyConsumDAL.SelectByGKalaAssemblyID(kalaassemblyModel.GKalaAssemblyID, null, null, DatabaseName);
                KalaAssembly.lstKalaAssemblyProduct = KalaAssemblyProductDAL.SelectByGKalaAssemblyID(kalaassemblyModel.GKalaAssemblyID, null, null, DatabaseName);
            }
            return KalaAssembly;
        }

        #endregion // Select

        #region SelectAll

        /// <summary>
        /// Selects all records.
        /// </summary>
        /// <returns>The records of the given financial year.</returns>
        public List<KalaAssemblyModel> SelectAll(int FinancialYear, string DatabaseName = "")
        {
            // Returns only header rows. The product and consumed lists are not filled here, unlike
            // Select.
            return KalaAssemblyDAL.SelectAll(FinancialYear, null, null, DatabaseName);
        }


        #endregion // SelectAll

        #region Update

        /// <summary>
        /// Updates an existing database record.
        /// </summary>
        /// <param name="KalaAssembly">Instance of the object to be updated.</param>
        public void Update(Inventory.Entity.KalaAssemblyModel KalaAssembly, ref List<DPA.CommonLibrary.ErrorEntity> LstError, string DatabaseName = "")
        {
            // Runs in the same transaction pattern as Insert. The header is updated before the
            // check, and nothing is committed if the check fails.
            SqlConnection SqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                KalaAssemblyDAL.Update(KalaAssembly, SqlCon, SqlTran, DatabaseName);
                Guid GKalaAssemblyID = KalaAssembly.GKalaAssemblyID;
                // The stored children are read before anything is deleted, so the check can
                // compare the old quantities with the new ones.
                List<KalaAssemblyProductModel> LstKalaAssemblyProduct = KalaAssemblyProductDAL.SelectByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                List<KalaAssemblyConsumModel> LstKalaAssemblyConsum = KalaAssemblyConsumDAL.SelectByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                List<KalaEntityChMojodi> lstMojodi = new List<KalaEntityChMojodi>();
                // New and stored rows become separate entries rather than merged ones. New rows go
                // from 0 to their quantity, and stored rows go from their quantity to 0. For
                // example, changing a product from 3 to 5 gives two entries: 0→5 and 3→0.
                foreach (KalaAssemblyProductModel row in KalaAssembly.lstKalaAssemblyProduct)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = row.Quantity;
                    EMojodi.oldValue = 0;
                    EMojodi.EntryKind = (byte)EntryKind.Varedi;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                // Removing a stored product lowers stock, so these entries are what can make the
                // check fail for produced items.
                foreach (KalaAssemblyProductModel row in LstKalaAssemblyProduct)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = 0;
                    EMojodi.oldValue = row.Quantity;
                    EMojodi.EntryKind = (byte)EntryKind.Varedi;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                // Consumed rows are recorded as Deli entries, in the same two-sided way as the
                // products above.
                foreach (KalaAssemblyConsumModel row in KalaAssembly.lstKalaAssemblyConsum)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = row.Quantity;
                    EMojodi.oldValue = 0;
                    EMojodi.EntryKind = (byte)EntryKind.Deli;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                foreach (KalaAssemblyConsumModel row in LstKalaAssemblyConsum)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = 0;
                    EMojodi.oldValue = row.Quantity;
                    EMojodi.EntryKind = (byte)EntryKind.Deli;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                // The full list goes to the check: new and stored rows, both products and consumed
                // items.
                List<KalaEntityChMojodi> lstKalaNegative = SanadKalaData.CheckKalaMojoodiNew(lstMojodi, KalaAssembly.FinancialYear, KalaAssembly.KalaAssemblyDate, SqlCon, SqlTran, DatabaseName);
                // Reports offending rows the same way as Insert, then returns without committing
                // the header update.
                if (lstKalaNegative.Count > 0)
                {
                    foreach (KalaEntityChMojodi row in lstKalaNegative)
                    {
                        ErrorEntity er = new ErrorEntity();
                        er.ECode = row.KalaNo;
                        er.EName = row.KalaName;
                        er.EDesc = row.InvName;
                        LstError.Add(er);
                    }
                    DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return;
                }
                // Both serial stores are cleared for operation kind 140 before the products are
                // re-inserted, so each serial list always matches the new rows.
                KalaAssemblyProductDAL.DeleteByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                SerialDAL.DeleteByOperation(GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                foreach (KalaAssemblyProductModel row in KalaAssembly.lstKalaAssemblyProduct)
                {
                    row.GKalaAssemblyID = GKalaAssemblyID;
                    KalaAssemblyProductDAL.Insert(row, SqlCon, SqlTran, DatabaseName);
                    KalaSerialDAL.Insert(row.LstSerials, (byte)140, GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(row.LstSerials, (byte)140, GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                    
                }
                 // Consumed rows are replaced as a whole set. Their serials are re-added only to
                 // SerialDAL, which was already cleared above.
                 KalaAssemblyConsumDAL.DeleteByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                foreach (KalaAssemblyConsumModel row in KalaAssembly.lstKalaAssemblyConsum)
                {
                    row.GKalaAssemblyID = GKalaAssemblyID;
                    KalaAssemblyConsumDAL.Insert(row, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(row.LstSerials, (byte)140, GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                    
                }
                // The old stock-document rows for this assembly are removed before InsertSanadKala
                // writes the new ones.
                SanadKalaData.DeleteSanadKalaByGOperID(KalaAssembly.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                InsertSanadKala(KalaAssembly, SqlCon, SqlTran, DatabaseName);
                // When IsMontaj is set, the Sanad whose id the model holds is deleted here rather
                // than rebuilt, so the accounting side drops away.
                if (!KalaAssembly.IsMontaj)
                    InsertSanad(KalaAssembly, SqlCon, SqlTran, DatabaseName);
                else
                {
                    ArgessAccData.SanadData.Delete(KalaAssembly.GSanadID, KalaAssembly.LastUpdatedBy, SqlCon, SqlTran, DatabaseName);
                }


                // This is the single commit for every change made above.
                SqlTran.Commit();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // Rolls back the whole update and rethrows, as Insert does.
                SqlTran.Rollback();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        #endregion // Update

        #region Delete

        /// <summary>
        /// Deletes an existing database record.
        /// </summary>
        /// <param name="KalaAssembly">The record to be deleted.</param>
        public void Delete(Inventory.Entity.KalaAssemblyModel KalaAssembly, ref List<DPA.CommonLibrary.ErrorEntity> LstError, string DatabaseName = "")
        {
            // Works from the lists the caller passes in. The stored rows are not reloaded here.
            SqlConnection SqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // Only products are checked, because deleting the assembly takes the produced
                // quantity back out of stock. Each entry goes from the product's quantity down to
                // 0.
                List<KalaEntityChMojodi> lstMojodi = new List<KalaEntityChMojodi>();
                foreach (KalaAssemblyProductModel row in KalaAssembly.lstKalaAssemblyProduct)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = 0;
                    EMojodi.oldValue = row.Quantity;
                    EMojodi.EntryKind = (byte)EntryKind.Varedi;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                Kala KalaBLL = new Kala();
                // Offending rows stop the delete before anything is removed.
                List<KalaEntityChMojodi> lstKalaNegative = SanadKalaData.CheckKalaMojoodiNew(lstMojodi, KalaAssembly.FinancialYear, KalaAssembly.KalaAssemblyDate, SqlCon, SqlTran, DatabaseName);
                if (lstKalaNegative.Count > 0)
                {
                    foreach (KalaEntityChMojodi row in lstKalaNegative)
                    {
                        ErrorEntity er = new ErrorEntity();
                        er.ECode = row.KalaNo;
                        er.EName = row.KalaName;
                        er.EDesc = row.InvName;
                        LstError.Add(er);

                    }
                    DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return;
                }
                // For one system type only, SanadData.CheckCredSanad is called on the linked Sanad
                // before it is deleted. Anything it throws rolls the whole delete back.
                if (AHelper.SystemType == Solrevex.ArgessAccounting)
                    ArgessAccData.SanadData.CheckCredSanad(KalaAssembly.GSanadID, KalaAssembly.KalaAssemblyDate, (byte)AccState.Short, SqlCon, SqlTran, DatabaseName);
                // Rows that depend on the assembly are removed before the header: serials,
                // stock-document rows, Sanad lines and the Sanad, then the children.
                SerialDAL.DeleteByOperation(KalaAssembly.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(KalaAssembly.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);

                SanadKalaData.DeleteSanadKalaByGOperID(KalaAssembly.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                // The Sanad lines are deleted before their Sanad.
                ArgessAccData.SanadradData.DeleteBySanadID(KalaAssembly.GSanadID, SqlCon, SqlTran, DatabaseName);
                ArgessAccData.SanadData.Delete(KalaAssembly.GSanadID, KalaAssembly.LastUpdatedBy, SqlCon, SqlTran, DatabaseName);

                // Consumed and product rows are removed before the header row they point to.
                KalaAssemblyConsumDAL.DeleteByGKalaAssemblyID(KalaAssembly.GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                KalaAssemblyProductDAL.DeleteByGKalaAssemblyID(KalaAssembly.GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                // The header goes last, after everything that depends on it.
                KalaAssemblyDAL.Delete(KalaAssembly.GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                SqlTran.Commit();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // Rolls back and rethrows, as Insert does.
                SqlTran.Rollback();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }

        }
        /// <summary>
        /// Deletes the assembly found by an outside operation id and kind. Unlike Delete, it does
        /// not touch serials or the accounting Sanad.
        /// </summary>
        public void DeleteByOperKind(Guid GOperID, byte OperKind, ref List<DPA.CommonLibrary.ErrorEntity> LstError, string DatabaseName = "")
        {
            // This lookup runs outside the transaction that is opened below.
            KalaAssemblyModel KalaAssemblyobj = KalaAssemblyDAL.SelectByOperKind(GOperID, OperKind, null, null, DatabaseName);
            // When no assembly is linked, the method returns quietly and adds no error.
            if (KalaAssemblyobj == null)
                return;
            // The stored product rows are loaded here because the check below needs their
            // quantities.
            KalaAssemblyobj.lstKalaAssemblyProduct = KalaAssemblyProductDAL.SelectByGKalaAssemblyID(KalaAssemblyobj.GKalaAssemblyID, null, null, DatabaseName);
            SqlConnection SqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                #region Check Negative Mojodi
                // Each stored product goes from its quantity down to 0 as a Varedi entry, the same
                // as in Delete.
                List<KalaEntityChMojodi> lstMojodi = new List<KalaEntityChMojodi>();
                foreach (KalaAssemblyProductModel row in KalaAssemblyobj.lstKalaAssemblyProduct)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = 0;
                    EMojodi.oldValue = row.Quantity;
                    EMojodi.EntryKind = (byte)EntryKind.Varedi;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                Kala KalaBLL = new Kala();
                // The financial year and date come from the stored header, not from the caller.
                List<KalaEntityChMojodi> lstKalaNegative = SanadKalaData.CheckKalaMojoodiNew(lstMojodi, KalaAssemblyobj.FinancialYear, KalaAssemblyobj.KalaAssemblyDate, SqlCon, SqlTran, DatabaseName);
                if (lstKalaNegative.Count > 0)
                {
                    foreach (KalaEntityChMojodi row in lstKalaNegative)
                    {
                        ErrorEntity er = new ErrorEntity();
                        er.ECode = row.KalaNo;
                        er.EName = row.KalaName;
                        er.EDesc = row.InvName;
                        LstError.Add(er);

                    }
                    DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return;
                }
                #endregion

                // Stock-document rows, then children, then the header are removed, in that order.
                SanadKalaData.DeleteSanadKalaByGOperID(KalaAssemblyobj.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                KalaAssemblyConsumDAL.DeleteByGKalaAssemblyID(KalaAssemblyobj.GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                KalaAssemblyProductDAL.DeleteByGKalaAssemblyID(KalaAssemblyobj.GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                KalaAssemblyDAL.Delete(KalaAssemblyobj.GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

                SqlTran.Commit();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);

            }

            catch
            {
                // Rolls back and rethrows, as Insert does.
                SqlTran.Rollback();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }


        }

        #endregion // Delete

        #region Public

        /// <summary>
        /// Builds or rebuilds an assembly from a list of produced items, using each item's formula
        /// rows to find its consumed items. The assembly is keyed by GOperID and OperKind. It
        /// returns the assembly id, or the empty Guid when the check fails.
        /// </summary>
        public Guid InsertKalaAssemblyByKalaList(Guid GOperID, byte OperKind, string OperNo, List<KalaEntitywithInv> LstKala, ref List<DPA.CommonLibrary.ErrorEntity> LstError, Guid GuCode, int FinancialYear, string DatabaseName = "")
        {
            #region Master
            Guid GKalaAssemblyID = new Guid();
            // Becomes false when an assembly already exists for GOperID and OperKind, which
            // switches the write below from Insert to Update.
            bool isInsert = true;
            KalaAssemblyModel KalaAssemblyobj = new KalaAssemblyModel();
            KalaAssemblyobj = KalaAssemblyDAL.SelectByOperKind(GOperID, OperKind, null, null, DatabaseName);
            if (KalaAssemblyobj == null)
            {
                KalaAssemblyobj = new KalaAssemblyModel();
                KalaAssemblyobj.CreatedBy = GuCode;
                // A new assembly gets the next number for the financial year. The number is read
                // outside the transaction, before the insert.
                KalaAssemblyobj.KalaAssemblyNo = KalaAssemblyDAL.GetNextNo(FinancialYear, null, null, DatabaseName);
                KalaAssemblyobj.CreatedDate = AHelper.ToShamsi(DateTime.Now);
            }
            else
            {
                // For an existing assembly only the last-updated fields are set. The creation
                // fields stay as they were loaded.
                isInsert = false;
                KalaAssemblyobj.LastUpdatedBy = GuCode;
                KalaAssemblyobj.LastUpdatedDate = AHelper.ToShamsi(DateTime.Now);
            }
            KalaAssemblyobj.FinancialYear = FinancialYear;
            KalaAssemblyobj.GOperID = GOperID;
            KalaAssemblyobj.OperKind = OperKind;
            KalaAssemblyobj.KalaAssemblyAtf = OperNo;
            // The assembly date is always the current time passed through AHelper.ToShamsi, even
            // on update.
            KalaAssemblyobj.KalaAssemblyDate = AHelper.ToShamsi(DateTime.Now);
            KalaAssemblyobj.KalaAssemblyDescription = "مونتاژ و برش اتوماتیک";
            // Every call sets the status to Waiting. Only InsertSanad moves it on, and this method
            // never calls InsertSanad.
            KalaAssemblyobj.StatusCode = (byte)KalaConvertStatus.Waiting;
            #endregion

            // Each produced item adds one product row with zero cost and zero unit price, and
            // empty SefareshNo and RadyabiNo.
            foreach (KalaEntitywithInv row in LstKala)
            {
                KalaAssemblyProductModel product = new KalaAssemblyProductModel();
                product.CostPrice = decimal.Zero;
                product.UnitPrice = decimal.Zero;
                product.GInvID = row.GInvID;
                product.GKalaID = row.GKalaID;

                product.Quantity = row.Amount;
                product.RadyabiNo = "";
                product.SefareshNo = "";
                KalaAssemblyobj.lstKalaAssemblyProduct.Add(product);


                // The formula rows for the produced item give its consumed items.
                List<KalaFormulaModel> lstKalaFormulaModel = KalaFormulaDAL.SelectByGKalaMasterID(row.GKalaID, null, null, DatabaseName);
                foreach (KalaFormulaModel formula in lstKalaFormulaModel)
                {
                    KalaAssemblyConsumModel ingredient = new KalaAssemblyConsumModel();
                    ingredient.UnitPrice = decimal.Zero;
                    // Each consumed row uses the produced item's GInvID, not an inventory of its
                    // own.
                    ingredient.GInvID = row.GInvID;
                    ingredient.GKalaID = formula.GKalaID;
                    // Scales the formula amount by the produced quantity. For example, a formula
                    // Amount of 2 for 5 produced units gives a consumed Quantity of 10.
                    ingredient.Quantity = formula.Amount * row.Amount;
                    ingredient.RadyabiNo = "";
                    ingredient.SefareshNo = "";
                    KalaAssemblyobj.lstKalaAssemblyConsum.Add(ingredient);
                }
            }

            // Everything from here on runs in one transaction. The reads and number lookup above
            // do not.
            SqlConnection SqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // Insert assigns a new id, while Update keeps the loaded id. Both feed
                // GKalaAssemblyID for the child writes.
                if (isInsert)
                {
                    KalaAssemblyobj.GKalaAssemblyID = KalaAssemblyDAL.Insert(KalaAssemblyobj, SqlCon, SqlTran, DatabaseName);
                    GKalaAssemblyID = KalaAssemblyobj.GKalaAssemblyID;
                }
                else
                {
                    KalaAssemblyDAL.Update(KalaAssemblyobj, SqlCon, SqlTran, DatabaseName);
                    GKalaAssemblyID = KalaAssemblyobj.GKalaAssemblyID;
                }


                #region Check Negative Mojodi
                // These stored rows are read inside the transaction, before the children are
                // deleted.
                List<KalaAssemblyProductModel> LstKalaAssemblyProduct = KalaAssemblyProductDAL.SelectByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                List<KalaAssemblyConsumModel> LstKalaAssemblyConsum = KalaAssemblyConsumDAL.SelectByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                List<KalaEntityChMojodi> lstMojodi = new List<KalaEntityChMojodi>();
                // Unlike Update, new and stored rows that share GKalaID, GInvID, SefareshNo and
                // RadyabiNo are merged into one entry. For example, a new quantity of 5 and a
                // stored quantity of 3 give a single entry going from 3 to 5.
                foreach (KalaAssemblyProductModel row in KalaAssemblyobj.lstKalaAssemblyProduct)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = row.Quantity;
                    EMojodi.oldValue = decimal.Zero;
                    EMojodi.EntryKind = (byte)EntryKind.Varedi;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                // Stored products with no matching new row become entries going from their
                // quantity to 0.
                foreach (KalaAssemblyProductModel row in LstKalaAssemblyProduct)
                {
                    bool IfKalaExist = false;
                    foreach (KalaEntityChMojodi row2 in lstMojodi)
                    {
                        // Stops at the first match. If two stored rows share a key, the second
                        // overwrites the oldValue set by the first instead of adding to it.
                        if (row2.GKalaID == row.GKalaID && row2.GInvID == row.GInvID && row2.SefareshNo == row.SefareshNo && row2.RadyabiNo == row.RadyabiNo)
                        {
                            row2.oldValue = row.Quantity;
                            IfKalaExist = true;
                            break;
                        }
                    }
                    if (!IfKalaExist)
                    {
                        KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                        EMojodi.GKalaID = row.GKalaID;
                        EMojodi.GInvID = row.GInvID;
                        EMojodi.newValue = decimal.Zero;
                        EMojodi.oldValue = row.Quantity;
                        EMojodi.EntryKind = (byte)EntryKind.Varedi;
                        EMojodi.SefareshNo = row.SefareshNo;
                        EMojodi.RadyabiNo = row.RadyabiNo;
                        EMojodi.KalaNo = row.KalaNo;
                        EMojodi.KalaName = row.KalaName;
                        EMojodi.InvName = row.InvName;
                        lstMojodi.Add(EMojodi);
                    }
                }
                


                // New consumed rows are added as Deli entries after all the Varedi entries.
                foreach (KalaAssemblyConsumModel row in KalaAssemblyobj.lstKalaAssemblyConsum)
                {
                    KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                    EMojodi.GKalaID = row.GKalaID;
                    EMojodi.GInvID = row.GInvID;
                    EMojodi.newValue = row.Quantity;
                    EMojodi.oldValue = decimal.Zero;
                    EMojodi.EntryKind = (byte)EntryKind.Deli;
                    EMojodi.SefareshNo = row.SefareshNo;
                    EMojodi.RadyabiNo = row.RadyabiNo;
                    EMojodi.KalaNo = row.KalaNo;
                    EMojodi.KalaName = row.KalaName;
                    EMojodi.InvName = row.InvName;
                    lstMojodi.Add(EMojodi);
                }
                foreach (KalaAssemblyConsumModel row in LstKalaAssemblyConsum)
                {
                    bool IfKalaExist = false;
                    foreach (KalaEntityChMojodi row2 in lstMojodi)
                    {
                        // Skipping Varedi entries keeps a consumed row from matching a product
                        // entry that happens to have the same item and inventory.
                        if (row2.EntryKind == (byte)EntryKind.Varedi)
                            continue;
                        if (row2.GKalaID == row.GKalaID && row2.GInvID == row.GInvID && row2.SefareshNo == row.SefareshNo && row2.RadyabiNo == row.RadyabiNo)
                        {
                            row2.oldValue = row.Quantity;
                            IfKalaExist = true;
                            break;
                        }
                    }
                    if (!IfKalaExist)
                    {
                        KalaEntityChMojodi EMojodi = new KalaEntityChMojodi();
                        EMojodi.GKalaID = row.GKalaID;
                        EMojodi.GInvID = row.GInvID;
                        EMojodi.newValue = decimal.Zero;
                        EMojodi.oldValue = row.Quantity;
                        EMojodi.EntryKind = (byte)EntryKind.Deli;
                        EMojodi.SefareshNo = row.SefareshNo;
                        EMojodi.RadyabiNo = row.RadyabiNo;
                        EMojodi.KalaNo = row.KalaNo;
                        EMojodi.KalaName = row.KalaName;
                        EMojodi.InvName = row.InvName;
                        lstMojodi.Add(EMojodi);
                    }
                }

                Kala KalaBLL = new Kala();
                // Uses the header's financial year and date as they were set above.
                List<KalaEntityChMojodi> lstKalaNegative = SanadKalaData.CheckKalaMojoodiNew(lstMojodi, KalaAssemblyobj.FinancialYear, KalaAssemblyobj.KalaAssemblyDate, SqlCon, SqlTran, DatabaseName);
                if (lstKalaNegative.Count > 0)
                {
                    foreach (KalaEntityChMojodi row in lstKalaNegative)
                    {
                        ErrorEntity er = new ErrorEntity();
                        er.ECode = row.KalaNo;
                        er.EName = row.KalaName;
                        er.EDesc = row.InvName;
                        LstError.Add(er);

                    }
                    // Returns the empty Guid without calling Commit, the same as Insert.
                    Guid gu = new Guid();
                    DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                    return gu;
                }
                #endregion
                // Both child sets are replaced as a whole. No serial rows are written on this
                // path.
                KalaAssemblyProductDAL.DeleteByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                foreach (KalaAssemblyProductModel row in KalaAssemblyobj.lstKalaAssemblyProduct)
                {
                    row.GKalaAssemblyID = GKalaAssemblyID;
                    KalaAssemblyProductDAL.Insert(row, SqlCon, SqlTran, DatabaseName);
                }
                KalaAssemblyConsumDAL.DeleteByGKalaAssemblyID(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
                foreach (KalaAssemblyConsumModel row in KalaAssemblyobj.lstKalaAssemblyConsum)
                {
                    row.GKalaAssemblyID = GKalaAssemblyID;
                    KalaAssemblyConsumDAL.Insert(row, SqlCon, SqlTran, DatabaseName);
                }
                // The old stock-document rows for kind 140 are cleared before InsertSanadKala
                // rebuilds them. No accounting Sanad is created here.
                SanadKalaData.DeleteSanadKalaByGOperID(KalaAssemblyobj.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
                InsertSanadKala(KalaAssemblyobj, SqlCon, SqlTran, DatabaseName);

                // This is the single commit for the header, the children and the stock-document
                // rows.
                SqlTran.Commit();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DpaConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            // This is the inserted or existing assembly id.
            return GKalaAssemblyID;
        }

        #endregion

        #region Private

        /// <summary>
        /// Rebuilds the accounting Sanad from the priced rows. Consumed rows become credit lines,
        /// and products become debit lines. It writes to the model's GSanadID and status, so it
        /// must run after the header and children are saved.
        /// </summary>
        private void InsertSanad(Inventory.Entity.KalaAssemblyModel KalaAssembly
                , SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {

            #region SanadMaster
            // Reuses the linked Sanad when SanadData.Select finds one. Otherwise it starts a new
            // model.
            ArgessAccModel.SanadModel Ssanad = ArgessAccData.SanadData.Select(KalaAssembly.GSanadID, SqlCon, SqlTran, DatabaseName);
            if (Ssanad == null)
                Ssanad = new ArgessAccModel.SanadModel();
            // SanadNo is cleared on every rebuild.
            Ssanad.SanadNo = "";
            Ssanad.SanadDate = KalaAssembly.KalaAssemblyDate;
            // The description is built from the assembly number, the date and the user's
            // description. Each line below repeats the same text.
            Ssanad.SanadDesc = "برش شماره " + KalaAssembly.KalaAssemblyNo + " مورخ " + KalaAssembly.KalaAssemblyDate + " توضیحات: " + KalaAssembly.KalaAssemblyDescription;
            Ssanad.OperKind = KalaAssembly.OperKind;
            Ssanad.GOperID = KalaAssembly.GKalaAssemblyID;
            Ssanad.Status = "0";
            Ssanad.FinancialYear = KalaAssembly.FinancialYear;

            // When GSanadID equals the empty Guid, the creation fields are copied and the update
            // fields are blanked. Otherwise only the update fields are copied.
            if (KalaAssembly.GSanadID == new Guid())
            {
                Ssanad.CreatedBy = KalaAssembly.CreatedBy;
                Ssanad.CreatedDate = KalaAssembly.CreatedDate;

                Ssanad.LastUpdatedBy = new Guid();
                Ssanad.LastUpdatedDate = "";
            }
            else
            {
                Ssanad.LastUpdatedBy = KalaAssembly.LastUpdatedBy;
                Ssanad.LastUpdatedDate = KalaAssembly.LastUpdatedDate;
            }
            Ssanad.OkBy = new Guid();
            Ssanad.OkDate = "";
            #endregion

            #region SanadRad
            // The line list always starts empty, so lines already stored are not merged in. They
            // are deleted below.
            Ssanad.lstSanadrad = new List<ArgessAccModel.SanadradModel>();
            foreach (KalaAssemblyConsumModel row in KalaAssembly.lstKalaAssemblyConsum)
            {
                // Consumed rows with a total price of 0 produce no line.
                if (row.TotalPrice == 0)
                {
                    continue;
                }
                ArgessAccModel.SanadradModel Ssanadrad = new ArgessAccModel.SanadradModel();
                // The line's account and its three detail ids come from the inventory record of
                // the row's GInvID. One InvDAL.Select runs for each priced row.
                InvModel Inv = InvDAL.Select(row.GInvID, SqlCon, SqlTran, DatabaseName);
                Ssanadrad.GSanadID = Ssanad.GSanadID;
                Ssanadrad.GAccID = Inv.GAccID;
                Ssanadrad.GSubDetailID = Inv.GTafzilID;
                Ssanadrad.GSubDetailID5 = Inv.GTafzilID5;
                Ssanadrad.GSubDetailID6 = Inv.GTafzilID6;
                Ssanadrad.Debit = 0;
                // The consumed value is booked as credit. For example, a consumed TotalPrice of
                // 120 gives a line with Debit 0 and Credit 120.
                Ssanadrad.Credit = row.TotalPrice;
                Ssanadrad.AccKind = (byte)AccKind.Amani;
                Ssanadrad.Description = "برش شماره " + KalaAssembly.KalaAssemblyNo + " مورخ " + KalaAssembly.KalaAssemblyDate + " توضیحات: " + KalaAssembly.KalaAssemblyDescription;
                Ssanadrad.GCurrencyTypeID = new Guid();
                Ssanadrad.CurrencyPrice = decimal.Zero;
                Ssanadrad.CurrencyRate = 0;
                Ssanad.lstSanadrad.Add(Ssanadrad);
            }
            // Product rows with a total price of 0 are also skipped.
            foreach (KalaAssemblyProductModel row in KalaAssembly.lstKalaAssemblyProduct)
            {
                if (row.TotalPrice == 0)
                {
                    continue;
                }
                ArgessAccModel.SanadradModel Ssanadrad = new ArgessAccModel.SanadradModel();
                InvModel Inv = InvDAL.Select(row.GInvID, SqlCon, SqlTran, DatabaseName);
                Ssanadrad.GSanadID = Ssanad.GSanadID;
                Ssanadrad.GAccID = Inv.GAccID;
                Ssanadrad.GSubDetailID = Inv.GTafzilID;
                Ssanadrad.GSubDetailID5 = Inv.GTafzilID5;
                Ssanadrad.GSubDetailID6 = Inv.GTafzilID6;
                // The product value is booked as debit, mirroring the consumed lines above.
                Ssanadrad.Debit = row.TotalPrice;
                Ssanadrad.Credit = 0;
                Ssanadrad.AccKind = (byte)AccKind.Amani;
                Ssanadrad.Description = "برش شماره " + KalaAssembly.KalaAssemblyNo + " مورخ " + KalaAssembly.KalaAssemblyDate + " توضیحات: " + KalaAssembly.KalaAssemblyDescription;
                Ssanadrad.GCurrencyTypeID = new Guid();
                Ssanadrad.CurrencyPrice = decimal.Zero;
                Ssanadrad.CurrencyRate = 0;
                Ssanad.lstSanadrad.Add(Ssanadrad);
            }
            #endregion

            // Old lines are removed by the Sanad id before the decision below, on both branches.
            ArgessAccData.SanadradData.DeleteBySanadID(Ssanad.GSanadID, SqlCon, SqlTran, DatabaseName);
            // The Sanad is written only when at least one priced line exists. Otherwise it is
            // deleted.
            if (Ssanad.lstSanadrad.Count > 0)
            {
                // For one system type only, SanadData.CheckCredSanad runs on the whole Sanad
                // before it is inserted.
                if (AHelper.SystemType == Solrevex.ArgessAccounting)
                    ArgessAccData.SanadData.CheckCredSanad(Ssanad, (byte)AccState.All, SqlCon, SqlTran, DatabaseName);
                // The id that SanadData.Insert returns is stored back on the model, so later calls
                // see this Sanad as linked.
                KalaAssembly.GSanadID = ArgessAccData.SanadData.Insert(Ssanad, SqlCon, SqlTran, DatabaseName);
                // The status moves to EnterSanad and is saved through UpdateStatus. This is the
                // only place in the code shown that sets that status.
                KalaAssembly.StatusCode = (byte)KalaConvertStatus.EnterSanad;
                KalaAssembly.StatusName = "ثبت سندحسابداری";
                KalaAssemblyDAL.UpdateStatus(KalaAssembly, SqlCon, SqlTran, DatabaseName);
                // SanadData.ConvertTajmieSanadByGuid runs after the insert, inside the same
                // transaction.
                ArgessAccData.SanadData.ConvertTajmieSanadByGuid(KalaAssembly.GSanadID, SqlCon, SqlTran, DatabaseName);
                // Blocks the calling thread for one second while the transaction is still open.
                Thread.Sleep(1000);
            }
            else
            {
                // With no priced lines, the same system-type check runs against the stored date
                // before the Sanad is deleted.
                if (AHelper.SystemType == Solrevex.ArgessAccounting)
                    ArgessAccData.SanadData.CheckCredSanad(KalaAssembly.GSanadID, KalaAssembly.KalaAssemblyDate, (byte)AccState.Short, SqlCon, SqlTran, DatabaseName);
                // The delete uses the loaded or new model's id and the assembly's LastUpdatedBy.
                ArgessAccData.SanadData.Delete(Ssanad.GSanadID, KalaAssembly.LastUpdatedBy, SqlCon, SqlTran, DatabaseName);
            }
        }

        /// <summary>
        /// Turns every product into an incoming row and every consumed item into an outgoing row,
        /// all under operation kind 140 and this assembly's id.
        /// </summary>
        private void InsertSanadKala(KalaAssemblyModel KalaAssembl, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName = "")
        {
            List<SanadKalaEntity> LstSanadKala = new List<SanadKalaEntity>();
            SanadKalaEntity SKala;
            // Product rows carry their quantity as Varede, Sadere as 0, and their CostPrice as
            // OtherCost.
            foreach (KalaAssemblyProductModel pro in KalaAssembl.lstKalaAssemblyProduct)
            {
                SKala = new SanadKalaEntity();
                SKala.FinancialYear = KalaAssembl.FinancialYear;
                SKala.GCompanyID = KalaAssembl.GCompanyID;
                SKala.GInvID = pro.GInvID;
                SKala.GKalaID = pro.GKalaID;
                SKala.OperDate = KalaAssembl.KalaAssemblyDate;
                SKala.GOperID = KalaAssembl.GKalaAssemblyID;
                SKala.OperKind = (byte)140;
                SKala.OtherCost = pro.CostPrice;
                SKala.Sadere = (decimal)0;
                SKala.TotalPrice = pro.TotalPrice;
                SKala.Varede = pro.Quantity;
                SKala.SefareshNo = pro.SefareshNo;
                SKala.RadyabiNo = pro.RadyabiNo;
                SKala.OperNo = KalaAssembl.KalaAssemblyNo;
                LstSanadKala.Add(SKala);
            }
            // Consumed rows carry their quantity as Sadere, Varede as 0, and no other cost.
            foreach (KalaAssemblyConsumModel con in KalaAssembl.lstKalaAssemblyConsum)
            {
                SKala = new SanadKalaEntity();
                SKala.FinancialYear = KalaAssembl.FinancialYear;
                SKala.GCompanyID = KalaAssembl.GCompanyID;
                SKala.GInvID = con.GInvID;
                SKala.GKalaID = con.GKalaID;
                SKala.OperDate = KalaAssembl.KalaAssemblyDate;
                SKala.GOperID = KalaAssembl.GKalaAssemblyID;
                SKala.OperKind = (byte)140;
                SKala.OtherCost = (decimal)0;
                SKala.Sadere =con.Quantity;
                SKala.TotalPrice = con.TotalPrice;
                SKala.Varede = (decimal)0;
                SKala.SefareshNo = con.SefareshNo;
                SKala.RadyabiNo = con.RadyabiNo;
                SKala.OperNo = KalaAssembl.KalaAssemblyNo;
                LstSanadKala.Add(SKala);
            }
            // Deleting by GOperID and kind 140 first means a repeated call replaces the rows
            // rather than adding them twice.
            SanadKalaData.DeleteSanadKalaByGOperID(KalaAssembl.GKalaAssemblyID, (byte)140, SqlCon, SqlTran, DatabaseName);
            // The rows are written in a single call, inside the caller's transaction.
            SanadKalaData.InsertSanadKala_Guid(LstSanadKala, SqlCon, SqlTran, DatabaseName);
            // KalaOrderPointDAL.UpdateFromSanadKala receives the same list that was just inserted,
            // inside the same transaction.
            KalaOrderPointDAL.UpdateFromSanadKala(LstSanadKala, SqlCon, SqlTran, DatabaseName);
        }
        #endregion

        #endregion // Methods

    }
}
