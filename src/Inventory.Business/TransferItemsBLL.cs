/*
 * Checks a single condition about one goods item's use in stored transfer items, through the data
 * layer and without a transaction.
 */
#region using

using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;
using DORSANEX.CommonLibrary;
using JalnovoAccModel;

#endregion

namespace Inventory.Business
{
    [DataObject]
    public class TransferItemsBLL
    {
        #region Constructor
        public TransferItemsBLL() { }
        #endregion

        #region Methods
        /// <summary>
        /// True only when the data layer returns a value whose text parses to 1; null gives false.
        /// </summary>
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object obj = TransferItemsDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            return false;
        }
        #endregion
    }
}
