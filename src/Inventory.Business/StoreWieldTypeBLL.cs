/*
 * Business layer for StoreWield types. Insert, read, update and delete are each a single DAL call
 * with a null connection and transaction. Delete first asks StoreWieldBLL whether any StoreWield
 * uses the type; if one does, it returns without deleting and without reporting it. The try/catch
 * blocks only rethrow, so DAL exceptions reach the caller unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class StoreWieldTypeBLL
    {
        public StoreWieldTypeBLL()
        {

        }


        /// <summary>
        /// The DAL receives only the title and company, and its returned Guid is passed back to the
        /// caller.
        /// </summary>
        public Guid Insert(StoreWieldTypeModel storewieldtypeModel, string DatabaseName = "")
        {
            Guid StoreWieldTypeCode = new Guid();
            try
            {

                StoreWieldTypeCode = StoreWieldTypeDAL.Insert(storewieldtypeModel.StoreWieldTypeTitle,
                    storewieldtypeModel.GCompanyID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return StoreWieldTypeCode;

        }

        public StoreWieldTypeModel Select(StoreWieldTypeModel storewieldtypeModel, string DatabaseName = "")
        {
            // A null argument yields null instead of a lookup.
            if (storewieldtypeModel != null)
                return StoreWieldTypeDAL.Select(storewieldtypeModel.GStoreWieldTypeCode, null, null, DatabaseName);
            else
                return null;
        }

        public List<StoreWieldTypeModel> SelectAll(string DatabaseName = "")
        {
            return StoreWieldTypeDAL.SelectAll(null, null, DatabaseName);
        }



        public void Update(StoreWieldTypeModel storewieldtypeModel, string DatabaseName = "")
        {
            try
            {
                // The title is written for the row identified by GStoreWieldTypeCode, with the
                // model's company passed along.
                StoreWieldTypeDAL.Update(storewieldtypeModel.StoreWieldTypeTitle,
                storewieldtypeModel.GStoreWieldTypeCode, storewieldtypeModel.GCompanyID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false exactly when StoreWieldBLL reports a StoreWield linked to this type's
        /// code.
        /// </summary>
        private bool CanDelete(StoreWieldTypeModel storewieldtypeModel, string DatabaseName = "")
        {
            StoreWieldBLL storewieldBLL = new StoreWieldBLL();
            if (storewieldBLL.SelectByGStoreWieldTypeCodeTop(storewieldtypeModel, DatabaseName))
                return false;
            else
                return true;
        }

        public void Delete(StoreWieldTypeModel storewieldtypeModel, string DatabaseName = "")
        {
            // When the type is still in use the method returns silently, so the caller cannot tell
            // a skipped delete from a completed one.
            if (!CanDelete(storewieldtypeModel, DatabaseName))
                return;
            try
            {
                StoreWieldTypeDAL.Delete(storewieldtypeModel.GStoreWieldTypeCode, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }

        }

    }

}
