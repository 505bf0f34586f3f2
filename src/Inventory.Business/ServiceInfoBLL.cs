/*
 * Forwards ServiceInfo records to ServiceInfoDAL, unpacking the model into separate arguments:
 * company, sub-detail, code, name, vahed1, price and description. GServiceID is the key for
 * select, update and delete. Each call runs alone with null connection and transaction. Delete
 * asks CanDelete first, and CanDelete allows every record.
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
    public class ServiceInfoBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(ServiceInfoModel serviceinfoModel, string DatabaseName = "")
        {
            // Stays Guid.Empty until the DAL returns the new key; a failing insert leaves through
            // the rethrow instead.
            Guid rowGuid = new Guid();
            try
            {
                // The argument order must match the DAL's parameter list. Update passes the same
                // fields with GServiceID added in front.
                rowGuid = ServiceInfoDAL.Insert(serviceinfoModel.GCompanyID
                    , serviceinfoModel.GSubDetailID
                    , serviceinfoModel.ServiceCode
                    , serviceinfoModel.ServiceName
                    , serviceinfoModel.vahed1
                    , serviceinfoModel.Price
                    , serviceinfoModel.ServiceDesc
                    , null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return rowGuid;
        }

        public ServiceInfoModel Select(ServiceInfoModel serviceinfoModel, string DatabaseName = "")
        {
            // A null model returns null with no database call.
            if (serviceinfoModel != null)
                return ServiceInfoDAL.Select(serviceinfoModel.GServiceID, null, null, DatabaseName);
            
            return null;
        }

        public List<ServiceInfoModel> SelectAll(string DatabaseName = "")
        {
            return ServiceInfoDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(ServiceInfoModel serviceinfoModel, string DatabaseName = "")
        {
            try
            {
                ServiceInfoDAL.Update(serviceinfoModel.GServiceID
                    , serviceinfoModel.GCompanyID
                    , serviceinfoModel.GSubDetailID
                    , serviceinfoModel.ServiceCode
                    , serviceinfoModel.ServiceName
                    , serviceinfoModel.vahed1
                    , serviceinfoModel.Price
                    , serviceinfoModel.ServiceDesc
                    , null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true for every input, so the check in Delete never stops a delete.
        /// </summary>
        private Boolean CanDelete(ServiceInfoModel serviceinfoModel, string DatabaseName = "")
        {
            return true;
        }

        public void Delete(ServiceInfoModel serviceinfoModel, string DatabaseName = "")
        {
            if (!CanDelete(serviceinfoModel, DatabaseName))
                return;
            try
            {
                ServiceInfoDAL.Delete(serviceinfoModel.GServiceID, null, null, DatabaseName);
            }
            catch
            {
                // Rethrows the original exception unchanged.
                throw;
            }
        }
    }
}
