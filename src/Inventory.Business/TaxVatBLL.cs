/*
 * Handles tax and VAT records through TaxVatDAL: insert, select by ID, list, update and delete.
 * Each call passes null connection and transaction arguments, so no two calls share a transaction.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections.Generic;
using Inventory.Entity;
using Inventory.Data;
using DORSANEX.CommonLibrary;

namespace Inventory.Business
{
    #region NetChange
    [DataObject(true)]
    public class TaxVatBLL
    {
        #region Constructors
        public TaxVatBLL()
        {  }
        #endregion

        #region Methods
        public Guid Insert(TaxVatModel invtaxvatModel, string DatabaseName = "")
        {
            Guid ID = new System.Guid();
            try
            {
                // Returns the ID produced by the data layer. An exception is rethrown unchanged,
                // so the initial Guid.Empty is never returned.
                ID = TaxVatDAL.Insert(invtaxvatModel, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return ID;
        }

        public TaxVatModel Select(TaxVatModel invtaxvatModel, string DatabaseName = "")
        {
            // A null model returns null without a database call. Otherwise the record is looked up
            // by GInvTaxVatId.
            if (invtaxvatModel != null)
                return TaxVatDAL.Select(invtaxvatModel.GInvTaxVatId, null, null, DatabaseName);
            else
                return null;
        }

        public List<TaxVatModel> SelectAll(string DatabaseName = "")
        {
            return TaxVatDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(TaxVatModel invtaxvatModel, string DatabaseName = "")
        {
            try
            {
                // The whole model is handed to the data layer, and any exception propagates
                // unchanged.
                TaxVatDAL.Update(invtaxvatModel, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        public void Delete(TaxVatModel invtaxvatModel, string DatabaseName = "")
        {
            try
            {
                // Only GInvTaxVatId is used from the model. A null model throws before the data
                // layer is reached.
                TaxVatDAL.Delete(invtaxvatModel.GInvTaxVatId, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
    #endregion
}
