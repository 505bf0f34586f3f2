/*
 * Forwards single ShippingToMC detail rows to ShippingToMCDetailDAL. Insert and update pass the
 * whole model, and GShippingToMCDetailID is the key for select and delete. Each call runs alone
 * with null connection and transaction and writes only the detail row. No Sanad record is created,
 * changed or removed here.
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
    public class ShippingToMCDetailBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(ShippingToMCDetailModel shippingtomcdetailModel, string DatabaseName = "")
        {
            // Stays Guid.Empty until the DAL returns the new key.
            Guid rowGuid = new Guid();
            try
            {
                rowGuid = ShippingToMCDetailDAL.Insert(shippingtomcdetailModel, null, null, DatabaseName);
            }
            catch
            {
                // Rethrows the original exception unchanged, so callers see the DAL's own failure.
                throw;
            }
            return rowGuid;
        }

        public ShippingToMCDetailModel Select(ShippingToMCDetailModel shippingtomcdetailModel, string DatabaseName = "")
        {
            // A null model returns null with no database call.
            if (shippingtomcdetailModel != null)
                return ShippingToMCDetailDAL.Select(shippingtomcdetailModel.GShippingToMCDetailID, null, null, DatabaseName);
            
            return null;
        }

        public List<ShippingToMCDetailModel> SelectAll(string DatabaseName = "")
        {
            return ShippingToMCDetailDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(ShippingToMCDetailModel shippingtomcdetailModel, string DatabaseName = "")
        {
            try
            {
                ShippingToMCDetailDAL.Update(shippingtomcdetailModel, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true for every input.
        /// </summary>
        private Boolean CanDelete(ShippingToMCDetailModel shippingtomcdetailModel, string DatabaseName = "")
        {
            return true;
        }

        public void Delete(ShippingToMCDetailModel shippingtomcdetailModel, string DatabaseName = "")
        {
            try
            {
                // Only the detail ID is read from the model; a null model throws
                // NullReferenceException before any DAL call.
                ShippingToMCDetailDAL.Delete(shippingtomcdetailModel.GShippingToMCDetailID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }
    }
}
