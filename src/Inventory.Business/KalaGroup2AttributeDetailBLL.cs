/*
 * Passes KalaGroup2AttributeDetail records between callers and KalaGroup2AttributeDetailDAL,
 * unpacking model fields into separate DAL arguments. Every call passes null for connection and
 * transaction, so each DAL call stands alone and no transaction is shared across calls. Two
 * internal helpers report whether the DAL's count for a group, or for an attribute detail, is
 * exactly one.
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
    public class KalaGroup2AttributeDetailBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(KalaGroup2AttributeDetailModel kalagroup2attributedetailModel, string DatabaseName = "")
        {
            // new Guid() is Guid.Empty. The DAL's key replaces it; if the DAL throws, the method
            // leaves through the catch and never returns it.
            Guid rowGuid = new Guid();
            try
            {
                rowGuid = KalaGroup2AttributeDetailDAL.Insert(kalagroup2attributedetailModel.GCompanyID
                    , kalagroup2attributedetailModel.GGroupID
                    , kalagroup2attributedetailModel.GAttributeDetailID
                    , null, null, DatabaseName);
            }
            catch
            {
                // throw; rethrows the original exception unchanged, so callers see the same
                // failure as a direct DAL call would give.
                throw;
            }
            return rowGuid;
        }

        public KalaGroup2AttributeDetailModel Select(KalaGroup2AttributeDetailModel kalagroup2attributedetailModel, string DatabaseName = "")
        {
            // A null model returns null without a database call.
            if (kalagroup2attributedetailModel != null)
                return KalaGroup2AttributeDetailDAL.Select(kalagroup2attributedetailModel.GKalaGroup2AttributeDetailID, null, null, DatabaseName);
            
            return null;
        }

        public List<KalaGroup2AttributeDetailModel> SelectAll(string DatabaseName = "")
        {
            return KalaGroup2AttributeDetailDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(KalaGroup2AttributeDetailModel kalagroup2attributedetailModel, string DatabaseName = "")
        {
            try
            {
                KalaGroup2AttributeDetailDAL.Update(kalagroup2attributedetailModel.GKalaGroup2AttributeDetailID
                    , kalagroup2attributedetailModel.GCompanyID
                    , kalagroup2attributedetailModel.GGroupID
                    , kalagroup2attributedetailModel.GAttributeDetailID
                    , null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true for every input, so Delete below always goes on to the DAL call.
        /// </summary>
        private Boolean CanDelete(KalaGroup2AttributeDetailModel kalagroup2attributedetailModel, string DatabaseName = "")
        {
            return true;
        }

        public void Delete(KalaGroup2AttributeDetailModel kalagroup2attributedetailModel, string DatabaseName = "")
        {
            if (!CanDelete(kalagroup2attributedetailModel, DatabaseName))
                return;
            try
            {
                KalaGroup2AttributeDetailDAL.Delete(kalagroup2attributedetailModel.GKalaGroup2AttributeDetailID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        internal bool SelectByGGroupIDTop(KalaGroupModel kalagroupModel, string DatabaseName = "")
        {
            // The DAL result is handled as an object: null gives false, and anything else has its
            // text parsed as an int.
            var count = KalaGroup2AttributeDetailDAL.SelectByGGroupIDTop(kalagroupModel.GGroupID, null, null, DatabaseName);

            // Only a count of exactly 1 gives true: 1 gives true, while 0 or 2 give false. Text
            // that is not an integer makes int.Parse throw FormatException.
            if (count != null && int.Parse(count.ToString()) == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Follows the same rule as SelectByGGroupIDTop, but keyed by GAttributeDetailID instead of
        /// the group ID.
        /// </summary>
        internal bool SelectByGAttributeDetailIDTop(AttributeDetailModel attributedetailModel, string DatabaseName = "")
        {
            var count = KalaGroup2AttributeDetailDAL.SelectByGAttributeDetailIDTop(attributedetailModel.GAttributeDetailID, null, null, DatabaseName);

            if (count != null && int.Parse(count.ToString()) == 1)
                return true;
            else
                return false;
        }
    }
}
