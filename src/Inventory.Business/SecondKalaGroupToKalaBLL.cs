/*
 * Provides one internal check, used by SecondKalaGroupBLL before deleting a group, that tells
 * whether link rows exist for a group id.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class SecondKalaGroupToKalaBLL
    {
        public SecondKalaGroupToKalaBLL()
		{
			
		}

        #region Methods

        /// <summary>
        /// True only when the scalar parses to 1. Null or another number gives false, and a
        /// non-numeric value throws.
        /// </summary>
        internal bool SelectByGSecondKalaGroupIDTop(SecondKalaGroupModel secondkalagroupModel, string DatabaseName = "")
        {
            object obj = SecondKalaGroupToKalaDAL.SelectByGSecondKalaGroupIDTop(secondkalagroupModel.GSecondKalaGroupID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }

      

        #endregion
    }
}
