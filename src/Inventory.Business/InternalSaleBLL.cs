/*
 * Records internal sales between two branches' inventories and writes their stock movements,
 * serial movements and an accounting voucher. Insert and Update run inside one SQL transaction.
 * They save the sale header and its TakmilDetail records, then build one outgoing stock row at the
 * source inventory and one incoming row at the destination for each item with positive quantity.
 * They move the serials the same way and finally call SaveSanadInternalSale to build or remove the
 * voucher. Delete removes the voucher, TakmilDetail records and serials before the sale, also in
 * one transaction, while Select and the lookups read without one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections.Generic;
using Inventory.Data;
using Inventory.Entity;
using UserAccess.Data;
using JalnovoAccData;
using JalnovoAccModel;
using DpaConnectionManager = Inventory.Data.DorsanexConnectionManager;
using BuyAndSale.Data;

namespace Inventory.Business
{
    /// <summary>
    /// Marked as a DataObject so design-time data source tools can list it. The class holds no
    /// state, and each write method opens its own connection for the given DatabaseName and closes
    /// it before returning or rethrowing.
    /// </summary>
    [DataObject]
    public class InternalSaleBLL
    {
        public InternalSaleBLL()
        {
        }

        #region       [ Public Methods ]
        /// <summary>
        /// Returns the Guid produced by InternalSaleDAL.Insert. That id is also written back into
        /// InternalSale.GInternalSaleId, into each saved item's GInternalSaleId and
        /// GInternalSaleItemId, and into the TakmilDetail GOperIDs, so the caller's model carries
        /// the stored ids afterwards. MasterTakmilDetail, LstInternalSaleItems, each item's
        /// TakmilDetail and each item's LstSerials are dereferenced, so a null there throws and the
        /// transaction rolls back.
        /// </summary>
        public Guid Insert(InternalSaleModel InternalSale, string DatabaseName = "")
        {
            Guid result;
            // BeginTransaction needs an open connection, so GetConnection has to return one. Every
            // DAL call below shares this connection and transaction, so the whole sale commits or
            // rolls back as a unit.
            SqlConnection sqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction sqlTran = sqlCon.BeginTransaction();
            try
            {

                // The header is inserted first because its new Guid is the parent key for the
                // TakmilDetail rows, items, stock rows, serials and voucher written afterwards.
                result = InternalSaleDAL.Insert(InternalSale, sqlCon, sqlTran, DatabaseName);
                InternalSale.GInternalSaleId = result;
                // TakmilDetail rows already keyed by the sale id are removed before the master
                // detail is stamped with that id and inserted.
                BuyAndSale.Data.TakmilDetailDAL.Delete(InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                InternalSale.MasterTakmilDetail.GOperID = InternalSale.GInternalSaleId;
                BuyAndSale.Data.TakmilDetailDAL.Insert(InternalSale.MasterTakmilDetail, sqlCon, sqlTran, DatabaseName);
                List<SanadKalaEntity> Lst = new List<SanadKalaEntity>();
                SanadKalaEntity sanadKalaEntity;
                // Each item with Quantityv1 above zero yields two SanadKala rows, both with
                // OperKind 144 and the sale's id, number and date. For Quantityv1 5, one row at
                // GFromInvId has Sadere 5 and TotalPrice BuyQfPrice, and one row at GToInvId has
                // Varede 5 and TotalPrice SaleQfPrice. Secondary-unit quantities are split the
                // same way.
                foreach (InternalSaleItemsModel item in InternalSale.LstInternalSaleItems)
                {
                    // The item's old TakmilDetail is deleted before the quantity check, so an item
                    // with zero or negative quantity loses its detail row and is not saved again.
                    BuyAndSale.Data.TakmilDetailDAL.Delete(item.GInternalSaleItemId, sqlCon, sqlTran, DatabaseName);
                    if (item.Quantityv1 <= 0)
                        continue;
                    item.GInternalSaleId = result;
                    // The id returned by the insert replaces whatever id the item carried, and
                    // that new id then keys the item's TakmilDetail.
                    item.GInternalSaleItemId = InternalSaleItemsDAL.Insert(item, sqlCon, sqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GInternalSaleItemId;
                    BuyAndSale.Data.TakmilDetailDAL.Insert(item.TakmilDetail, sqlCon, sqlTran, DatabaseName);
                    sanadKalaEntity = new SanadKalaEntity();
                    sanadKalaEntity.FinancialYear = InternalSale.FinancialYear;
                    sanadKalaEntity.GInvID = InternalSale.GFromInvId;
                    sanadKalaEntity.GKalaID = item.GKalaID;
                    sanadKalaEntity.OperDate = InternalSale.InternalSaleDate;
                    sanadKalaEntity.OperID = InternalSale.InternalSaleID;
                    sanadKalaEntity.GOperID = InternalSale.GInternalSaleId;
                    sanadKalaEntity.OperKind = 144;
                    sanadKalaEntity.OperNo = InternalSale.InternalSaleNo;
                    sanadKalaEntity.OtherCost = 0.0m;
                    sanadKalaEntity.Sadere = item.Quantityv1;
                    sanadKalaEntity.UnitPrice = item.UnitPrice;
                    sanadKalaEntity.TotalPrice = item.BuyQfPrice;
                    sanadKalaEntity.Varede = 0.0m;
                    sanadKalaEntity.SecUnitSadere = item.SecUnitQuantity;
                    sanadKalaEntity.SecUnitVarede = 0.0m;
                    sanadKalaEntity.GKalaSecUnitID = item.GKalaSecUnitID;
                    sanadKalaEntity.Descript = item.InternalSaleItemsDesc;
                    // Order and tracking numbers go on the outgoing row only when SRFromInv is
                    // set; otherwise they are stored as empty strings. The incoming row applies
                    // the same rule using SRToInv.
                    if (InternalSale.SRFromInv)
                    {
                        sanadKalaEntity.SefareshNo = item.SefareshNo;
                        sanadKalaEntity.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        sanadKalaEntity.SefareshNo = "";
                        sanadKalaEntity.RadyabiNo = "";
                    }
                    Lst.Add(sanadKalaEntity);
                    // A new entity is needed for the incoming row because the previous instance is
                    // already in Lst; reusing it would overwrite the outgoing row's values.
                    sanadKalaEntity = new SanadKalaEntity();
                    sanadKalaEntity.FinancialYear = InternalSale.FinancialYear;
                    sanadKalaEntity.GInvID = InternalSale.GToInvId;
                    sanadKalaEntity.GKalaID = item.GKalaID;
                    sanadKalaEntity.OperDate = InternalSale.InternalSaleDate;
                    sanadKalaEntity.OperID = InternalSale.InternalSaleID;
                    sanadKalaEntity.GOperID = InternalSale.GInternalSaleId;
                    sanadKalaEntity.OperKind = 144;
                    sanadKalaEntity.OperNo = InternalSale.InternalSaleNo;
                    sanadKalaEntity.OtherCost = 0.0m;
                    sanadKalaEntity.Sadere = 0.0m;
                    sanadKalaEntity.UnitPrice = item.UnitPrice;
                    sanadKalaEntity.TotalPrice = item.SaleQfPrice;
                    sanadKalaEntity.Varede = item.Quantityv1;
                    sanadKalaEntity.SecUnitSadere = 0.0m;
                    sanadKalaEntity.SecUnitVarede = item.SecUnitQuantity;
                    sanadKalaEntity.GKalaSecUnitID = item.GKalaSecUnitID;
                    sanadKalaEntity.Descript = item.InternalSaleItemsDesc;
                    if (InternalSale.SRToInv)
                    {
                        sanadKalaEntity.SefareshNo = item.SefareshNo;
                        sanadKalaEntity.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        sanadKalaEntity.SefareshNo = "";
                        sanadKalaEntity.RadyabiNo = "";
                    }
                    Lst.Add(sanadKalaEntity);
                }

                // All serial rows of operation 144 for this sale are cleared before the per-item
                // serials are written again.
                SerialDAL.DeleteByOperation(InternalSale.GInternalSaleId, (byte)144, sqlCon, sqlTran, DatabaseName);
                // Serials are written for every item in the list, including those skipped above
                // for a non-positive quantity.
                foreach (var item in InternalSale.LstInternalSaleItems)
                {
                    // The first pass stores the serials with the Sadere and GInvID they arrive
                    // with.
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)144, InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                    // The serial objects are then changed in place into incoming entries at
                    // GToInvId and stored a second time: Varede takes the old Sadere and Sadere
                    // becomes 0. The caller's serial lists keep these changed values after the
                    // method returns.
                    foreach (KalaSerialModel serial in item.LstSerials)
                    {
                        serial.Varede = serial.Sadere;
                        serial.GInvID = InternalSale.GToInvId;
                        serial.Sadere = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)144, InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                }

                // Stock rows are inserted only after every item has been processed, and the same
                // list then feeds the order-point update.
                SanadKalaData.InsertSanadKala_Guid(Lst, sqlCon, sqlTran, DatabaseName);
                KalaOrderPointDAL.UpdateFromSanadKala(Lst, sqlCon, sqlTran, DatabaseName);
                // The voucher is built last, once the sale id and items are final;
                // SaveSanadInternalSale also stores the voucher id on the sale.
                SaveSanadInternalSale(InternalSale, sqlCon, sqlTran, DatabaseName);
                sqlTran.Commit();
                sqlTran = null;
                DpaConnectionManager.CloseConnection(sqlCon, sqlTran);

            }
            catch
            {
                // Any failure above undoes every write made through this transaction. The
                // connection is then closed and the original exception rethrown with its stack
                // trace intact.
                sqlTran.Rollback();
                sqlTran = null;
                DpaConnectionManager.CloseConnection(sqlCon, sqlTran);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Loads the stored header by the argument's GInternalSaleId and attaches its items. Only
        /// that id is read from the argument, and a null argument returns null.
        /// </summary>
        public InternalSaleModel Select(InternalSaleModel InternalSale, string DatabaseName = "")
        {
            if (InternalSale != null)
            {
                InternalSaleModel model = new InternalSaleModel();
                model = InternalSaleDAL.Select(InternalSale.GInternalSaleId, DatabaseName: DatabaseName);
                model.LstInternalSaleItems = InternalSaleItemsDAL.SelectByGInternalSaleId(model.GInternalSaleId, DatabaseName: DatabaseName);
                return model;
            }
            else
                return null;
        }

        public List<InternalSaleModel> SelectAll(string DatabaseName = "")
        {
            return InternalSaleDAL.SelectAll(DatabaseName: DatabaseName);
        }
        /// <summary>
        /// Removes the voucher rows and header, the master and item TakmilDetail rows, the
        /// operation-144 serials and finally the sale itself, all in one transaction. GSanadId and
        /// the item ids are taken as they stand on the passed model, so item TakmilDetails are
        /// found only for items present in LstInternalSaleItems.
        /// </summary>
        public void Delete(InternalSaleModel InternalSale, byte OperKind, string DatabaseName = "")
        {
            SqlConnection sqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction sqlTran = sqlCon.BeginTransaction();
            try
            {
                // Voucher rows are deleted before the voucher header that owns them, and
                // GLastUpDatedBy is passed along with the header delete.
                SanadradData.DeleteBySanadID(InternalSale.GSanadId, sqlCon, sqlTran, DatabaseName);
                SanadData.Delete(InternalSale.GSanadId, InternalSale.GLastUpDatedBy, sqlCon, sqlTran, DatabaseName);
                BuyAndSale.Data.TakmilDetailDAL.Delete(InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                foreach (var item in InternalSale.LstInternalSaleItems)
                {
                    BuyAndSale.Data.TakmilDetailDAL.Delete(item.GInternalSaleItemId, sqlCon, sqlTran, DatabaseName);
                }
                SerialDAL.DeleteByOperation(InternalSale.GInternalSaleId, (byte)144, sqlCon, sqlTran, DatabaseName);
                // The sale header goes last, after every record that refers to its id; OperKind is
                // handed through unchanged.
                InternalSaleDAL.Delete(InternalSale, OperKind, sqlCon, sqlTran, DatabaseName);
                sqlTran.Commit();
                sqlTran = null;
                DpaConnectionManager.CloseConnection(sqlCon, sqlTran);
            }
            catch
            {
                sqlTran.Rollback();
                sqlTran = null;
                DpaConnectionManager.CloseConnection(sqlCon, sqlTran);
                throw;
            }
        }
        /// <summary>
        /// Returns true only when the scalar parses to 1, so 1 gives true and 0 gives false. A null
        /// result gives false, and a non-numeric result makes int.Parse throw FormatException.
        /// </summary>
        internal bool SelectByGFromInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            object obj = InternalSaleDAL.SelectByGFromInvIDTop(Inv.GInvID, DatabaseName: DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same test as SelectByGFromInvIDTop, run through InternalSaleDAL.SelectByGToInvIDTop for
        /// the given inventory.
        /// </summary>
        internal bool SelectByGToInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            object obj = InternalSaleDAL.SelectByGToInvIDTop(Inv.GInvID, DatabaseName: DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        public List<InternalSaleModel> SelectAllByFinancialYear(int FinancialYear, Guid GuCode, string DatabaseName = "")
        {

            return InternalSaleDAL.SelectAllByFinancialYear(FinancialYear, GuCode, DatabaseName: DatabaseName);
        }
        /// <summary>
        /// Writes only the approval fields for the sale id, outside any transaction; exceptions
        /// reach the caller unchanged.
        /// </summary>
        public void UpdateForOK(InternalSaleModel InternalSale, string DatabaseName = "")
        {
            try
            {

                InternalSaleDAL.UpdateForOK(InternalSale.GInternalSaleId, InternalSale.GOkBy, InternalSale.OkDate, InternalSale.FinalStatusCode, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Rebuilds a stored sale rather than patching it. After updating the header, it deletes
        /// all item rows and the operation-144 stock rows for the sale id. It then reinserts items,
        /// TakmilDetails, stock rows and serials from the model as Insert does, and rebuilds the
        /// voucher. Items therefore get new GInternalSaleItemId values on every update.
        /// </summary>
        public void Update(InternalSaleModel InternalSale, string DatabaseName = "")
        {
            SqlConnection sqlCon = DpaConnectionManager.GetConnection(DatabaseName);
            SqlTransaction sqlTran = sqlCon.BeginTransaction();
            try
            {
                InternalSaleDAL.Update(InternalSale, sqlCon, sqlTran, DatabaseName);
                BuyAndSale.Data.TakmilDetailDAL.Delete(InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                InternalSale.MasterTakmilDetail.GOperID = InternalSale.GInternalSaleId;
                BuyAndSale.Data.TakmilDetailDAL.Insert(InternalSale.MasterTakmilDetail, sqlCon, sqlTran, DatabaseName);
                // Item rows and stock rows are removed before the loop, so the loop can insert the
                // current list without leaving earlier lines behind.
                InternalSaleItemsDAL.DeleteByGInternalSaleId(InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                SanadKalaData.DeleteSanadKalaByGOperID(InternalSale.GInternalSaleId, (byte)144, sqlCon, sqlTran, DatabaseName);
                List<SanadKalaEntity> Lst = new List<SanadKalaEntity>();
                SanadKalaEntity sanadKalaEntity;
                foreach (InternalSaleItemsModel item in InternalSale.LstInternalSaleItems)
                {
                    // Deletion uses the item id the model carries from its last load, clearing the
                    // old TakmilDetail before the item is reinserted under a new id.
                    BuyAndSale.Data.TakmilDetailDAL.Delete(item.GInternalSaleItemId, sqlCon, sqlTran, DatabaseName);
                    if (item.Quantityv1 <= 0)
                        continue;
                    item.GInternalSaleId = InternalSale.GInternalSaleId;
                    item.GInternalSaleItemId = InternalSaleItemsDAL.Insert(item, sqlCon, sqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GInternalSaleItemId;
                    BuyAndSale.Data.TakmilDetailDAL.Insert(item.TakmilDetail, sqlCon, sqlTran, DatabaseName);
                    sanadKalaEntity = new SanadKalaEntity();
                    sanadKalaEntity.FinancialYear = InternalSale.FinancialYear;
                    sanadKalaEntity.GInvID = InternalSale.GFromInvId;
                    sanadKalaEntity.GKalaID = item.GKalaID;
                    sanadKalaEntity.OperDate = InternalSale.InternalSaleDate;
                    sanadKalaEntity.OperID = InternalSale.InternalSaleID;
                    sanadKalaEntity.GOperID = InternalSale.GInternalSaleId;
                    sanadKalaEntity.OperKind = 144;
                    sanadKalaEntity.OperNo = InternalSale.InternalSaleNo;
                    sanadKalaEntity.OtherCost = 0.0m;
                    sanadKalaEntity.Sadere = item.Quantityv1;
                    sanadKalaEntity.UnitPrice = item.UnitPrice;
                    sanadKalaEntity.TotalPrice = item.BuyQfPrice;
                    sanadKalaEntity.Varede = 0.0m;
                    sanadKalaEntity.SecUnitSadere = item.SecUnitQuantity;
                    sanadKalaEntity.SecUnitVarede = 0.0m;
                    sanadKalaEntity.GKalaSecUnitID = item.GKalaSecUnitID;
                    sanadKalaEntity.Descript = item.InternalSaleItemsDesc;
                    if (InternalSale.SRFromInv)
                    {
                        sanadKalaEntity.SefareshNo = item.SefareshNo;
                        sanadKalaEntity.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        sanadKalaEntity.SefareshNo = "";
                        sanadKalaEntity.RadyabiNo = "";
                    }
                    Lst.Add(sanadKalaEntity);
                    sanadKalaEntity = new SanadKalaEntity();
                    sanadKalaEntity.FinancialYear = InternalSale.FinancialYear;
                    sanadKalaEntity.GInvID = InternalSale.GToInvId;
                    sanadKalaEntity.GKalaID = item.GKalaID;
                    sanadKalaEntity.OperDate = InternalSale.InternalSaleDate;
                    sanadKalaEntity.OperID = InternalSale.InternalSaleID;
                    sanadKalaEntity.GOperID = InternalSale.GInternalSaleId;
                    sanadKalaEntity.OperKind = 144;
                    sanadKalaEntity.OperNo = InternalSale.InternalSaleNo;
                    sanadKalaEntity.OtherCost = 0.0m;
                    sanadKalaEntity.Sadere = 0.0m;
                    sanadKalaEntity.UnitPrice = item.UnitPrice;
                    sanadKalaEntity.TotalPrice = item.SaleQfPrice;
                    sanadKalaEntity.Varede = item.Quantityv1;
                    sanadKalaEntity.SecUnitSadere = 0.0m;
                    sanadKalaEntity.SecUnitVarede = item.SecUnitQuantity;
                    sanadKalaEntity.GKalaSecUnitID = item.GKalaSecUnitID;
                    sanadKalaEntity.Descript = item.InternalSaleItemsDesc;
                    if (InternalSale.SRToInv)
                    {
                        sanadKalaEntity.SefareshNo = item.SefareshNo;
                        sanadKalaEntity.RadyabiNo = item.RadyabiNo;
                    }
                    else
                    {
                        sanadKalaEntity.SefareshNo = "";
                        sanadKalaEntity.RadyabiNo = "";
                    }
                    Lst.Add(sanadKalaEntity);
                }

                // Serial handling matches Insert: clear by operation, then store each item's
                // serials once as given and once after turning them into incoming entries at
                // GToInvId.
                SerialDAL.DeleteByOperation(InternalSale.GInternalSaleId, (byte)144, sqlCon, sqlTran, DatabaseName);
                foreach (var item in InternalSale.LstInternalSaleItems)
                {
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)144, InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                    foreach (KalaSerialModel serial in item.LstSerials)
                    {
                        serial.Varede = serial.Sadere;
                        serial.GInvID = InternalSale.GToInvId;
                        serial.Sadere = 0;
                    }
                    SerialDAL.InsertByKalaSerial(item.LstSerials, (byte)144, InternalSale.GInternalSaleId, sqlCon, sqlTran, DatabaseName);
                }

                SanadKalaData.InsertSanadKala_Guid(Lst, sqlCon, sqlTran, DatabaseName);
                KalaOrderPointDAL.UpdateFromSanadKala(Lst, sqlCon, sqlTran, DatabaseName);
                // Runs after the stock rows are saved. If it throws, for example on a malformed
                // account id in the settings row, the whole update rolls back.
                SaveSanadInternalSale(InternalSale, sqlCon, sqlTran, DatabaseName);
                sqlTran.Commit();
                sqlTran = null;
                DpaConnectionManager.CloseConnection(sqlCon, sqlTran);

            }
            catch
            {
                sqlTran.Rollback();
                sqlTran = null;
                DpaConnectionManager.CloseConnection(sqlCon, sqlTran);
                throw;
            }
        }
        #endregion

        #region       [ Private Methods ]
        /// <summary>
        /// Builds the voucher from two totals: SellerFromPrice, the sum of every item's BuyQfPrice,
        /// and SellerToPrice, the sum of SaleQfPrice. If both are zero, the existing voucher is
        /// deleted and the sale's voucher id cleared. Otherwise the header is filled, rows are
        /// added by the rules below, and the id returned by SanadData.Insert is saved on the sale.
        /// It runs inside the caller's transaction and never commits.
        /// </summary>
        private void SaveSanadInternalSale(InternalSaleModel InternalSale, SqlConnection sqlCon, SqlTransaction sqlTran, string databaseName)
        {
            // Organisation settings supply the internal control buy and sale accounts, and the two
            // branches supply the sub-detail ids used on those rows.
            OrganDescModel modOD = OrganDescDAL.Select(sqlCon, sqlTran, databaseName);
            BuyAndSale.Entity.BranchesModel modTobranch = BuyAndSale.Data.BranchesDAL.Select(InternalSale.GToBranchId, sqlCon, sqlTran, databaseName);
            BuyAndSale.Entity.BranchesModel modFrombranch = BuyAndSale.Data.BranchesDAL.Select(InternalSale.GFromBranchId, sqlCon, sqlTran, databaseName);
            // An existing voucher is reused when GSanadId finds one; otherwise a fresh model is
            // filled.
            SanadModel modSanad = SanadData.Select(InternalSale.GSanadId, sqlCon, sqlTran, databaseName);
            if (modSanad == null)
                modSanad = new SanadModel();
            decimal SellerFromPrice = 0, SellerToPrice=0;
            // Totals include every item in the list, even those with non-positive quantity that
            // got no stock rows. Items with BuyQfPrice 100 and 50 and SaleQfPrice 120 and 60 give
            // SellerFromPrice 150 and SellerToPrice 180.
            foreach (InternalSaleItemsModel item in InternalSale.LstInternalSaleItems)
            {
                SellerFromPrice += item.BuyQfPrice;
                SellerToPrice += item.SaleQfPrice;
            }
            // Only an exact zero on both totals drops the voucher; a negative total still takes
            // the else branch.
            if(SellerFromPrice==0 && SellerToPrice==0)
            {
                SanadradData.DeleteBySanadID(modSanad.GSanadID, sqlCon, sqlTran, databaseName);
                SanadData.Delete(modSanad.GSanadID, InternalSale.GLastUpDatedBy, sqlCon, sqlTran, databaseName);
                // The sale is left with Guid.Empty as its voucher id, and that value is written
                // back so the stored sale matches the model.
                InternalSale.GSanadId = new Guid();
                InternalSaleDAL.UpdateSanad(InternalSale, sqlCon, sqlTran, databaseName);
            }
            else
            {
                modSanad.CreatedBy = InternalSale.GCreatedBy;
                modSanad.CreatedDate = InternalSale.CreatedDate;
                modSanad.FinancialYear = InternalSale.FinancialYear;                
                modSanad.GCompanyID = InternalSale.GCompanyID;
                modSanad.GOperID = InternalSale.GInternalSaleId;
                modSanad.LastUpdatedBy = InternalSale.GLastUpDatedBy;
                modSanad.LastUpdatedDate = InternalSale.LastUpdatedDate;
                modSanad.OkBy = new Guid();
                modSanad.OkDate = "";
                modSanad.OperKind = (byte)144;
                modSanad.SanadDate = InternalSale.InternalSaleDate;
                modSanad.SanadDesc = "فروش داخلی شعب - " + InternalSale.Description;
                modSanad.SanadNo = InternalSale.SanadNo;
                modSanad.SanadNote1 = "";
                modSanad.SanadNote2 = "";
                modSanad.SanadNote3 = "";
                modSanad.SanadTime = "";
                // Status starts as "0" and is changed to "9" further down when no earning or cost
                // settings row exists for the year.
                modSanad.Status = "0";
                // Both inventories are loaded for their account and sub-detail ids, used on the
                // destination debit row and the source credit row.
                InvModel modFromInv =InvDAL.Select(InternalSale.GFromInvId, sqlCon, sqlTran, databaseName);
                InvModel modToInv =InvDAL.Select(InternalSale.GToInvId, sqlCon, sqlTran, databaseName);
                // Rows are rebuilt from an empty list on every call, so rows of a reused voucher
                // are not carried over in the model.
                modSanad.lstSanadrad = new List<SanadradModel>();


                //نرخ
                if (SellerToPrice > 0)
                {
                    //  بدهکار حسابهای اشخاص
                    SanadradModel modSanadradT = null;
                    // With SellerToPrice 180, three rows are added. One debits 180 on the
                    // destination inventory's account. One debits 180 on the internal control buy
                    // account with GBuyerId and the destination branch sub-detail. One credits 180
                    // on the internal control sale account with GSellerId and the source branch
                    // sub-detail.
                    modSanadradT = new SanadradModel();
                    modSanadradT.AccKind = 1;
                    modSanadradT.Credit = 0;
                    modSanadradT.CreditCurrency = 0;
                    modSanadradT.CurrencyPrice = 0;
                    modSanadradT.CurrencyRate = 0;
                    modSanadradT.Debit = SellerToPrice;
                    modSanadradT.DebitCurrency = 0;
                    modSanadradT.Description = "فروش داخلی شعب - از " + InternalSale.FromBranchName + " به " + InternalSale.ToBranchName;
                    modSanadradT.GAccID = modToInv.GAccID;
                    modSanadradT.GSubDetailID = modToInv.GTafzilID;
                    modSanadradT.GSubDetailID5 = modToInv.GTafzilID5;
                    modSanadradT.GSubDetailID6 = modToInv.GTafzilID6;
                    modSanadradT.GSubDetailIDVAT = new Guid();
                    modSanadradT.MashmolKind = (byte)(0);//مشمول مالیات
                    modSanadradT.VatKind = 0; //موضوع مالیات بر ارز
                    modSanadradT.GSanadID = new Guid();
                    modSanad.lstSanadrad.Add(modSanadradT);


                    modSanadradT = new SanadradModel();
                    modSanadradT.AccKind = 1;
                    modSanadradT.Credit = 0;
                    modSanadradT.CreditCurrency = 0;
                    modSanadradT.CurrencyPrice = 0;
                    modSanadradT.CurrencyRate = 0;
                    modSanadradT.Debit = SellerToPrice;
                    modSanadradT.DebitCurrency = 0;
                    modSanadradT.Description = "فروش داخلی شعب - از " + InternalSale.FromBranchName + " به " + InternalSale.ToBranchName;
                    modSanadradT.GAccID = modOD.InternalControlBuyId;
                    modSanadradT.GSubDetailID = InternalSale.GBuyerId;
                    modSanadradT.GSubDetailID5 = modTobranch.GSubDetailID;
                    modSanadradT.GSubDetailID6 = new Guid();
                    modSanadradT.GSubDetailIDVAT = new Guid();
                    modSanadradT.MashmolKind = (byte)(0);//مشمول مالیات
                    modSanadradT.VatKind = 0; //موضوع مالیات بر ارز
                    modSanadradT.GSanadID = new Guid();
                    modSanad.lstSanadrad.Add(modSanadradT);

                    modSanadradT = new SanadradModel();
                    modSanadradT.AccKind = 1;
                    modSanadradT.Credit = SellerToPrice;
                    modSanadradT.CreditCurrency = 0;
                    modSanadradT.CurrencyPrice = 0;
                    modSanadradT.CurrencyRate = 0;
                    modSanadradT.Debit = 0;
                    modSanadradT.DebitCurrency = 0;
                    modSanadradT.Description = "فروش داخلی شعب - از " + InternalSale.FromBranchName + " به " + InternalSale.ToBranchName;
                    modSanadradT.GAccID = modOD.InternalControlSaleId;
                    modSanadradT.GSubDetailID = InternalSale.GSellerId;
                    modSanadradT.GSubDetailID5 = modFrombranch.GSubDetailID;
                    modSanadradT.GSubDetailID6 = new Guid();
                    modSanadradT.GSubDetailIDVAT = new Guid();
                    modSanadradT.MashmolKind = (byte)(0);//مشمول مالیات
                    modSanadradT.VatKind = 0; //موضوع مالیات بر ارز
                    modSanadradT.GSanadID = new Guid();
                    modSanad.lstSanadrad.Add(modSanadradT);

                }

                //بها
                if (SellerFromPrice > 0)
                {

                    // With SellerFromPrice 150, one row credits 150 to the source inventory's
                    // account and its sub-details; a total of zero or below adds nothing here.
                    SanadradModel modSanadradF1 = null;
                    modSanadradF1 = new SanadradModel();
                    modSanadradF1.AccKind = 1;
                    modSanadradF1.Credit = SellerFromPrice;
                    modSanadradF1.CreditCurrency = 0;
                    modSanadradF1.CurrencyPrice = 0;
                    modSanadradF1.CurrencyRate = 0;
                    modSanadradF1.Debit = 0;
                    modSanadradF1.DebitCurrency = 0;
                    modSanadradF1.Description = "فروش داخلی شعب - از " + InternalSale.FromBranchName + " به " + InternalSale.ToBranchName;
                    modSanadradF1.GAccID = modFromInv.GAccID;
                    modSanadradF1.GSubDetailID = modFromInv.GTafzilID;
                    modSanadradF1.GSubDetailID5 = modFromInv.GTafzilID5;
                    modSanadradF1.GSubDetailID6 = modFromInv.GTafzilID6;
                    modSanadradF1.GSubDetailIDVAT = new Guid();
                    modSanadradF1.MashmolKind = (byte)(0);//مشمول مالیات
                    modSanadradF1.VatKind = 0; //موضوع مالیات بر ارز
                    modSanadradF1.GSanadID = new Guid();
                    modSanad.lstSanadrad.Add(modSanadradF1);


                }

                //سایر هزینه و در آمد برای تفاوت قیمت خرید و فروش
                if(SellerFromPrice!=SellerToPrice)
                {
                    // Earning and cost account settings are read for the sale's financial year,
                    // and only the first row of the first table is used.
                    DataSet dsCC = CalcCostDAL.GetEarnCostGlobalValue(InternalSale.FinancialYear, sqlCon, sqlTran, databaseName);
                    // Without such a row, no difference row is added and Status becomes "9", but
                    // the voucher is still inserted below.
                    if (dsCC != null && dsCC.Tables.Count > 0 && dsCC.Tables[0].Rows.Count > 0)
                    {
                        DataTable dtCC = dsCC.Tables[0];
                        DataRow dr = dtCC.Rows[0];
                        SanadradModel modSanadradF = new SanadradModel();
                        // A positive difference credits the earned account: SellerToPrice 180
                        // against SellerFromPrice 150 gives a credit of 30. Otherwise the cost
                        // account is debited, so 180 against 200 gives a debit of 20.
                        if (SellerToPrice - SellerFromPrice > 0)
                        {
                            modSanadradF.GAccID = new Guid(dr["GEarnedAccID"].ToString());
                            modSanadradF.GSerialID = new Guid();
                            // Each sub-detail level takes the source branch's sub-detail when its
                            // flag column equals 2, and otherwise the Guid stored in the settings
                            // row. int.Parse and the Guid constructor throw on empty or malformed
                            // values, which makes the caller roll back.
                            if (int.Parse(dr["EarnedSubDetail4"].ToString()) == 2)
                                modSanadradF.GSubDetailID = modFrombranch.GSubDetailID;
                            else
                                modSanadradF.GSubDetailID = new Guid(dr["GEarnedSubDetailId"].ToString());

                            if (int.Parse(dr["EarnedSubDetail5"].ToString()) == 2)
                                modSanadradF.GSubDetailID5 = modFrombranch.GSubDetailID;
                            else
                                modSanadradF.GSubDetailID5 = new Guid(dr["GEarnedSubDetailId5"].ToString());

                            if (int.Parse(dr["EarnedSubDetail6"].ToString()) == 2)
                                modSanadradF.GSubDetailID6 = modFrombranch.GSubDetailID;
                            else
                                modSanadradF.GSubDetailID6 = new Guid(dr["GEarnedSubDetailId6"].ToString());

                            modSanadradF.Credit = SellerToPrice - SellerFromPrice;
                            modSanadradF.Debit = 0;
                            modSanadradF.CurrencyPrice = 0;
                            modSanadradF.CurrencyRate = 0;
                            modSanadradF.GCurrencyTypeID = new Guid();
                            modSanadradF.CurrencyTypeName = "";
                            modSanadradF.Description = "سایر درآمدهای ناشی از فروش داخلی از " + InternalSale.FromBranchName + " به " + InternalSale.ToBranchName;
                            modSanadradF.PriceType = 0;// سرفصل های تعدیل ارزی
                            modSanadradF.GSanadID = new Guid();
                        }
                        else
                        {
                            // The cost side applies the same flag rule to the Cost columns, again
                            // taking the source branch's sub-detail when a flag is 2.
                            modSanadradF.GAccID = new Guid(dr["GCostAccID"].ToString());
                            modSanadradF.GSerialID = new Guid();
                            if (int.Parse(dr["CostSubDetail4"].ToString()) == 2)
                                modSanadradF.GSubDetailID = modFrombranch.GSubDetailID;
                            else
                                modSanadradF.GSubDetailID = new Guid(dr["GCostSubDetailId"].ToString());

                            if (int.Parse(dr["CostSubDetail5"].ToString()) == 2)
                                modSanadradF.GSubDetailID5 = modFrombranch.GSubDetailID;
                            else
                                modSanadradF.GSubDetailID5 = new Guid(dr["GCostSubDetailId5"].ToString());

                            if (int.Parse(dr["CostSubDetail6"].ToString()) == 2)
                                modSanadradF.GSubDetailID6 = modFrombranch.GSubDetailID;
                            else
                                modSanadradF.GSubDetailID6 = new Guid(dr["GCostSubDetailId6"].ToString());

                            modSanadradF.Credit = 0;
                            modSanadradF.Debit = SellerFromPrice - SellerToPrice;
                            modSanadradF.CurrencyPrice = 0;
                            modSanadradF.CurrencyRate = 0;
                            modSanadradF.GCurrencyTypeID = new Guid();
                            modSanadradF.CurrencyTypeName = "";
                            modSanadradF.Description = "سایر هزینه های ناشی از فروش داخلی از " + InternalSale.FromBranchName + " به " + InternalSale.ToBranchName;
                            modSanadradF.PriceType = 0;// سرفصل های تعدیل ارزی
                            modSanadradF.GSanadID = new Guid();
                        }      
                        modSanad.lstSanadrad.Add(modSanadradF);

                    }
                    else
                        modSanad.Status = "9"; //عدم درج سند بدلیل عدم درج مشخصات حسابهای معین
                }
                // The returned voucher id replaces GSanadId on the sale and is then persisted, so
                // the sale points at the voucher written in this call.
                InternalSale.GSanadId = SanadData.Insert(modSanad, sqlCon, sqlTran, databaseName);
                InternalSaleDAL.UpdateSanad(InternalSale, sqlCon, sqlTran, databaseName);
            }
        }
        #endregion

        #region       [ Public Static Methods ]
        #endregion
    }
}
