/*
 * Wraps the inventory-record data calls for InvModel. Each method passes the model, or only its
 * GInvID, to a static Data.InvDAL method with null connection and transaction arguments and the
 * optional database name, so each call stands alone with no shared transaction. CanDelete is a
 * separate check: it asks many other business classes whether any of their rows reference this
 * inventory's GInvID. Delete does not call CanDelete itself, so callers that need that guard must
 * run CanDelete first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;
using System.Data;
namespace Inventory.Business 
{
    [System.ComponentModel.DataObject]
    public class InvBLL
    {
        public InvBLL()
        {

        }


        /// <summary>
        /// The new Guid() placeholder is replaced by the DAL result before returning. An exception
        /// from InvDAL.Insert propagates unchanged and nothing is returned.
        /// </summary>
        public Guid Insert(InvModel tblinvModel, string DatabaseName = "")
        {
            Guid result = new Guid();
           result =  Data.InvDAL.Insert( tblinvModel, null, null, DatabaseName);
            return result;
        }

        /// <summary>
        /// A null model returns null without touching the database. Otherwise only GInvID is used
        /// for the lookup, and the argument's other fields are ignored.
        /// </summary>
        public InvModel Select(InvModel tblinvModel, string DatabaseName = "")
        {
            if (tblinvModel != null)
                return Data.InvDAL.Select(tblinvModel.GInvID, null, null, DatabaseName);
            else
                return null;
        }

        /// <summary>
        /// GuCode is forwarded as the only filter; how it narrows the rows is decided by
        /// InvDAL.SelectAll.
        /// </summary>
        public List<InvModel> SelectAll(Guid GuCode, string DatabaseName = "")
        {
            return Data.InvDAL.SelectAll(GuCode, null, null, DatabaseName);
        }

        public void Update(InvModel tblinvModel, string DatabaseName = "")
        {
            Data.InvDAL.Update( tblinvModel, null, null, DatabaseName);
        }
        /// <summary>
        /// Checks references one class at a time and returns false at the first probe that reports
        /// a match, so later probes are skipped. It returns true only when all fifteen probes
        /// report none. tblinvModel must be non-null, since InvKalaBLL's probe reads its GInvID.
        /// </summary>
        public bool CanDelete(InvModel tblinvModel, string DatabaseName = "")
        {
            #region برسی قابل حذف بودن

            KalaOrderPointBLL kalaOrderPointBLL = new KalaOrderPointBLL();
            if (kalaOrderPointBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            SanadKalaBLL sanadKalaBLL = new SanadKalaBLL();
            if (sanadKalaBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            StockInventoryBalancingBLL stockInventoryBalancingBLL = new StockInventoryBalancingBLL();
            if (stockInventoryBalancingBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            StoreWieldCountingBLL storeWieldCountingBLL = new StoreWieldCountingBLL();
            if (storeWieldCountingBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            StoreWieldDetailInvBLL storeWieldDetailInvBLL = new StoreWieldDetailInvBLL();
            if (storeWieldDetailInvBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            StoreWieldDetailKalaBLL storeWieldDetailKalaBLL = new StoreWieldDetailKalaBLL();
            if (storeWieldDetailKalaBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            InvKalaBLL invKalaBLL = new InvKalaBLL();
            if (invKalaBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            OrderStockBLL orderStockBLL = new OrderStockBLL();
            if (orderStockBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            ReceiptStockBLL receiptStockBLL = new ReceiptStockBLL();
            if (receiptStockBLL.SelectByGInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            TransferBLL transferBLL = new TransferBLL();
            // Transfers, transfer requests and internal sales each reference an inventory from two
            // sides, so both the source and the destination probes must report no match.
            if (transferBLL.SelectByGFromInvIDTop(tblinvModel, DatabaseName) == true)
                return false;
            if (transferBLL.SelectByGToInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            TransferRequestBLL transferRequestBLL = new TransferRequestBLL();
            if (transferRequestBLL.SelectByGFromInvIDTop(tblinvModel, DatabaseName) == true)
                return false;
            transferRequestBLL = new TransferRequestBLL();
            if (transferRequestBLL.SelectByGToInvIDTop(tblinvModel, DatabaseName) == true)
                return false;

            InternalSaleBLL internalSaleBLL = new InternalSaleBLL();
            if (internalSaleBLL.SelectByGFromInvIDTop(tblinvModel, DatabaseName) == true)
                return false;
            if (internalSaleBLL.SelectByGToInvIDTop(tblinvModel, DatabaseName) == true)
                return false;
            return true;
            #endregion

        }
        /// <summary>
        /// Deletes by GInvID alone and performs no reference check of its own. A null model throws
        /// NullReferenceException when its id is read.
        /// </summary>
        public void Delete(InvModel tblinvModel, string DatabaseName = "")
        {
            Data.InvDAL.Delete(tblinvModel.GInvID, null, null, DatabaseName);
        }
    }
}
