/*
 * Records stock transfers between two inventories in the database and loads them back. Every write
 * method opens one connection and transaction, runs each data-layer call on it, commits at the
 * end, and on any exception rolls back, closes and rethrows. Each saved line item produces two
 * stock ledger rows (SanadKalaEntity): an outgoing row at the source inventory and an incoming row
 * at the destination. Each item's serials are written twice in the same way, once at each
 * inventory. The ledger rows are inserted only after all items and serials, and the order-point
 * update then reads the same collection. InsertByGTransferRequestID builds one transfer per source
 * inventory found in a transfer request and saves each with the same steps as Insert.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;
using DORSANEX.CommonLibrary;
using JalnovoAccModel;
using BuyAndSale.Data;

#endregion

namespace Inventory.Business
{
    /// <summary>
    /// DataObjectAttribute from System.ComponentModel marks the class as a data source that
    /// design-time data binding can find; it has no effect at runtime.
    /// </summary>
    [DataObject]
    public class TransferBLL
    {
        #region Constructor
        public TransferBLL() { }
        #endregion

        #region Methods

        /// <summary>
        /// Saves a new transfer with the ID that TransferDAL.Insert produces. Per item it saves the
        /// item, its detail row, two ledger rows and two sets of serials. It then writes the ledger
        /// rows and updates order points, all in one transaction. The caller's TransferModel is
        /// changed in place: the header, each saved item and each serial receive new IDs and
        /// values.
        /// </summary>
        public Guid Insert(TransferModel Transfer, string DatabaseName = "")
        {
            // Returned only when the commit succeeds, because every failure path rethrows.
            Guid newTransferID = new Guid();
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction is opened before the first write so that header, items, details,
            // serials and ledger rows are committed or rolled back together.
            SqlTransaction Trans = con.BeginTransaction();
            try
            {
                // The generated header ID is copied back onto the model because the detail rows,
                // items, ledger rows and serials below all key on Transfer.GTransferID.
                newTransferID = TransferDAL.Insert(Transfer, con, Trans, DatabaseName);
                Transfer.GTransferID = newTransferID;

                // Existing detail rows keyed by the header ID are removed first, so saving the
                // master detail never leaves two rows for the same operation.
                TakmilDetailDAL.Delete(Transfer.GTransferID, con, Trans, DatabaseName);
                Transfer.MasterTakmilDetail.GOperID = Transfer.GTransferID;
                TakmilDetailDAL.Insert(Transfer.MasterTakmilDetail, con, Trans, DatabaseName);

                // Holds the ledger rows for all items, two per saved item, so they can be inserted
                // in one call after the serials.
                List<SanadKalaEntity> tblSanad_KalaColl = new List<SanadKalaEntity>();

                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    // This uses the ID the item carried in, before it is replaced below, so any
                    // detail row from that earlier ID is cleared.
                    TakmilDetailDAL.Delete(item.GTransferItemID, con, Trans, DatabaseName);

                    // Items with zero or negative quantity get no item row, detail row or ledger
                    // rows. Their old detail row was still deleted just above.
                    if (item.Quantityv1 <= 0)
                        continue;
                    item.GTransferID = newTransferID;
                    // The item is saved under the new header, and its generated ID replaces the
                    // incoming one so its detail row can point to it.
                    item.GTransferItemID = TransferItemsDAL.Insert(item, con, Trans, DatabaseName);

                    item.TakmilDetail.GOperID = item.GTransferItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, con, Trans, DatabaseName);

                    //Insert Sanad_kala Saderat.
                    SanadKalaEntity tblSanad_KalaSad = new SanadKalaEntity();
                    // Outgoing row at the source inventory. For an item of quantity 5 and
                    // second-unit quantity 2, this row has Sadere 5, SecUnitSadere 2 and zero
                    // incoming amounts. The matching incoming row below has Varede 5 and
                    // SecUnitVarede 2. TotalPrice and OtherCost are always 0 here.
                    tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                    tblSanad_KalaSad.GInvID = Transfer.GFromInvID;
                    tblSanad_KalaSad.GKalaID = item.GKalaID;
                    tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                    tblSanad_KalaSad.OperID = Transfer.TransferID;
                    tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                    tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                    tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                    tblSanad_KalaSad.OtherCost = 0;
                    tblSanad_KalaSad.Sadere = item.Quantityv1;
                    tblSanad_KalaSad.TotalPrice = 0;
                    tblSanad_KalaSad.Varede = 0;
                    tblSanad_KalaSad.SecUnitSadere = item.SecUnitQuantity;
                    tblSanad_KalaSad.SecUnitVarede = 0;
                    tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanad_KalaSad.Descript = item.TransferItemsDesc;
                    // Order and tracking numbers go onto the source row only when SRFromInv is
                    // true; otherwise they are stored as empty strings.
                    if (Transfer.SRFromInv == true)
                    {
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        tblSanad_KalaSad.SefareshNo = "";
                        tblSanad_KalaSad.RadyabiNo = "";
                    }

                    tblSanad_KalaColl.Add(tblSanad_KalaSad);

                    //Insert Sanad_kala varood.
                    tblSanad_KalaSad = new SanadKalaEntity();
                    // Incoming row at the destination inventory, mirroring the outgoing row:
                    // quantities move from the Sadere columns to the Varede columns, and the
                    // header fields are the same.
                    tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                    tblSanad_KalaSad.GInvID = Transfer.GToInvID;
                    tblSanad_KalaSad.GKalaID = item.GKalaID;
                    tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                    tblSanad_KalaSad.OperID = Transfer.TransferID;
                    tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                    tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                    tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                    tblSanad_KalaSad.OtherCost = 0;
                    tblSanad_KalaSad.Sadere = 0;
                    tblSanad_KalaSad.TotalPrice = 0;
                    tblSanad_KalaSad.Varede = item.Quantityv1;
                    tblSanad_KalaSad.SecUnitSadere = 0;
                    tblSanad_KalaSad.SecUnitVarede = item.SecUnitQuantity;
                    tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanad_KalaSad.Descript = item.TransferItemsDesc;

                    // Same rule as for the source row, but controlled by the destination flag
                    // SRToInv.
                    if (Transfer.SRToInv == true)
                    {
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        tblSanad_KalaSad.SefareshNo = "";
                        tblSanad_KalaSad.RadyabiNo = "";
                    }
                    tblSanad_KalaColl.Add(tblSanad_KalaSad);
                }

                // All serial rows of this transfer's intra-transfer kind are removed first, so the
                // two inserts per item below replace them rather than adding to them. This loop
                // visits every item in the list, including those skipped above for quantity.
                SerialDAL.DeleteByOperation(Transfer.GTransferID, (byte)OperationKind.IntraTransfer, con, Trans, DatabaseName);
                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    foreach (KalaSerialModel tbl in item.LstSerials)
                    {
                        // First pass: each serial's amount is folded into Sadere and tied to the
                        // source inventory. A serial with Sadere 0 and Varede 1 becomes Sadere 1,
                        // Varede 0 at GFromInvID.
                        tbl.Sadere = tbl.Sadere + tbl.Varede;
                        tbl.GInvID = Transfer.GFromInvID;
                        tbl.Varede = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);
                    // Second pass on the same objects: Varede becomes the combined amount (Varede
                    // is 0 after the first pass), and the serial is moved to the destination. In
                    // the example it becomes Varede 1, Sadere 0 at GToInvID. After this the serial
                    // models hold the destination values.
                    foreach (KalaSerialModel tbl in item.LstSerials)
                    {
                        tbl.Varede = tbl.Sadere + tbl.Varede;
                        tbl.GInvID = Transfer.GToInvID;
                        tbl.Sadere = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);
                }
                //insert Sanad_kala
                SanadKalaData.InsertSanadKala_Guid(tblSanad_KalaColl, con, Trans, DatabaseName);
                // Runs after the ledger rows are inserted and receives the same collection, inside
                // the same transaction.
                KalaOrderPointDAL.UpdateFromSanadKala(tblSanad_KalaColl, con, Trans, DatabaseName);
                // Trans is set to null after the commit, so CloseConnection receives null on the
                // success path.
                Trans.Commit();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);

            }
            catch
            {
                // Rolls back every write made so far on this connection, then rethrows with the
                // original stack trace.
                Trans.Rollback();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
                throw;
            }
            // Returns the ID from TransferDAL.Insert, which was also written onto
            // Transfer.GTransferID.
            return newTransferID;
        }
        /// <summary>
        /// Same steps as Insert, but the header is saved under the caller's Transfer.GTransferID.
        /// Three delete calls that Insert makes are absent here: the header detail delete, the
        /// per-item detail delete and the serial delete before reinsertion.
        /// </summary>
        public Guid InsertWithId(TransferModel Transfer, string DatabaseName = "")
        {
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = con.BeginTransaction();
            try
            {
                // The ID is not read back, so Transfer.GTransferID must already be set before the
                // call; every later row keys on it.
                TransferDAL.InsertWithId(Transfer, con, Trans, DatabaseName);
                Transfer.MasterTakmilDetail.GOperID = Transfer.GTransferID;
                TakmilDetailDAL.Insert(Transfer.MasterTakmilDetail, con, Trans, DatabaseName);
                List<SanadKalaEntity> tblSanad_KalaColl = new List<SanadKalaEntity>();

                // Builds the item rows, detail rows and the pair of ledger rows per item exactly
                // as Insert does, skipping items with quantity zero or below.
                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    if (item.Quantityv1 <= 0)
                        continue;
                    item.GTransferID = Transfer.GTransferID;
                    item.GTransferItemID = TransferItemsDAL.Insert(item, con, Trans, DatabaseName);
                    item.TakmilDetail.GOperID = item.GTransferItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, con, Trans, DatabaseName);


                    //Insert Sanad_kala Saderat.
                    SanadKalaEntity tblSanad_KalaSad = new SanadKalaEntity();
                    tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                    tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                    tblSanad_KalaSad.GInvID = Transfer.GFromInvID;
                    tblSanad_KalaSad.GKalaID = item.GKalaID;
                    tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                    tblSanad_KalaSad.OperID = Transfer.TransferID;
                    tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                    tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                    tblSanad_KalaSad.OtherCost = 0;
                    tblSanad_KalaSad.Sadere = item.Quantityv1;
                    tblSanad_KalaSad.TotalPrice = 0;
                    tblSanad_KalaSad.Varede = 0;
                    tblSanad_KalaSad.SecUnitSadere = item.SecUnitQuantity;
                    tblSanad_KalaSad.SecUnitVarede = 0;
                    tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanad_KalaSad.Descript = item.TransferItemsDesc;

                    if (Transfer.SRFromInv == true)
                    {
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        tblSanad_KalaSad.SefareshNo = "";
                        tblSanad_KalaSad.RadyabiNo = "";
                    }
                    tblSanad_KalaColl.Add(tblSanad_KalaSad);

                    //Insert Sanad_kala varood.
                    tblSanad_KalaSad = new SanadKalaEntity();
                    tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                    tblSanad_KalaSad.GInvID = Transfer.GToInvID;
                    tblSanad_KalaSad.GKalaID = item.GKalaID;
                    tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                    tblSanad_KalaSad.OperID = Transfer.TransferID;
                    tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                    tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                    tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                    tblSanad_KalaSad.OtherCost = 0;
                    tblSanad_KalaSad.Sadere = 0;
                    tblSanad_KalaSad.TotalPrice = 0;
                    tblSanad_KalaSad.Varede = item.Quantityv1;
                    tblSanad_KalaSad.SecUnitSadere = 0;
                    tblSanad_KalaSad.SecUnitVarede = item.SecUnitQuantity;
                    tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanad_KalaSad.Descript = item.TransferItemsDesc;

                    if (Transfer.SRToInv == true)
                    {
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        tblSanad_KalaSad.SefareshNo = "";
                        tblSanad_KalaSad.RadyabiNo = "";
                    }
                    tblSanad_KalaColl.Add(tblSanad_KalaSad);
                }

                // Serials are written in the same two passes as in Insert, for every item, with no
                // prior delete of this transfer's serials.
                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    foreach (KalaSerialModel tbl in item.LstSerials)
                    {
                        tbl.Sadere = tbl.Sadere + tbl.Varede;
                        tbl.GInvID = Transfer.GFromInvID;
                        tbl.Varede = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);
                    foreach (KalaSerialModel tbl in item.LstSerials)
                    {
                        tbl.Varede = tbl.Sadere + tbl.Varede;
                        tbl.GInvID = Transfer.GToInvID;
                        tbl.Sadere = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);
                }

                //insert Sanad_Kala
                SanadKalaData.InsertSanadKala_Guid(tblSanad_KalaColl, con, Trans, DatabaseName);

                KalaOrderPointDAL.UpdateFromSanadKala(tblSanad_KalaColl, con, Trans, DatabaseName);
                Trans.Commit();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);

            }
            catch
            {
                Trans.Rollback();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
                throw;
            }
            // Returns the caller-supplied ID; reached only after a successful commit.
            return Transfer.GTransferID;
        }

        /// <summary>
        /// Loads a transfer by the ID on the argument, with no transaction. It returns null only
        /// when the argument itself is null.
        /// </summary>
        public TransferModel Select(TransferModel Transfer, string DatabaseName = "")
        {
            if (Transfer == null)
                return null;
            else {
                var t = new TransferModel();
                // The freshly created model is replaced by whatever TransferDAL.Select returns.
                // Its items are then filled by transfer ID.
                t = TransferDAL.Select(Transfer.GTransferID, null, null, DatabaseName);
                t.lstTransferItemsM = TransferItemsDAL.SelectByGTransferID(t.GTransferID, null, null, DatabaseName);
                return t;
            }
        }

        /// <summary>
        /// Returns every transfer header as the data layer gives it, with no transaction.
        /// </summary>
        public List<TransferModel> SelectAll(string DatabaseName = "")
        {
            return TransferDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Removes a transfer and its dependent rows in one transaction. Detail rows are deleted
        /// only for the items in Transfer.lstTransferItemsM, so that list must hold the stored item
        /// IDs.
        /// </summary>
        public void Delete(TransferModel Transfer, byte OperKind, string DatabaseName = "")
        {
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = con.BeginTransaction();
            try
            {
                TakmilDetailDAL.Delete(Transfer.GTransferID, con, Trans, DatabaseName);
                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    TakmilDetailDAL.Delete(item.GTransferItemID, con, Trans, DatabaseName);
                }
                // Serials are removed by the fixed intra-transfer kind, while the header delete
                // below uses the OperKind argument.
                SerialDAL.DeleteByOperation(Transfer.GTransferID, (byte)OperationKind.IntraTransfer, con, Trans, DatabaseName);
                // Releases the linked transfer request before the header row is removed.
                TransferRequestDAL.ReleaseFromTransfer(Transfer.GTransferRequestID, con, Trans, DatabaseName);
                // The header is deleted last, after the rows that refer to it.
                TransferDAL.Delete(Transfer, OperKind, con, Trans, DatabaseName);
                Trans.Commit();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
            }
            catch
            {
                Trans.Rollback();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
                throw;
            }

        }
        /// <summary>
        /// True only when the data layer returns a value whose text parses to 1. Null gives false,
        /// and text that is not an integer makes int.Parse throw FormatException.
        /// </summary>
        internal bool SelectByGFromInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            object obj = TransferDAL.SelectByGFromInvIDTop(Inv.GInvID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Same check as SelectByGFromInvIDTop, but the inventory is matched as the destination.
        /// </summary>
        internal bool SelectByGToInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            object obj = TransferDAL.SelectByGToInvIDTop(Inv.GInvID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Passes the financial year and month straight to the data layer, with no transaction.
        /// </summary>
        public List<TransferModel> SelectAllByMonth(int FinancialYear, int Month, string DatabaseName = "")
        {
            return TransferDAL.SelectAllByMonth(FinancialYear, Month, null, null, DatabaseName);
        }
        /// <summary>
        /// GuCode is passed unchanged to the data layer along with the financial year.
        /// </summary>
        public List<TransferModel> SelectAllByFinancialYear(int FinancialYear, Guid GuCode, string DatabaseName = "")
        {
            return TransferDAL.SelectAllByFinancialYear(FinancialYear, GuCode, null, null, DatabaseName);
        }

        /// <summary>
        /// Writes only the approval fields (approver, approval date and final status) for the given
        /// transfer ID. It runs outside any transaction and does not touch items, serials or ledger
        /// rows.
        /// </summary>
        public void UpdateForOK(TransferModel Transfer, string DatabaseName = "")
        {
            TransferDAL.UpdateForOK(Transfer.GTransferID, Transfer.GOkBy, Transfer.OkDate, Transfer.FinalStatusCode, null, null, DatabaseName);

        }

        /// <summary>
        /// Rewrites a stored transfer in one transaction. It updates the header and replaces its
        /// master detail, deletes all item rows and this transfer's ledger rows, then rebuilds
        /// items, details, serials and ledger rows from the model as Insert does.
        /// </summary>
        public void Update(TransferModel Transfer, string DatabaseName = "")
        {
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = con.BeginTransaction();
            try
            {
                TransferDAL.Update(Transfer, con, Trans, DatabaseName);
                TakmilDetailDAL.Delete(Transfer.GTransferID, con, Trans, DatabaseName);
                Transfer.MasterTakmilDetail.GOperID = Transfer.GTransferID;
                TakmilDetailDAL.Insert(Transfer.MasterTakmilDetail, con, Trans, DatabaseName);

                // Every stored item and every intra-transfer ledger row of this transfer are
                // removed before rebuilding, so the model's item list alone decides what remains.
                TransferItemsDAL.DeleteByGTransferID(Transfer.GTransferID, con, Trans, DatabaseName);
                SanadKalaData.DeleteSanadKalaByGOperID(Transfer.GTransferID, (byte)OperationKind.IntraTransfer, con, Trans, DatabaseName);
                List<SanadKalaEntity> tblSanad_KalaColl = new List<SanadKalaEntity>();

                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    // Clears the detail row under the ID the item carried in; the item is then
                    // saved again and gets a new ID below.
                    TakmilDetailDAL.Delete(item.GTransferItemID, con, Trans, DatabaseName);

                    if (item.Quantityv1 <= 0)
                        continue;
                    item.GTransferID = Transfer.GTransferID;
                    // Re-inserted items receive newly generated IDs, which replace the ones loaded
                    // earlier.
                    item.GTransferItemID = TransferItemsDAL.Insert(item, con, Trans, DatabaseName);

                    item.TakmilDetail.GOperID = item.GTransferItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, con, Trans, DatabaseName);

                    //Insert Sanad_kala Saderat.
                    SanadKalaEntity tblSanad_KalaSad = new SanadKalaEntity();
                    tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                    tblSanad_KalaSad.GInvID = Transfer.GFromInvID;
                    tblSanad_KalaSad.GKalaID = item.GKalaID;
                    tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                    tblSanad_KalaSad.OperID = Transfer.TransferID;
                    tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                    tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                    tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                    tblSanad_KalaSad.OtherCost = 0;
                    tblSanad_KalaSad.Sadere = item.Quantityv1;
                    tblSanad_KalaSad.TotalPrice = 0;
                    tblSanad_KalaSad.Varede = 0;
                    tblSanad_KalaSad.SecUnitSadere = item.SecUnitQuantity;
                    tblSanad_KalaSad.SecUnitVarede = 0;
                    tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanad_KalaSad.Descript = item.TransferItemsDesc;

                    if (Transfer.SRFromInv == true)
                    {
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        tblSanad_KalaSad.SefareshNo = "";
                        tblSanad_KalaSad.RadyabiNo = "";
                    }
                    tblSanad_KalaColl.Add(tblSanad_KalaSad);

                    //Insert Sanad_kala varood.
                    tblSanad_KalaSad = new SanadKalaEntity();
                    tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                    tblSanad_KalaSad.GInvID = Transfer.GToInvID;
                    tblSanad_KalaSad.GKalaID = item.GKalaID;
                    tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                    tblSanad_KalaSad.OperID = Transfer.TransferID;
                    tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                    tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                    tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                    tblSanad_KalaSad.OtherCost = 0;
                    tblSanad_KalaSad.Sadere = 0;
                    tblSanad_KalaSad.TotalPrice = 0;
                    tblSanad_KalaSad.Varede = item.Quantityv1;
                    tblSanad_KalaSad.SecUnitSadere = 0;
                    tblSanad_KalaSad.SecUnitVarede = item.SecUnitQuantity;
                    tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanad_KalaSad.Descript = item.TransferItemsDesc;

                    if (Transfer.SRToInv == true)
                    {
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        tblSanad_KalaSad.SefareshNo = "";
                        tblSanad_KalaSad.RadyabiNo = "";
                    }
                    tblSanad_KalaColl.Add(tblSanad_KalaSad);
                }
                // Serials are replaced the same way as in Insert: delete by transfer, then two
                // inserts per item.
                SerialDAL.DeleteByOperation(Transfer.GTransferID, (byte)OperationKind.IntraTransfer, con, Trans, DatabaseName);
                foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                {
                    foreach (KalaSerialModel tbl in item.LstSerials)
                    {
                        tbl.Sadere = tbl.Sadere + tbl.Varede;
                        tbl.GInvID = Transfer.GFromInvID;
                        tbl.Varede = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);
                    foreach (KalaSerialModel tbl in item.LstSerials)
                    {
                        tbl.Varede = tbl.Sadere + tbl.Varede;
                        tbl.GInvID = Transfer.GToInvID;
                        tbl.Sadere = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);

                }

                //insert Sanad_kala
                SanadKalaData.InsertSanadKala_Guid(tblSanad_KalaColl, con, Trans, DatabaseName);

                // Order points are recalculated from the rebuilt ledger rows inside the same
                // transaction.
                KalaOrderPointDAL.UpdateFromSanadKala(tblSanad_KalaColl, con, Trans, DatabaseName);

                Trans.Commit();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
            }
            catch
            {
                Trans.Rollback();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
                throw;
            }
        }

        /// <summary>
        /// Like Select, but items are loaded with SelectAllByStatement using both the transfer ID
        /// and the loaded transfer's date.
        /// </summary>
        public TransferModel Select_Vije(TransferModel tbltransferModel, string DatabaseName = "")
        {
            if (tbltransferModel == null)
                return null;
            else
            {
                var t = new TransferModel();
                t = TransferDAL.Select(tbltransferModel.GTransferID, null, null, DatabaseName);
                t.lstTransferItemsM = TransferItemsDAL.SelectAllByStatement(t.GTransferID, t.TransferDate, null, null, DatabaseName);
                return t;
            }
        }

        /// <summary>
        /// Forwards the request ID to the data layer and returns its result unchanged.
        /// </summary>
        public bool SelectByGTransferRequestID(Guid GTransferRequestID, string DatabaseName = "")
        {
            return TransferDAL.SelectByGTransferRequestID(GTransferRequestID, null, null, DatabaseName);
        }

        /// <summary>
        /// Replaces all transfers created from a transfer request. It deletes the request's
        /// existing ledger rows and transfers, then builds one new transfer per distinct source
        /// inventory among the request items. Each is saved as in Insert, all in one transaction.
        /// Returns true after the commit; failures propagate as exceptions.
        /// </summary>
        public bool InsertByGTransferRequestID(TransferRequestModel TransferRequest, int FinancialYear, Guid GuCode, string DatabaseName = "")
        {
            bool inserted;
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = con.BeginTransaction();
            try
            {
                // Ledger rows are deleted before the transfers they belong to, both looked up by
                // the request ID.
                SanadKalaData.DeleteSanadKalaByTransferRequestID(TransferRequest.GTransferRequestID, (byte)OperationKind.IntraTransfer, con, Trans, DatabaseName);
                TransferDAL.DeleteByGTransferRequestID(TransferRequest.GTransferRequestID, con, Trans, DatabaseName);
                List<TransferModel> lstTransfer = new List<TransferModel>();
                // Holds the source inventory of the last transfer created, starting from an empty
                // Guid.
                Guid invId = new Guid();
                foreach (TransferRequestItemsModel item in TransferRequest.LstTransferRequestItem)
                {
                    // A new transfer is created only for a source inventory that no existing
                    // transfer in the list uses. For items with inventories A, B, A, transfers are
                    // made for A and B, and the third item is rejected by the Exists check.
                    if (invId != item.GInvId && !lstTransfer.Exists(t => t.GFromInvID == item.GInvId))
                    {
                        invId = item.GInvId;

                        TransferModel Transfer = new TransferModel();
                        Transfer.AtfNo = TransferRequest.TransferRequestNo;
                        Transfer.CenterProjectId1 = TransferRequest.CenterProjectId1;
                        Transfer.CenterProjectId2 = TransferRequest.CenterProjectId2;
                        // Creation, transfer and registration dates all use the current time
                        // converted by AHelper.ToShamsi.
                        Transfer.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                        Transfer.Description = TransferRequest.Description;
                        Transfer.FinalStatusCode = (byte)FinalStatus.RecordApproval;
                        Transfer.FinancialYear = FinancialYear;
                        Transfer.GCompanyID = TransferRequest.GCompanyID;
                        Transfer.GCreatedBy = GuCode;
                        Transfer.GFromInvID = item.GInvId;
                        Transfer.LastUpdatedDate = "";
                        Transfer.OkDate = "";
                        Transfer.LastUpdatedDate = "";
                        Transfer.LastUpdatedDate = "";
                        Transfer.MasrafUnitId = TransferRequest.MasrafUnitId;
                        // These settings mean the source ledger rows would drop order and tracking
                        // numbers in the other methods, but the save loop below copies them onto
                        // source rows regardless of SRFromInv.
                        Transfer.SRFromInv = false;
                        Transfer.SRToInv = true;
                        Transfer.TransferDate = AHelper.ToShamsi(DateTime.Now);
                        Transfer.RegDate = AHelper.ToShamsi(DateTime.Now);
                        Transfer.TransferNo = "";
                        Transfer.TahvilDate = "";
                        Transfer.TahvilGirande = "";
                        Transfer.TahvilDesc = "";
                        Transfer.TahvilTime = "00:00";
                        Transfer.GToInvID = TransferRequest.GToInvID;
                        Transfer.GTransferRequestID = TransferRequest.GTransferRequestID;
                        Transfer.GSaleRequestID = TransferRequest.GSaleRequestID;
                        lstTransfer.Add(Transfer);
                    }
                }
                // Second pass: each transfer collects every request item from its own source
                // inventory, so all items of inventory A end up under A's transfer.
                foreach (TransferModel Transfer in lstTransfer)
                {
                    Transfer.lstTransferItemsM = new List<TransferItemsModel>();
                    foreach (TransferRequestItemsModel item in TransferRequest.LstTransferRequestItem)
                    {
                        if (Transfer.GFromInvID != item.GInvId)
                            continue;
                        TransferItemsModel TransferItemsModel = new TransferItemsModel();
                        TransferItemsModel.CenterProjectId1 = item.CenterProjectId1;
                        TransferItemsModel.CenterProjectId2 = item.CenterProjectId2;
                        TransferItemsModel.GCompanyID = item.GCompanyID;
                        TransferItemsModel.GKalaID = item.GKalaID;
                        // Second-unit ID and request detail ID are set to empty Guids, and the
                        // second-unit quantity to 0.
                        TransferItemsModel.GKalaSecUnitID = new Guid();
                        TransferItemsModel.GRequestKalaDetailID = new Guid();
                        TransferItemsModel.GSaleRequestID = item.GSaleRequestID;
                        TransferItemsModel.KalaMojodi = 0;
                        TransferItemsModel.MasrafUnitId = item.MasrafUnitId;
                        TransferItemsModel.QualityCode = item.QualityCode;
                        TransferItemsModel.QuantityDesc = item.QuantityDesc;
                        // The approved amount becomes the transferred quantity, so items approved
                        // at zero or below are later skipped when items are saved.
                        TransferItemsModel.Quantityv1 = item.ApproveAmount;
                        TransferItemsModel.RadyabiNo = item.RadyabiNo;
                        TransferItemsModel.SecUnitQuantity = 0;
                        TransferItemsModel.SefareshNo = item.SefareshNo;
                        TransferItemsModel.TransferItemsDesc = item.TransferItemsDesc;
                        TransferItemsModel.UnitPrice = 0;
                        Transfer.lstTransferItemsM.Add(TransferItemsModel);
                    }
                }
                // Third pass: each transfer is numbered and saved with the same steps as Insert,
                // on the shared transaction.
                foreach (TransferModel Transfer in lstTransfer)
                {
                    // The next number is fetched inside the same transaction, so each transfer
                    // saved before it in this loop is visible to it.
                    Transfer.TransferNo = TransferDAL.GetNextNo(FinancialYear, con, Trans, DatabaseName);

                    Transfer.GTransferID = TransferDAL.Insert(Transfer, con, Trans, DatabaseName);

                    TakmilDetailDAL.Delete(Transfer.GTransferID, con, Trans, DatabaseName);
                    Transfer.MasterTakmilDetail.GOperID = Transfer.GTransferID;
                    TakmilDetailDAL.Insert(Transfer.MasterTakmilDetail, con, Trans, DatabaseName);

                    List<SanadKalaEntity> tblSanad_KalaColl = new List<SanadKalaEntity>();

                    // Same per-item flow as Insert. The ledger collection is rebuilt for each
                    // transfer, so order points are updated once per transfer.
                    foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                    {
                        TakmilDetailDAL.Delete(item.GTransferItemID, con, Trans, DatabaseName);

                        if (item.Quantityv1 <= 0)
                            continue;
                        item.GTransferID = Transfer.GTransferID;
                        item.GTransferItemID = TransferItemsDAL.Insert(item, con, Trans, DatabaseName);
                        
                        
                        item.TakmilDetail.GOperID = item.GTransferItemID;
                        TakmilDetailDAL.Insert(item.TakmilDetail, con, Trans, DatabaseName);


                        //Insert Sanad_kala Saderat.
                        SanadKalaEntity tblSanad_KalaSad = new SanadKalaEntity();
                        tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                        tblSanad_KalaSad.GInvID = Transfer.GFromInvID;
                        tblSanad_KalaSad.GKalaID = item.GKalaID;
                        tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                        tblSanad_KalaSad.OperID = Transfer.TransferID;
                        tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                        tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                        tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                        tblSanad_KalaSad.OtherCost = 0;
                        tblSanad_KalaSad.Sadere = item.Quantityv1;
                        tblSanad_KalaSad.TotalPrice = 0;
                        tblSanad_KalaSad.Varede = 0;
                        tblSanad_KalaSad.SecUnitSadere = item.SecUnitQuantity;
                        tblSanad_KalaSad.SecUnitVarede = 0;
                        tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                        tblSanad_KalaSad.Descript = item.TransferItemsDesc;
                        // Unlike the other methods, the source row always receives the item's
                        // order and tracking numbers here.
                        tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                        tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;

                        tblSanad_KalaColl.Add(tblSanad_KalaSad);

                        //Insert Sanad_kala varood.
                        tblSanad_KalaSad = new SanadKalaEntity();
                        tblSanad_KalaSad.FinancialYear = Transfer.FinancialYear;
                        tblSanad_KalaSad.GInvID = Transfer.GToInvID;
                        tblSanad_KalaSad.GKalaID = item.GKalaID;
                        tblSanad_KalaSad.OperDate = Transfer.TransferDate;
                        tblSanad_KalaSad.OperID = Transfer.TransferID;
                        tblSanad_KalaSad.GOperID = Transfer.GTransferID;
                        tblSanad_KalaSad.OperKind = (byte)OperationKind.IntraTransfer;
                        tblSanad_KalaSad.OperNo = Transfer.TransferNo;
                        tblSanad_KalaSad.OtherCost = 0;
                        tblSanad_KalaSad.Sadere = 0;
                        tblSanad_KalaSad.TotalPrice = 0;
                        tblSanad_KalaSad.Varede = item.Quantityv1;
                        tblSanad_KalaSad.SecUnitSadere = 0;
                        tblSanad_KalaSad.SecUnitVarede = item.SecUnitQuantity;
                        tblSanad_KalaSad.GKalaSecUnitID = item.GKalaSecUnitID;
                        tblSanad_KalaSad.Descript = item.TransferItemsDesc;

                        // SRToInv is set to true for every transfer built above, so the
                        // destination row always keeps the item's numbers.
                        if (Transfer.SRToInv == true)
                        {
                            tblSanad_KalaSad.SefareshNo = item.SefareshNo;
                            tblSanad_KalaSad.RadyabiNo = item.RadyabiNo;
                        }
                        else
                        {
                            tblSanad_KalaSad.SefareshNo = "";
                            tblSanad_KalaSad.RadyabiNo = "";
                        }
                        tblSanad_KalaColl.Add(tblSanad_KalaSad);
                    }

                    SerialDAL.DeleteByOperation(Transfer.GTransferID, (byte)OperationKind.IntraTransfer, con, Trans, DatabaseName);
                    foreach (TransferItemsModel item in Transfer.lstTransferItemsM)
                    {
                        foreach (KalaSerialModel tbl in item.LstSerials)
                        {
                            tbl.Sadere = tbl.Sadere + tbl.Varede;
                            tbl.GInvID = Transfer.GFromInvID;
                            tbl.Varede = 0;
                        }
                        SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);
                        foreach (KalaSerialModel tbl in item.LstSerials)
                        {
                            tbl.Varede = tbl.Sadere + tbl.Varede;
                            tbl.GInvID = Transfer.GToInvID;
                            tbl.Sadere = 0;
                        }
                        SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.IntraTransfer, Transfer.GTransferID, con, Trans, DatabaseName);

                    }

                    //insert Sanad_Kala
                    SanadKalaData.InsertSanadKala_Guid(tblSanad_KalaColl, con, Trans, DatabaseName);


                    KalaOrderPointDAL.UpdateFromSanadKala(tblSanad_KalaColl, con, Trans, DatabaseName);

                }

                // Set just before the commit; when the commit or an earlier step throws, the
                // exception propagates instead of a return value.
                inserted = true;
                Trans.Commit();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
            }
            catch
            {
                inserted = false;
                Trans.Rollback();
                Trans = null;
                DorsanexConnectionManager.CloseConnection(con, Trans);
                throw;
            }
            return inserted;
        }

        #endregion
    }
}
