/*
 * Wraps the counting-type data layer. Insert passes a model's code, title and company ID to
 * CountingTypeDAL and returns the new row's Guid. SelectAll returns every counting type. Both pass
 * null connection and transaction arguments.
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
    public class CountingTypeBLL
    {
        #region Constructors
        public CountingTypeBLL()
        {  }
        #endregion

        #region Methods
        public Guid Insert(CountingTypeModel countingtypeModel, string DatabaseName = "")
        {
            Guid ID = new Guid();
            try
            {
                // Any exception from the data layer is rethrown unchanged, so the initial
                // Guid.Empty is never returned.
                ID = CountingTypeDAL.Insert(countingtypeModel.CountingTypeCode, countingtypeModel.CountingTypeTitle, countingtypeModel.GCompanyID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return ID;
        }

        public List<CountingTypeModel> SelectAll(string DatabaseName = "")
        {
            return CountingTypeDAL.SelectAll(null, null, DatabaseName);
        }
        #endregion
    }
    #endregion
}
