/*
 * Forwards KalaQuality records to KalaQualityDAL. Insert and update pass QualityDesc and
 * GCompanyID, and GQualityCode is the key for select, update and delete. Each call runs alone,
 * with null connection and transaction.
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
    public class KalaQualityBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(KalaQualityModel kalaqualityModel, string DatabaseName = "")
        {
            // Stays Guid.Empty until the DAL returns the new key.
            Guid rowGuid = new Guid();
            try
            {
                rowGuid = KalaQualityDAL.Insert(kalaqualityModel.QualityDesc
                    , kalaqualityModel.GCompanyID
                    , null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return rowGuid;
        }

        public KalaQualityModel Select(KalaQualityModel kalaqualityModel, string DatabaseName = "")
        {
            // A null model returns null with no database call.
            if (kalaqualityModel != null)
                return KalaQualityDAL.Select(kalaqualityModel.GQualityCode, null, null, DatabaseName);
            
            return null;
        }

        public List<KalaQualityModel> SelectAll(string DatabaseName = "")
        {
            return KalaQualityDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(KalaQualityModel kalaqualityModel, string DatabaseName = "")
        {
            // Update and Delete have no try block; a DAL exception propagates exactly as it does
            // from Insert, whose catch only rethrows.
            KalaQualityDAL.Update(kalaqualityModel.QualityDesc
                , kalaqualityModel.GCompanyID
                , kalaqualityModel.GQualityCode
                , null, null, DatabaseName);
        }

        public void Delete(KalaQualityModel kalaqualityModel, string DatabaseName = "")
        {
            KalaQualityDAL.Delete(kalaqualityModel.GQualityCode, null, null, DatabaseName);
        }
    }
}
