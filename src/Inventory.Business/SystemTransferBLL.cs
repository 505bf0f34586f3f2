/*
 * CRUD wrapper for SystemTransferModel that forwards the id, code and name to SystemTransferDAL,
 * each call on its own connection. Delete first asks CanDelete, which refuses when
 * SystemTransferItemBLL finds any item row under this transfer. A transfer can therefore be
 * removed only after its items are gone. A refused delete returns silently, without an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class SystemTransferBLL
    {
        public SystemTransferBLL()
        {

        }

        /// <summary>
        /// The caller supplies GSystemTransferID, so the id must be set before calling Insert;
        /// nothing is returned.
        /// </summary>
        public void Insert(SystemTransferModel systemtransferModel, string DatabaseName = "")
        {
            try
            {
                Data.SystemTransferDAL.Insert(
                    systemtransferModel.GSystemTransferID,
                    systemtransferModel.SystemTransferCode,
                    systemtransferModel.SystemTransferName, null, null, DatabaseName);
            }
            catch
            { throw; }
        }

        public SystemTransferModel Select(SystemTransferModel systemtransferModel, string DatabaseName = "")
        {
            if (systemtransferModel != null)
                 return Data.SystemTransferDAL.Select(systemtransferModel.GSystemTransferID, null, null, DatabaseName);
            else
                return null;
        }

        public List<SystemTransferModel> SelectAll(string DatabaseName = "")
        {
            return Data.SystemTransferDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(SystemTransferModel systemtransferModel, string DatabaseName = "")
        {
            try
            {
                Data.SystemTransferDAL.Update(
                    systemtransferModel.GSystemTransferID,
                    systemtransferModel.SystemTransferCode,
                    systemtransferModel.SystemTransferName, null, null, DatabaseName);
            }
            catch
            { throw; }
        }
        /// <summary>
        /// Returns false when the item probe reports a match, that is, when at least one
        /// SystemTransferItem still carries this transfer's id.
        /// </summary>
        private bool CanDelete(SystemTransferModel systemtransferModel, string DatabaseName = "")
        {
            #region برسی قابل حذف بودن

            SystemTransferItemBLL systemtransferitemBLL = new SystemTransferItemBLL();
            if (systemtransferitemBLL.SelectByGSystemTransferIDTop(systemtransferModel, DatabaseName) == true)
                return false;

            return true;
            #endregion
        }
        /// <summary>
        /// A refused delete and a successful one both return normally. To tell them apart, check
        /// SystemTransferItemBLL.SelectByGSystemTransferID for remaining items.
        /// </summary>
        public void Delete(SystemTransferModel systemtransferModel, string DatabaseName = "")
        {
            if (CanDelete(systemtransferModel, DatabaseName) == false)
                return;

            try
            {
                Data.SystemTransferDAL.Delete(
                    systemtransferModel.GSystemTransferID, null, null, DatabaseName);
            }
            catch
            { throw; }
        }
    }
}
