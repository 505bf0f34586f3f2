/*
 * Inserts, reads, updates and deletes SecondKalaGroupModel rows through SecondKalaGroupDAL.
 * Deletion is guarded by a check in SecondKalaGroupToKalaBLL for linked rows. Each call runs on
 * its own, without a shared transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class SecondKalaGroupBLL
    {

        public SecondKalaGroupBLL()
		{
			
		}

        #region Methods

        /// <summary>
        /// Only the code, name and GCompanyID are sent, and the new id comes back from the DAL. Any
        /// failure is rethrown unchanged.
        /// </summary>
        public Guid Insert(SecondKalaGroupModel secondkalagroupModel, string DatabaseName = "")
        {
            Guid id;
            id = new Guid();
            try
            {
                id = SecondKalaGroupDAL.Insert(secondkalagroupModel.SecondKalaGroupCode, secondkalagroupModel.SecondKalaGroupName, secondkalagroupModel.GCompanyID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return id;
        }

        /// <summary>
        /// A null argument returns null without a database call; otherwise the lookup uses
        /// GSecondKalaGroupID.
        /// </summary>
        public SecondKalaGroupModel Select(SecondKalaGroupModel secondkalagroupModel, string DatabaseName = "")
        {
            if (secondkalagroupModel != null)
                return SecondKalaGroupDAL.Select(secondkalagroupModel.GSecondKalaGroupID, null, null, DatabaseName);
            return null;
        }

        public List<SecondKalaGroupModel> SelectAll(string DatabaseName = "")
        {
            return SecondKalaGroupDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Both SecondKalaGroupID and GSecondKalaGroupID are passed, along with the code, name and
        /// company.
        /// </summary>
        public void Update(SecondKalaGroupModel secondkalagroupModel, string DatabaseName = "")
        {
            try
            {
                SecondKalaGroupDAL.Update(secondkalagroupModel.SecondKalaGroupID, secondkalagroupModel.SecondKalaGroupCode, secondkalagroupModel.SecondKalaGroupName, secondkalagroupModel.GCompanyID, secondkalagroupModel.GSecondKalaGroupID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false when SelectByGSecondKalaGroupIDTop reports links for this group, and a
        /// null argument throws there. The check and the delete are separate calls with no
        /// transaction, so a link added between them is not seen.
        /// </summary>
        private bool CanDelete(SecondKalaGroupModel secondkalagroupModel, string DatabaseName = "")
        {
            SecondKalaGroupToKalaBLL secondtokala = new SecondKalaGroupToKalaBLL();
            if (secondtokala.SelectByGSecondKalaGroupIDTop(secondkalagroupModel, DatabaseName))
                return false;

            return true;
        }

        /// <summary>
        /// A group that CanDelete rejects is left in place, and the method returns normally; the
        /// caller gets no exception or flag.
        /// </summary>
        public void Delete(SecondKalaGroupModel secondkalagroupModel, string DatabaseName = "")
        {
            if (!CanDelete(secondkalagroupModel, DatabaseName))
                return;
            try
            {
                SecondKalaGroupDAL.Delete(secondkalagroupModel.GSecondKalaGroupID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }


        #endregion
    }
}
