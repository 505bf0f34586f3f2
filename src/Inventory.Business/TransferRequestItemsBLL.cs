/*
 * Provides one internal check on TransferRequestItemsDAL that tells whether item rows exist for a
 * given GKalaID.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class TransferRequestItemsBLL
    {
        public TransferRequestItemsBLL()
        {

        }

        /// <summary>
        /// True only when the scalar parses to 1. Null or any other number gives false, and a
        /// non-numeric value throws.
        /// </summary>
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object obj = TransferRequestItemsDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }
    }
}
