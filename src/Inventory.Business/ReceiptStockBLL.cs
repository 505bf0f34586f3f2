/*
 * Saves, reads and deletes receipt-stock documents by calling ReceiptStockDAL and the
 * TakmilDetail, other-cost, serial, transfer, SanadKala and Sanad data classes. Each multi-step
 * write opens one connection and one transaction, passes both to every data call, then commits and
 * closes. If any call throws, it rolls back, closes and rethrows. The header is written first, and
 * its Guid is then stamped onto the master TakmilDetail, each item, each item's TakmilDetail, the
 * serials and the SanadKala rows. Every method that writes SanadKala rows calls SaveSanadKala
 * after the item rows are inserted, because SaveSanadKala reloads the items from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using DORSANEX.ForeignOrderDAL;
using JalnovoAccData;
using JalnovoAccModel;
using BuyAndSale.Data;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    /// <summary>
    /// Marks the class for design-time data-source binding. The class has no fields, so every
    /// instance behaves the same.
    /// </summary>
    [System.ComponentModel.DataObject()]
    public class ReceiptStockBLL
    {
        /// <summary>
        /// There is no state to set up, because each method gets its own connection and transaction
        /// per call.
        /// </summary>
        public ReceiptStockBLL()
        { }

        /// <summary>
        /// Creates a new document with its TakmilDetail rows, items, serials and SanadKala rows in
        /// one transaction, and returns the Guid given back by ReceiptStockDAL.Insert. The model is
        /// changed in place: its id, item ids and TakmilDetail GOperIDs are filled in, and
        /// SaveSanadKala replaces lstReceiptStockItem with a reload.
        /// </summary>
        public Guid Insert(ReceiptStockModel ReceiptStock, string DatabaseName = "")
        {
            // This starts as Guid.Empty. If any step throws, the method rethrows instead of
            // returning it.
            Guid _result = new Guid();
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction begins before the try block. If GetConnection or BeginTransaction
            // fails, the catch is never reached and nothing is rolled back.
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                _result = ReceiptStockDAL.Insert(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                // The id is written back to the model because the serial calls and SaveSanadKala
                // below read ReceiptStock.GReceiptStockID, not _result.
                ReceiptStock.GReceiptStockID = _result;
                // The master TakmilDetail points at the header through GOperID, so this step must
                // follow the header insert.
                ReceiptStock.MasterTakmilDetail.GOperID = _result;
                TakmilDetailDAL.Insert(ReceiptStock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);
                foreach (ReceiptStockItemModel item in ReceiptStock.lstReceiptStockItem)
                {
                    item.GReceiptStockID = _result;
                    // An item whose GInvId is Guid.Empty takes the header's GInvID. An item that
                    // already has a value keeps it.
                    if (item.GInvId == new Guid())
                        item.GInvId = ReceiptStock.GInvID;
                    // The returned item id is kept on the model so the item's TakmilDetail can
                    // point at it on the next line.
                    item.GReceiptStockItemID = ReceiptStockItemDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GReceiptStockItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);
                }
                // Serials are written in a second pass, after every item row exists. Each item's
                // LstSerials goes first to KalaSerialDAL and then to SerialDAL.InsertByKalaSerial,
                // both tagged with the receipt kind and the header id.
                foreach (var item in ReceiptStock.lstReceiptStockItem)
                {
                    KalaSerialDAL.Insert(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                }
                // This runs inside the same transaction, so the SanadKala rows commit or roll back
                // together with the rest of the document.
                SaveSanadKala(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                SqlTran.Commit();
                // The reference is cleared before CloseConnection receives it, so CloseConnection
                // gets null after a commit. Every write method in the class ends this way.
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // Rolls back every write made so far, closes the connection, and rethrows the
                // original exception. The bare throw keeps the original stack trace.
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            return _result;
        }

        /// <summary>
        /// Builds SanadKala rows from the document's items and writes them all with one
        /// InsertSanadKala_Guid call. The caller's item objects are replaced by freshly read ones.
        /// Callers that rewrite an existing document delete its old SanadKala rows before calling
        /// this.
        /// </summary>
        private void SaveSanadKala(ReceiptStockModel ReceiptStock, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName = "")
        {
            // Rows are collected so they can be sent in one call. If no item qualifies, the empty
            // list is still passed on.
            List<SanadKalaEntity> lstSKIn = new List<SanadKalaEntity>();
            // Passing SqlCon and SqlTran lets this read see the item rows inserted earlier in the
            // same uncommitted transaction.
            ReceiptStock.lstReceiptStockItem = ReceiptStockItemDAL.SelectByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);

            foreach (ReceiptStockItemModel p in ReceiptStock.lstReceiptStockItem)
            {
                // Only items with GroupID 1 and an InvKalaTypeID other than 7 produce SanadKala
                // rows. Other items stay as receipt lines with no SanadKala entry.
                if (p.GroupID == 1 && p.InvKalaTypeID != 7)
                {
                    SanadKalaEntity SanadKala = new SanadKalaEntity();
                    SanadKala.OperNo = ReceiptStock.ReceiptStockNo;
                    SanadKala.GKalaID = p.GKalaID;
                    SanadKala.GInvID = p.GInvId;
                    SanadKala.OperDate = ReceiptStock.ReceiptStockDate;
                    SanadKala.OperKind = (byte)OperationKind.RecieptStock;
                    SanadKala.GOperID = ReceiptStock.GReceiptStockID;
                    // This is an incoming row: the primary quantity goes in Varede and Sadere is
                    // zero. The secondary-unit quantity is placed the same way a few lines below.
                    SanadKala.Varede = p.Quantityv1;
                    SanadKala.Sadere = 0;
                    // OtherCost is the item's OtherCost plus RowCostPrice minus DiscountPrice. For
                    // example, 50 + 30 - 20 gives 60.
                    SanadKala.OtherCost = p.OtherCost + p.RowCostPrice - p.DiscountPrice;
                    // If that cost plus UnitPrice times Quantityv1 nets to exactly zero, the
                    // discount is dropped. For example, OtherCost 5, RowCostPrice 0, DiscountPrice
                    // 35, UnitPrice 10 and quantity 3 give -30 + 30 = 0, so OtherCost becomes 5.
                    if ((SanadKala.OtherCost + (p.UnitPrice * p.Quantityv1)) == 0)
                        SanadKala.OtherCost = p.OtherCost + p.RowCostPrice;
                    SanadKala.UnitPrice = p.UnitPrice;
                    // Only price times quantity is rounded; OtherCost is added unrounded. For
                    // example, 2.5 × 3 = 7.5 rounds to 8 (Math.Round rounds halves to even), and
                    // adding OtherCost 1.25 gives 9.25. The earlier zero-net example gives 30 + 5
                    // = 35.
                    SanadKala.TotalPrice = Math.Round(p.UnitPrice * p.Quantityv1) + SanadKala.OtherCost;
                    SanadKala.FinancialYear = ReceiptStock.FinancialYear;
                    SanadKala.RadyabiNo = p.RadyabiNo;
                    SanadKala.SefareshNo = p.SefareshNo;
                    SanadKala.GKalaSecUnitID = p.GKalaSecUnitID;
                    SanadKala.SecUnitSadere = 0;
                    SanadKala.SecUnitVarede = p.SecUnitQuantity;
                    SanadKala.IsAward = p.IsAward;
                    SanadKala.Descript = p.Descript;
                    lstSKIn.Add(SanadKala);


                    // When ReciveKindCode is 7, a second row is added for the same item with the
                    // same price and cost but with the quantities on the Sadere side. Each
                    // qualifying item then yields one Varede row and one Sadere row.
                    if (ReceiptStock.ReciveKindCode == 7)
                    {
                        SanadKala = new SanadKalaEntity();
                        SanadKala.OperNo = ReceiptStock.ReceiptStockNo;
                        SanadKala.GKalaID = p.GKalaID;
                        SanadKala.GInvID = p.GInvId;
                        SanadKala.OperDate = ReceiptStock.ReceiptStockDate;
                        SanadKala.UnitPrice = p.UnitPrice;
                        SanadKala.OperKind = (byte)OperationKind.RecieptStock;
                        SanadKala.GOperID = ReceiptStock.GReceiptStockID;
                        SanadKala.Varede = 0;
                        SanadKala.Sadere = p.Quantityv1;
                        // This uses the same OtherCost rule and zero-net fallback as the first
                        // row, so both rows carry the same OtherCost and TotalPrice.
                        SanadKala.OtherCost = p.OtherCost + p.RowCostPrice - p.DiscountPrice;
                        if ((SanadKala.OtherCost + (p.UnitPrice * p.Quantityv1)) == 0)
                            SanadKala.OtherCost = p.OtherCost + p.RowCostPrice;
                        SanadKala.TotalPrice = Math.Round(p.UnitPrice * p.Quantityv1) + SanadKala.OtherCost;
                        SanadKala.FinancialYear = ReceiptStock.FinancialYear;
                        SanadKala.RadyabiNo = p.RadyabiNo;
                        SanadKala.SefareshNo = p.SefareshNo;
                        SanadKala.GKalaSecUnitID = p.GKalaSecUnitID;
                        SanadKala.SecUnitSadere = p.SecUnitQuantity;
                        SanadKala.SecUnitVarede = 0;
                        SanadKala.Descript = p.Descript;
                        SanadKala.IsAward = p.IsAward;
                        lstSKIn.Add(SanadKala);

                    }

                }
            }

            // Writes the whole list inside the caller's transaction. A failure throws back to the
            // caller's catch, which rolls everything back.
            SanadKalaData.InsertSanadKala_Guid(lstSKIn, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Saves a document as new when GReceiptStockID is Guid.Empty, or updates that id
        /// otherwise, then rebuilds every child row. Unless FromTankhah is set, it either rebuilds
        /// the Sanad through KalaDAL.SaveReceiveSanadNew or removes it. It returns the header id,
        /// which after an insert is the one ReceiptStockDAL.Insert returned.
        /// </summary>
        public Guid InsertForAccounting(ReceiptStockModel ReceiptStock, GlobalValueModel global, bool FromTankhah, bool SaveSanad, TaxVatModel TaxVat, Guid GuCode, Guid GResponseAccID, Guid GEntezamAccID, string DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The new id goes onto the model at once, because every later call in this method
                // reads ReceiptStock.GReceiptStockID.
                if (ReceiptStock.GReceiptStockID == new Guid())
                    ReceiptStock.GReceiptStockID = ReceiptStockDAL.Insert(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                else
                {
                    ReceiptStockDAL.Update(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                }
                // Delete then insert: the master TakmilDetail for this id is removed and the
                // model's one is written, so saving again leaves one row, not two.
                TakmilDetailDAL.Delete(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStock.MasterTakmilDetail.GOperID = ReceiptStock.GReceiptStockID;
                TakmilDetailDAL.Insert(ReceiptStock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);
                // The TransfersDetail and item rows under this header are cleared before the items
                // are inserted again from the model.
                TransfersDetailDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStockItemDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (ReceiptStockItemModel item in ReceiptStock.lstReceiptStockItem)
                {
                    // Each item's old TakmilDetail is deleted by the id the item arrived with,
                    // before that id is overwritten by the new insert. Swapping these steps would
                    // delete by the new id and leave the old row behind.
                    TakmilDetailDAL.Delete(item.GReceiptStockItemID, SqlCon, SqlTran, DatabaseName);
                    item.GReceiptStockID = ReceiptStock.GReceiptStockID;
                    if (item.GInvId == new Guid())
                        item.GInvId = ReceiptStock.GInvID;
                    item.GReceiptStockItemID = ReceiptStockItemDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GReceiptStockItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);
                }
                // Other-cost rows are rebuilt from two lists: lstOtherCostStock is saved with
                // SupplierPayment false and lstOtherCostStock2 with SupplierPayment true. Select
                // later splits the rows back into the two lists by that flag.
                OtherCostStockDAL.DeleteByGRecieptStockId(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    item.SupplierPayment = false;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock2)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    item.SupplierPayment = true;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                // The transfer named by GTransferId is deleted with its items, items first.
                TransferItemsDAL.DeleteByGTransferID(ReceiptStock.GTransferId, SqlCon, SqlTran, DatabaseName);
                TransferDAL.Delete(ReceiptStock.GTransferId, SqlCon, SqlTran, DatabaseName);

                // The operation's old serial rows are deleted before the model's serials are
                // written, SerialDAL first and KalaSerialDAL second, the reverse of the insert
                // order below.
                SerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                foreach (var item in ReceiptStock.lstReceiptStockItem)
                {
                    KalaSerialDAL.Insert(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                }
                // The old SanadKala rows must go before SaveSanadKala writes new ones, or the
                // document's rows would be doubled.
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                SaveSanadKala(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                // This runs with the current GSanadID, the header id and GuCode before the branch
                // below decides whether a Sanad is built or removed.
                SanadData.DeleteExtraByGOperId(ReceiptStock.GSanadID, ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);

                // With FromTankhah set, neither branch runs, and the Sanad is left as the previous
                // call left it.
                if (!FromTankhah)
                {
                    if (SaveSanad)
                    {
                        // The Sanadrad rows for GSanadID are cleared so SaveReceiveSanadNew can
                        // write them again from the global values, TaxVat and the two account ids.
                        SanadradData.DeleteBySanadID(ReceiptStock.GSanadID, SqlCon, SqlTran, DatabaseName);
                        KalaDAL.SaveReceiveSanadNew(ReceiptStock, (byte)OperationKind.RecieptStock, ReceiptStock.GCreatedBy, global, TaxVat, GResponseAccID, GEntezamAccID, SqlCon, SqlTran, DatabaseName);
                    }
                    else
                    {
                        // CheckCredSanad runs first, so if it throws, none of the deletes below
                        // happen and the whole save rolls back. After it, the Sanad's rows, the
                        // Sanad itself and any Sanad tied to this operation are deleted, and the
                        // status is set to PassedAccounted with false.
                        SanadData.CheckCredSanad(ReceiptStock.GSanadID, ReceiptStock.ReceiptStockDate, (byte)OperationKind.SandGhat, SqlCon, SqlTran, DatabaseName);
                        SanadradData.DeleteBySanadID(ReceiptStock.GSanadID, SqlCon, SqlTran, DatabaseName);
                        SanadData.Delete(ReceiptStock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                        SanadData.DeleteByGOperId(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
                        ReceiptStockDAL.UpdateStatus(ReceiptStock.GReceiptStockID, (byte)ReceiptStatus.PassedAccounted, false, SqlCon, SqlTran, DatabaseName);
                    }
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

            // The id is read from the model because it holds either the passed-in id or the one
            // just inserted.
            return ReceiptStock.GReceiptStockID;
        }

        /// <summary>
        /// Inserts a document under the id the caller already placed on the model, then rebuilds
        /// its child rows and SanadKala. At the end it removes any Sanad for the document instead
        /// of building one. It returns the model's GReceiptStockID.
        /// </summary>
        public Guid InsertWithId(ReceiptStockModel ReceiptStock, Guid GuCode, string DatabaseName = "")
        {
            Guid _result = new Guid();
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                ReceiptStockDAL.InsertWithId(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                // The id comes from the model, not from the data call, so the caller must set it
                // before calling.
                _result = ReceiptStock.GReceiptStockID;
                TakmilDetailDAL.Delete(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStock.MasterTakmilDetail.GOperID = ReceiptStock.GReceiptStockID;
                TakmilDetailDAL.Insert(ReceiptStock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);
                TransfersDetailDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStockItemDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (ReceiptStockItemModel item in ReceiptStock.lstReceiptStockItem)
                {
                    TakmilDetailDAL.Delete(item.GReceiptStockItemID, SqlCon, SqlTran, DatabaseName);
                    item.GReceiptStockID = ReceiptStock.GReceiptStockID;
                    if (item.GInvId == new Guid())
                        item.GInvId = ReceiptStock.GInvID;
                    item.GReceiptStockItemID = ReceiptStockItemDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GReceiptStockItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);
                }
                OtherCostStockDAL.DeleteByGRecieptStockId(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                // Unlike the second list below, this loop leaves each entry's SupplierPayment as
                // the caller set it.
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock2)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    item.SupplierPayment = true;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                TransferItemsDAL.DeleteByGTransferID(ReceiptStock.GTransferId, SqlCon, SqlTran, DatabaseName);
                TransferDAL.Delete(ReceiptStock.GTransferId, SqlCon, SqlTran, DatabaseName);

                SerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                foreach (var item in ReceiptStock.lstReceiptStockItem)
                {
                    KalaSerialDAL.Insert(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                }
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                SaveSanadKala(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                SanadData.DeleteExtraByGOperId(ReceiptStock.GSanadID, ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
                // This removes the Sanad in the same order as the non-SaveSanad branch of
                // InsertForAccounting, but no status update follows.
                SanadData.CheckCredSanad(ReceiptStock.GSanadID, ReceiptStock.ReceiptStockDate, (byte)OperationKind.SandGhat, SqlCon, SqlTran, DatabaseName);
                SanadradData.DeleteBySanadID(ReceiptStock.GSanadID, SqlCon, SqlTran, DatabaseName);
                SanadData.Delete(ReceiptStock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                SanadData.DeleteByGOperId(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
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
            return _result;
        }

        /// <summary>
        /// Loads a full document by the id on the given model: the header, its items, and its
        /// receipt-type other-cost rows split by SupplierPayment. A null argument is returned as
        /// null. Otherwise the returned object is the one ReceiptStockDAL.Select produced, not the
        /// argument. No transaction is used.
        /// </summary>
        public ReceiptStockModel Select(ReceiptStockModel ReceiptStock, string DatabaseName = "")
        {
            if (ReceiptStock != null)
            {
                ReceiptStock = ReceiptStockDAL.Select(ReceiptStock.GReceiptStockID, null, null, DatabaseName);
                ReceiptStock.lstReceiptStockItem = ReceiptStockItemDAL.SelectByGReceiptStockID(ReceiptStock.GReceiptStockID, null, null, DatabaseName);
                var lst = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(ReceiptStock.GReceiptStockID, (byte)OtherCostEnum.RecieptStock, null, null, DatabaseName);
                // Rows with SupplierPayment false go to lstOtherCostStock and rows with true go to
                // lstOtherCostStock2, matching how the write methods save the two lists.
                ReceiptStock.lstOtherCostStock = lst.Where(p => p.SupplierPayment == false).ToList();
                ReceiptStock.lstOtherCostStock2 = lst.Where(p => p.SupplierPayment == true).ToList();
                    
            }
            return ReceiptStock;
        }

        /// <summary>
        /// Rewrites an existing document. It first removes the document's Sanad, then updates the
        /// header with GSanadID cleared and rebuilds TakmilDetail, items, other costs, serials and
        /// SanadKala. Items with a GFOPayKalaID also pass their new item id and quantity to
        /// FOPayKalaDAL.Update_Receipt.
        /// </summary>
        public void Update(ReceiptStockModel ReceiptStock, Guid GuCode, string DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The Sanad is deleted using the GSanadID still on the model, which is why the id
                // is cleared only afterwards. Clearing it first would delete by Guid.Empty.
                SanadData.Delete(ReceiptStock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                SanadData.DeleteByGOperId(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
                // The header is saved with no Sanad link, because this method builds no Sanad.
                ReceiptStock.GSanadID = new Guid();
                ReceiptStockDAL.Update(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                TakmilDetailDAL.Delete(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStock.MasterTakmilDetail.GOperID = ReceiptStock.GReceiptStockID;
                TakmilDetailDAL.Insert(ReceiptStock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);
                ReceiptStockItemDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (ReceiptStockItemModel item in ReceiptStock.lstReceiptStockItem)
                {
                    TakmilDetailDAL.Delete(item.GReceiptStockItemID, SqlCon, SqlTran, DatabaseName);
                    item.GReceiptStockID = ReceiptStock.GReceiptStockID;
                    if (item.GInvId == new Guid())
                        item.GInvId = ReceiptStock.GInvID;


                    item.GReceiptStockItemID = ReceiptStockItemDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    // This runs after the item insert so Update_Receipt receives the new
                    // GReceiptStockItemID along with the header id and Quantityv1. Items whose
                    // GFOPayKalaID is Guid.Empty skip it.
                    if (item.GFOPayKalaID != Guid.Empty)
                        FOPayKalaDAL.Update_Receipt(item.GFOPayKalaID, item.GReceiptStockID, item.GReceiptStockItemID, item.Quantityv1, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GReceiptStockItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);
                }
                OtherCostStockDAL.DeleteByGRecieptStockId(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock2)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    item.SupplierPayment = true;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                SerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                foreach (var item in ReceiptStock.lstReceiptStockItem)
                {
                    KalaSerialDAL.Insert(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                }
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                SaveSanadKala(ReceiptStock, SqlCon, SqlTran, DatabaseName);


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
        /// Removes a document and every row written for it in one transaction, children first and
        /// the header last. The model's item list must hold the item ids, because their
        /// TakmilDetail rows are deleted one by one; the item rows themselves are deleted by the
        /// header id.
        /// </summary>
        public void Delete(ReceiptStockModel ReceiptStock, Guid GuCode, string DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // CheckCredSanad runs here only under Aplus.Statistical. Under any other system
                // type the deletes go ahead without it.
                if (AHelper.SystemType == Aplus.Statistical)
                    SanadData.CheckCredSanad(ReceiptStock.GSanadID, ReceiptStock.ReceiptStockDate, (byte)OperationKind.SandGhat, SqlCon, SqlTran, DatabaseName);

                TakmilDetailDAL.Delete(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (ReceiptStockItemModel item in ReceiptStock.lstReceiptStockItem)
                {
                    TakmilDetailDAL.Delete(item.GReceiptStockItemID, SqlCon, SqlTran, DatabaseName);
                }
                ReceiptStockItemDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                OtherCostStockDAL.DeleteByGRecieptStockId(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                SerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                SanadData.Delete(ReceiptStock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                SanadData.DeleteByGOperId(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
                ReceiptNahvePardakhtDAL.Delete(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                // The header is deleted last, after every row keyed by its id is gone.
                ReceiptStockDAL.Delete(ReceiptStock.GReceiptStockID, GuCode, SqlCon, SqlTran, DatabaseName);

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
        /// Returns true only when the DAL returns a non-null value whose text parses to the integer
        /// 1. Null, 0 or any other number gives false, and text that is not an integer makes
        /// int.Parse throw.
        /// </summary>
        internal bool SelectByGBillStockIDTop(BillStockModel billstockModel, string DatabaseName = "")
        {
            object obj = ReceiptStockDAL.SelectByGBillStockIDTop(billstockModel.GBillStockID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Applies the same test as SelectByGBillStockIDTop, here for the store's GInvID.
        /// </summary>
        internal bool SelectByGInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            object obj = ReceiptStockDAL.SelectByGInvIDTop(Inv.GInvID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Passes the year and ToDate straight to ReceiptStockDAL.StockReciveNoPrice with no
        /// transaction and returns its ErrorEntity list unchanged.
        /// </summary>
        public List<ErrorEntity> CanReceiptStockPrice(int year, string ToDate, string DatabaseName = "")
        {
            return ReceiptStockDAL.StockReciveNoPrice(year, ToDate, null, null, DatabaseName);
        }

        /// <summary>
        /// A pass-through like CanReceiptStockPrice, calling ReceiptStockDAL.CanReceiptReturnPrice.
        /// </summary>
        public List<ErrorEntity> CanReceiptReturnPrice(int year, string ToDate, string DatabaseName = "")
        {
            return ReceiptStockDAL.CanReceiptReturnPrice(year, ToDate, null, null, DatabaseName);
        }

        /// <summary>
        /// Unlike the rest of the class, these three calls pass no connection, transaction or
        /// DatabaseName, so no transaction opened here joins them.
        /// </summary>
        public void ReturnOk(ReceiptStockModel ReceiptStock, Guid GuCode)
        {
            SanadData.Delete(ReceiptStock.GSanadID, GuCode);
            SanadData.DeleteByGOperId(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode);
            ReceiptStockDAL.ReturnOk(ReceiptStock.GReceiptStockID);
        }

        /// <summary>
        /// Loads every document ReceiptStockDAL.SelectAllForTransfer returns and fills in its
        /// master and item TakmilDetail rows, items, receipt other costs, and Sanad with its rows.
        /// Each read is a separate query outside any transaction, so the number of queries grows
        /// with documents times items.
        /// </summary>
        public List<ReceiptStockModel> SelectAllForTransfer(string DatabaseName = "")
        {
            List<ReceiptStockModel> lst = ReceiptStockDAL.SelectAllForTransfer(null, null, DatabaseName);
            foreach (ReceiptStockModel item in lst)
            {
                item.MasterTakmilDetail = TakmilDetailDAL.SelectByGOperID(item.GReceiptStockID, null, null, DatabaseName);
                item.lstReceiptStockItem = ReceiptStockItemDAL.SelectByGReceiptStockID(item.GReceiptStockID, null, null, DatabaseName);
                foreach (var item1 in item.lstReceiptStockItem)
                {
                    item1.TakmilDetail = TakmilDetailDAL.SelectByGOperID(item1.GReceiptStockItemID, null, null, DatabaseName);
                }
                // Both SupplierPayment kinds stay together in lstOtherCostStock here; unlike
                // Select, this method does not split them.
                item.lstOtherCostStock = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(item.GReceiptStockID, (byte)OtherCostEnum.RecieptStock, null, null, DatabaseName);
                item.Sanad = SanadData.Select(item.GSanadID, null, null, DatabaseName);
                // A document with no Sanad gets a new empty SanadModel, so item.Sanad is not null
                // for any document after this loop.
                if (item.Sanad != null)
                    item.Sanad.lstSanadrad = SanadradData.SelectAll(item.GSanadID, "PriceKind", null, null, DatabaseName);
                else
                    item.Sanad = new SanadModel();
            }
            return lst;
        }

        /// <summary>
        /// Stores a document received from elsewhere. An id not yet stored is inserted as offline
        /// with a fresh local number; a known id updates the stored row and removes its Sanad.
        /// Child rows and SanadKala are then rebuilt, and a Sanad is written only when the incoming
        /// model carries one. Returns true on success; failures are thrown, not returned.
        /// </summary>
        public bool InsertUpdate(ReceiptStockModel ReceiptStock, Guid GSubDetailId4, Guid GSubDetailId5, Guid GuCode, string DatabaseName = "")
        {
            bool _result = true;
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                // The lookup runs inside the transaction, so the existence check and the write
                // that follows see the same state.
                ReceiptStockModel exist = ReceiptStockDAL.Select(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                if (exist == null)
                {
                    // The incoming number moves to AtfNo, and the document takes the next local
                    // number for its financial year. For example, an incoming 15 with GetNextNo
                    // returning 120 is stored with ReceiptStockNo 120 and AtfNo 15.
                    ReceiptStock.AtfNo = ReceiptStock.ReceiptStockNo;
                    ReceiptStock.IsOffline = true;
                    ReceiptStock.ReceiptStockNo = ReceiptStockDAL.GetNextNo(ReceiptStock.FinancialYear, SqlCon, SqlTran, DatabaseName);
                    // The returned id is not read; the model's own GReceiptStockID is used from
                    // here on.
                    ReceiptStockDAL.Insert(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                }
                else
                {

                    // For a document already stored, its saved AtfNo and ReceiptStockNo replace
                    // the incoming ones, so it keeps the number it got on first arrival.
                    ReceiptStock.AtfNo = exist.AtfNo;
                    ReceiptStock.ReceiptStockNo = exist.ReceiptStockNo;
                    ReceiptStockDAL.Update(ReceiptStock, SqlCon, SqlTran, DatabaseName);
                    // The old Sanad is removed by exist.GSanadID, the stored link, not by the id
                    // on the incoming model.
                    SanadData.DeleteExtraByGOperId(exist.GSanadID, exist.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
                    SanadradData.DeleteBySanadID(exist.GSanadID, SqlCon, SqlTran, DatabaseName);
                    SanadData.Delete(exist.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                    SanadData.DeleteByGOperId(exist.GReceiptStockID, (byte)OperationKind.RecieptStock, GuCode, SqlCon, SqlTran, DatabaseName);
                }
                TakmilDetailDAL.Delete(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStock.MasterTakmilDetail.GOperID = ReceiptStock.GReceiptStockID;
                TakmilDetailDAL.Insert(ReceiptStock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);
                TransfersDetailDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                ReceiptStockItemDAL.DeleteByGReceiptStockID(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                foreach (ReceiptStockItemModel item in ReceiptStock.lstReceiptStockItem)
                {
                    TakmilDetailDAL.Delete(item.GReceiptStockItemID, SqlCon, SqlTran, DatabaseName);
                    item.GReceiptStockID = ReceiptStock.GReceiptStockID;
                    if (item.GInvId == new Guid())
                        item.GInvId = ReceiptStock.GInvID;
                    item.GReceiptStockItemID = ReceiptStockItemDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GReceiptStockItemID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);
                }
                OtherCostStockDAL.DeleteByGRecieptStockId(ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                // Only lstOtherCostStock is saved here, with each entry's SupplierPayment as it
                // arrives.
                foreach (OtherCostStockModel item in ReceiptStock.lstOtherCostStock)
                {
                    item.GCompanyID = ReceiptStock.GCompanyID;
                    item.GRecieptStockId = ReceiptStock.GReceiptStockID;
                    item.OtherCostTypeCode = (int)OtherCostEnum.RecieptStock;
                    OtherCostStockDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                }
                TransferItemsDAL.DeleteByGTransferID(ReceiptStock.GTransferId, SqlCon, SqlTran, DatabaseName);
                TransferDAL.Delete(ReceiptStock.GTransferId, SqlCon, SqlTran, DatabaseName);
                SerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                foreach (var item in ReceiptStock.lstReceiptStockItem)
                {
                    KalaSerialDAL.Insert(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)OperationKind.RecieptStock, ReceiptStock.GReceiptStockID, SqlCon, SqlTran, DatabaseName);
                }
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiptStock.GReceiptStockID, (byte)OperationKind.RecieptStock, SqlCon, SqlTran, DatabaseName);
                SaveSanadKala(ReceiptStock, SqlCon, SqlTran, DatabaseName);

                // A Sanad is built only when the incoming Sanad has a non-empty GSanadID. The
                // global values and TaxVat are read inside the transaction for the document's year
                // and date, and GSubDetailId4 and GSubDetailId5 are passed through.
                if (ReceiptStock.Sanad.GSanadID != new Guid())
                {
                    SanadradData.DeleteBySanadID(ReceiptStock.GSanadID, SqlCon, SqlTran, DatabaseName);
                    GlobalValueModel global = ReceiptStockDAL.GetGlobalValue(ReceiptStock.FinancialYear, SqlCon, SqlTran, DatabaseName);
                    TaxVatModel TaxVat = TaxVatDAL.SelectByDate(ReceiptStock.ReceiptStockDate, SqlCon, SqlTran, DatabaseName);
                    KalaDAL.SaveReceiveSanad_ForTransfer(ReceiptStock, (byte)OperationKind.RecieptStock, ReceiptStock.GCreatedBy, global, TaxVat, GSubDetailId4, GSubDetailId5, SqlCon, SqlTran, DatabaseName);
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

            return _result;

        }
        /// <summary>
        /// Passes the model and SentStatusCode to ReceiptStockDAL.UpdateSentStatus with no
        /// transaction of its own.
        /// </summary>
        public void UpdateSentStatus(ReceiptStockModel ReceiptStock, int SentStatusCode, string DatabaseName = "")
        {
            ReceiptStockDAL.UpdateSentStatus(ReceiptStock, SentStatusCode, null, null, DatabaseName);
        }
    }
}
