/*
 * CRUD and lookups for SystemTransferItemModel, the per-table settings used by transfer imports:
 * priority, table and parent-table names, key field, file name, type, and date column with its
 * type. Each method forwards to SystemTransferItemDAL without a connection or transaction of its
 * own. SelectByGSystemTransferIDTop is the probe SystemTransferBLL uses to block deleting a
 * transfer that still has items. SelectByGSystemTransferID2 backs the list that
 * SystemTransferDataBLL.ReadFile walks when deleting old data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class SystemTransferItemBLL
    {
        public SystemTransferItemBLL()
        {

        }

        /// <summary>
        /// The caller sets both GSystemTransferItemID and GSystemTransferID. The latter ties the
        /// item to its transfer, and the transfer's delete check depends on it.
        /// </summary>
        public void Insert(SystemTransferItemModel systemtransferitemModel, string DatabaseName = "")
        {
            try
            {
                Data.SystemTransferItemDAL.Insert(
                    systemtransferitemModel.GSystemTransferItemID,
                    systemtransferitemModel.GSystemTransferID,
                    systemtransferitemModel.TransferTablePriority,
                    systemtransferitemModel.TransferTableName,
                    systemtransferitemModel.PKFieldName,
                    systemtransferitemModel.ParentTransferTableName,
                    systemtransferitemModel.TableFileName,
                    systemtransferitemModel.TableType,
                    systemtransferitemModel.TableDateName,
                    systemtransferitemModel.TableDateType, null, null, DatabaseName);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// A null model returns null; otherwise the lookup uses only GSystemTransferItemID.
        /// </summary>
        public SystemTransferItemModel Select(SystemTransferItemModel systemtransferitemModel, string DatabaseName = "")
        {
            if (systemtransferitemModel != null)
                return Data.SystemTransferItemDAL.Select(systemtransferitemModel.GSystemTransferItemID, null, null, DatabaseName);
            else
                return null;
        }

        public List<SystemTransferItemModel> SelectAll(string DatabaseName = "")
        {
            return Data.SystemTransferItemDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Every field from TransferTablePriority through TableDateType is passed, not just the
        /// changed ones, so load the model with Select before editing it.
        /// </summary>
        public void Update(SystemTransferItemModel systemtransferitemModel, string DatabaseName = "")
        {
            try
            {
                Data.SystemTransferItemDAL.Update(
                    systemtransferitemModel.GSystemTransferItemID,
                    systemtransferitemModel.GSystemTransferID,
                    systemtransferitemModel.TransferTablePriority,
                    systemtransferitemModel.TransferTableName,
                    systemtransferitemModel.PKFieldName,
                    systemtransferitemModel.ParentTransferTableName,
                    systemtransferitemModel.TableFileName,
                    systemtransferitemModel.TableType,
                    systemtransferitemModel.TableDateName,
                    systemtransferitemModel.TableDateType, null, null, DatabaseName);
            }
            catch
            { throw; }
        }
        /// <summary>
        /// Ignores its arguments and returns true, so Delete never stops on this check.
        /// </summary>
        private bool CanDelete(SystemTransferItemModel systemtransferitemModel, string DatabaseName = "")
        {
            return true;
        }
        /// <summary>
        /// A null model throws NullReferenceException when its id is read, since the guard does not
        /// inspect it.
        /// </summary>
        public void Delete(SystemTransferItemModel systemtransferitemModel, string DatabaseName = "")
        {
            if (CanDelete(systemtransferitemModel, DatabaseName) == false)
                return;

            try
            {
                Data.SystemTransferItemDAL.Delete(
                    systemtransferitemModel.GSystemTransferItemID, null, null, DatabaseName);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Returns true only when the DAL scalar parses to exactly 1; null or any other integer
        /// gives false.
        /// </summary>
        internal bool SelectByGSystemTransferIDTop(SystemTransferModel systemtransferModel, string DatabaseName = "")
        {
            Object result = Data.SystemTransferItemDAL.SelectByGSystemTransferIDTop(systemtransferModel.GSystemTransferID, null, null, DatabaseName);

            if (result != null && int.Parse(result.ToString()) == 1)
                return true;
            else
                return false;
        }

        public List<SystemTransferItemModel> SelectByGSystemTransferID(Guid gSystemTransferID, string DatabaseName = "")
        {
            return Data.SystemTransferItemDAL.SelectByGSystemTransferID(gSystemTransferID, null, null, DatabaseName);
        }

        /// <summary>
        /// Looks up items by the same transfer id as SelectByGSystemTransferID, but through a
        /// different DAL query. ReadFile calls this DAL query inside its transaction to choose
        /// which data to delete.
        /// </summary>
        public List<SystemTransferItemModel> SelectByGSystemTransferID2(Guid gSystemTransferID, string DatabaseName = "")
        {
            return Data.SystemTransferItemDAL.SelectByGSystemTransferID2(gSystemTransferID, null, null, DatabaseName);
        }

    }
}
