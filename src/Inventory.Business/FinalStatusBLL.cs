/*
 * Gives read access to final-status records through FinalStatusDAL. Select finds one record by the
 * model's Code, cast to int, and SelectAll lists them all. Both pass null connection and
 * transaction arguments.
 */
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
    public class FinalStatusBLL
    {
        #region Constructors
        public FinalStatusBLL()
        {  }
        #endregion

        #region Methods
        public FinalStatusModel Select(FinalStatusModel finalstatusModel, string DatabaseName = "")
        {
            // A null model yields null without any database call.
            if (finalstatusModel != null)
                return FinalStatusDAL.Select((int)finalstatusModel.Code, null, null, DatabaseName);
            else
                return null;
        }

        public List<FinalStatusModel> SelectAll(string DatabaseName = "")
        {
            return FinalStatusDAL.SelectAll(null, null, DatabaseName);
        }
        #endregion
    }
    #endregion
}
