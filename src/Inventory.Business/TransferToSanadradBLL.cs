/*
 * Forwards TransferToSanadrad operations to TransferToSanadradDAL without a connection or
 * transaction. As a result, calls a caller makes in sequence are not atomic with each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;
using JalnovoAccModel;

namespace Inventory.Business
{
    [DataObject]
    public class TransferToSanadradBLL
    {
        

        #region Methods

        public List<TransferToSanadradModel> SelectDistinctSanad(List<TransferToSanadradModel> LstOsts, string DatabaseName = "")
        {
            return TransferToSanadradDAL.SelectDistinctSanad(LstOsts, null, null, DatabaseName);
        }

        /// <summary>
        /// Returns the Guid that the DAL gives for the inserted SanadModel.
        /// </summary>
        public Guid InsertSanad(SanadModel Sanad, string DatabaseName = "")
        {
            return TransferToSanadradDAL.InsertSanad(Sanad, null, null, DatabaseName);
        }

        public void DeleteAll(List<TransferToSanadradModel> LstOsts, string DatabaseName = "")
        {
            TransferToSanadradDAL.DeleteAll(LstOsts, null, null, DatabaseName);
        }

        /// <summary>
        /// Takes no input beyond the database name; the DAL decides which statuses change.
        /// </summary>
        public void UpdateTransferStatus(string DatabaseName = "")
        {
            TransferToSanadradDAL.UpdateTransferStatus(null, null, DatabaseName);
        }

        public void TajmiSanad(Guid gSanadID, string DatabaseName = "")
        {
            TransferToSanadradDAL.TajmiSanad(gSanadID, null, null, DatabaseName);
        }      


        #endregion
    }
}
