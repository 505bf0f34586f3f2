/*
 * Forwards single ReceiveFromMC detail rows to ReceiveFromMCDetailDAL. Insert and update pass the
 * whole model, and GReceiveFromMCDetailID is the key for select and delete. Each call runs alone
 * with null connection and transaction and touches only the detail row. No Sanad record is written
 * or removed here, unlike the header operations in ReceiveFromMCBLL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;
using Inventory.Data;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class ReceiveFromMCDetailBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, string DatabaseName = "")
        {
            // Stays Guid.Empty until the DAL returns the new key.
            Guid rowGuid = new Guid();
            try
            {
                rowGuid = ReceiveFromMCDetailDAL.Insert(ReceiveFrommcdetailModel, null, null, DatabaseName);
            }
            catch
            {
                // Rethrows the original exception unchanged, keeping its stack trace.
                throw;
            }
            return rowGuid;
        }

        public ReceiveFromMCDetailModel Select(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, string DatabaseName = "")
        {
            // A null model returns null without a database call.
            if (ReceiveFrommcdetailModel != null)
                return ReceiveFromMCDetailDAL.Select(ReceiveFrommcdetailModel.GReceiveFromMCDetailID, null, null, DatabaseName);
            
            return null;
        }

        public List<ReceiveFromMCDetailModel> SelectAll(string DatabaseName = "")
        {
            return ReceiveFromMCDetailDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, string DatabaseName = "")
        {
            try
            {
                ReceiveFromMCDetailDAL.Update(ReceiveFrommcdetailModel, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true for every input.
        /// </summary>
        private Boolean CanDelete(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, string DatabaseName = "")
        {
            return true;
        }

        public void Delete(ReceiveFromMCDetailModel ReceiveFrommcdetailModel, string DatabaseName = "")
        {
            try
            {
                // Only the detail ID is read from the model; a null model throws
                // NullReferenceException before any DAL call.
                ReceiveFromMCDetailDAL.Delete(ReceiveFrommcdetailModel.GReceiveFromMCDetailID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }
    }
}
