/*
 * Maps GroupKalaLenghtModel objects onto GroupKalaLenghtDAL calls for insert, single select, full
 * select and update. Each method unpacks the model into the positional arguments the data layer
 * expects. No connection or transaction is supplied from this class, so each call stands on its
 * own.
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
    public class GroupKalaLenghtBLL
    {
        public GroupKalaLenghtBLL()
		{
			
		}

        #region Methods

        /// <summary>
        /// Returns the Guid produced by GroupKalaLenghtDAL.Insert. A null GKL throws before any
        /// database call is made.
        /// </summary>
        public Guid Insert(GroupKalaLenghtModel GKL, string DatabaseName = "")
        {
            return GroupKalaLenghtDAL.Insert(GKL.GroupKala1, GKL.GroupKala2, GKL.GroupKala3, GKL.GroupKala4, GKL.GroupKala5, GKL.GroupKala6, GKL.SerialLength, GKL.BarcodeLenght, GKL.BarcodeType, GKL.GCompanyID, GKL.SerialStandard, GKL.KalaSerialCount, GKL.KalaName, GKL.KalaNameGroup, GKL.KalaName1, GKL.KalaName2, GKL.KalaName3, GKL.KalaName4, GKL.KalaName5, GKL.LeftKalaSerial, null, null, DatabaseName);
        }

        /// <summary>
        /// Only the Id of the passed model is read; its other fields play no part in the lookup.
        /// </summary>
        public GroupKalaLenghtModel Select(GroupKalaLenghtModel GroupKalaLenght, string DatabaseName = "")
        {           
            return GroupKalaLenghtDAL.Select(GroupKalaLenght.Id, null, null, DatabaseName);
        }

        public List<GroupKalaLenghtModel> SelectAll(string DatabaseName = "")
        {
            return GroupKalaLenghtDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Unlike Insert, the argument list starts with Id and does not include GCompanyID.
        /// </summary>
        public void Update(GroupKalaLenghtModel GKL, string DatabaseName = "")
        {
            GroupKalaLenghtDAL.Update(GKL.Id, GKL.GroupKala1, GKL.GroupKala2, GKL.GroupKala3, GKL.GroupKala4, GKL.GroupKala5, GKL.GroupKala6, GKL.SerialLength, GKL.BarcodeLenght, GKL.BarcodeType, GKL.SerialStandard, GKL.KalaSerialCount, GKL.KalaName, GKL.KalaNameGroup, GKL.KalaName1, GKL.KalaName2, GKL.KalaName3, GKL.KalaName4, GKL.KalaName5, GKL.LeftKalaSerial, null, null, DatabaseName);
        }

        #endregion
    }
}
