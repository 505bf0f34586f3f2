/*
 * Writes stock bills together with their items and the TakmilDetail rows attached to both. Insert,
 * Update and Delete share one connection and SqlTransaction across BillStockDAL, BillStockItemDAL
 * and the BuyAndSale TakmilDetailDAL, committing once at the end and rolling back and rethrowing
 * on any exception. Each TakmilDetail row is tied to its owner through GOperID, so the owner's key
 * must exist before that row is written. The owner is the bill for MasterTakmilDetail and the item
 * for an item's TakmilDetail. New keys are written back into the passed models, so callers see
 * them after Insert or Update. Select and SelectAll are plain pass-through reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Transactions;
using DORSANEX.CommonLibrary.RegistryReader;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class BillStockBLL
    {
        public BillStockBLL()
        {
        }

        public System.Guid Insert(BillStockModel BillStock, string DatabaseName = "")
        {
            Guid outGuid = new Guid();
            SqlConnection Con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction tran = Con.BeginTransaction();
            try
            {
                outGuid = BillStockDAL.Insert(BillStock, Con, tran, DatabaseName);
                // The bill's own key becomes the operation key of its master TakmilDetail, so this
                // can only be set after the bill insert has returned.
                BillStock.MasterTakmilDetail.GOperID = outGuid;
                BuyAndSale.Data.TakmilDetailDAL.Insert(BillStock.MasterTakmilDetail, Con, tran, DatabaseName);
                foreach (BillStockItemModel BillStockItem in BillStock.LstBillStockItem)
                {
                    BillStockItem.GBillStockID = outGuid;
                    // The new item key is stored back into the model and then reused as the item
                    // TakmilDetail's GOperID on the next line.
                    BillStockItem.GBillStockItemID = BillStockItemDAL.Insert(BillStockItem, Con, tran, DatabaseName: DatabaseName);
                    BillStockItem.TakmilDetail.GOperID = BillStockItem.GBillStockItemID;
                    BuyAndSale.Data.TakmilDetailDAL.Insert(BillStockItem.TakmilDetail, Con, tran, DatabaseName);
                }
                tran.Commit(); tran = null;
                DorsanexConnectionManager.CloseConnection(Con, tran);
            }
            catch
            {
                tran.Rollback(); tran = null;
                DorsanexConnectionManager.CloseConnection(Con, tran);
                throw;
            }
            return outGuid;
        }

        public BillStockModel Select(BillStockModel BillStock, string DatabaseName = "")
        {
            if (BillStock != null)
                return BillStockDAL.Select(BillStock.GBillStockID, DatabaseName: DatabaseName);
            return null;
        }

        public List<BillStockModel> SelectAll(int Year, System.Guid GuCode, int FinalStatusCode, string DatabaseName = "")
        {
            // The filters are forwarded unchanged, with no check done here.
            return BillStockDAL.SelectAll(Year, GuCode, FinalStatusCode, DatabaseName: DatabaseName);
        }

        public void Update(BillStockModel BillStock, string DatabaseName = "")
        {
            SqlConnection Con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction tran = Con.BeginTransaction();
            try
            {
                BillStockDAL.Update(BillStock, Con, tran, DatabaseName);
                // Replaces the master TakmilDetail: the row keyed by the bill is removed, then the
                // model's row is inserted under the same key.
                BuyAndSale.Data.TakmilDetailDAL.Delete(BillStock.GBillStockID, Con, tran, DatabaseName);
                BillStock.MasterTakmilDetail.GOperID = BillStock.GBillStockID;
                BuyAndSale.Data.TakmilDetailDAL.Insert(BillStock.MasterTakmilDetail, Con, tran, DatabaseName);

                // Stored items are read inside the same transaction so that their TakmilDetail
                // rows are removed before the items themselves are deleted.
                foreach (BillStockItemModel BillStockItem in BillStockItemDAL.SelectByGBillStockID(BillStock.GBillStockID, Con, tran, DatabaseName))
                    BuyAndSale.Data.TakmilDetailDAL.Delete(BillStockItem.GBillStockItemID, Con, tran, DatabaseName);
                BillStockItemDAL.DeleteByGBillStockID(BillStock.GBillStockID, Con, tran, DatabaseName);
                foreach (BillStockItemModel BillStockItem in BillStock.LstBillStockItem)
                {
                    // Runs with the item key the model still holds, before the next lines
                    // overwrite it with a new key.
                    BuyAndSale.Data.TakmilDetailDAL.Delete(BillStockItem.GBillStockItemID, Con, tran, DatabaseName);

                    BillStockItem.GBillStockID = BillStock.GBillStockID;
                    // Every item is reinserted, so item keys change on each update, and the model
                    // receives the new key.
                    BillStockItem.GBillStockItemID = BillStockItemDAL.Insert(BillStockItem, Con, tran, DatabaseName: DatabaseName);
                    BillStockItem.TakmilDetail.GOperID = BillStockItem.GBillStockItemID;
                    BuyAndSale.Data.TakmilDetailDAL.Insert(BillStockItem.TakmilDetail, Con, tran, DatabaseName);
                }

                tran.Commit(); tran = null;
                DorsanexConnectionManager.CloseConnection(Con, tran);
            }
            catch
            {
                tran.Rollback(); tran = null;
                DorsanexConnectionManager.CloseConnection(Con, tran);
                throw;
            }
        }

        public void Delete(BillStockModel BillStock, string DatabaseName = "")
        {
            SqlConnection Con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction tran = Con.BeginTransaction();
            try
            {
                BuyAndSale.Data.TakmilDetailDAL.Delete(BillStock.GBillStockID, Con, tran, DatabaseName);
                // Item keys come from the caller's list, not from the database. The list should
                // therefore hold the bill's stored items for their TakmilDetail rows to be
                // removed.
                foreach (BillStockItemModel BillStockItem in BillStock.LstBillStockItem)
                {
                    BuyAndSale.Data.TakmilDetailDAL.Delete(BillStockItem.GBillStockItemID, Con, tran, DatabaseName);
                }
                BillStockItemDAL.DeleteByGBillStockID(BillStock.GBillStockID, Con, tran, DatabaseName);

                // The bill row is deleted last, after everything keyed to it.
                BillStockDAL.Delete(BillStock.GBillStockID, Con, tran, DatabaseName);
                tran.Commit(); tran = null;
                DorsanexConnectionManager.CloseConnection(Con, tran);
            }
            catch
            {
                tran.Rollback(); tran = null;
                DorsanexConnectionManager.CloseConnection(Con, tran);
                throw;
            }
        }

    }
}
