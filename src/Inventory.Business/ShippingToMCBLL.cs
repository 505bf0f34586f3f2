/*
 * Saves a ShippingToMC header with its LstDetail rows and one SanadKalaEntity record per detail,
 * linked to the header through GOperID and OperKind ShippingToMC. Insert, Update and Delete each
 * use one connection and transaction per call, then commit together or roll back and rethrow. The
 * Sanad records mirror those of ReceiveFromMCBLL, except that quantities go into the Sadere fields
 * instead of the Varede fields. Update rebuilds the details and Sanad records from the model.
 * Delete checks CanDelete first, which allows every record.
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
    public class ShippingToMCBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(ShippingToMCModel shippingtomcModel, string DatabaseName = "")
        {
            // Stays Guid.Empty until the header insert returns.
            Guid rowGuid = new Guid();
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // The header goes in first, so its key exists before the details and Sanad records
                // that refer to it.
                rowGuid = ShippingToMCDAL.Insert(shippingtomcModel, connection, transaction, DatabaseName);
                // Records collect here and go to SanadKalaData in one call, after every detail row
                // has been written.
                List<SanadKalaEntity> LstSanad = new List<SanadKalaEntity>();
                foreach (ShippingToMCDetailModel Item in shippingtomcModel.LstDetail)
                {
                    Item.GShippingToMCID = rowGuid;
                    ShippingToMCDetailDAL.Insert(Item, connection, transaction, DatabaseName);

                    SanadKalaEntity Sanad = new SanadKalaEntity();
                    // The year is parsed from the first four characters of ShippingToMCDate. A
                    // shorter or non-numeric string throws and rolls back the insert.
                    Sanad.FinancialYear = int.Parse(shippingtomcModel.ShippingToMCDate.Substring(0,4));
                    Sanad.GCompanyID = Guid.Empty;
                    Sanad.GInvID = Item.GInvID;
                    Sanad.GKalaID = Item.GkalaID;
                    Sanad.GKalaSecUnitID = Item.GSecKalaUnitID;
                    // Update and Delete match on GOperID together with OperKind ShippingToMC to
                    // remove these records.
                    Sanad.GOperID = rowGuid;
                    Sanad.OperDate = shippingtomcModel.ShippingToMCDate;
                    Sanad.OperKind = (byte)EnumSanadKalaOperType.ShippingToMC;
                    Sanad.OtherCost = 0;
                    Sanad.RadyabiNo = Item.RadyabiNo;
                    // A detail with Quntity 5 and SecQuantity 2 gives Sadere 5 and SecUnitSadere
                    // 2, with Varede and SecUnitVarede 0. Prices, costs and TotalPrice are 0, and
                    // GCompanyID is Guid.Empty.
                    Sanad.Sadere = Item.Quntity;
                    Sanad.SaderePrice = 0;
                    Sanad.SecUnitSadere = Item.SecQuantity;
                    Sanad.SecUnitVarede = 0;
                    Sanad.SefareshNo = Item.SefareshNo;
                    Sanad.TotalPrice = 0;
                    Sanad.Varede = 0;
                    Sanad.VaredePrice = 0;
                    LstSanad.Add(Sanad);
                }
                // With an empty LstDetail the list is empty, and this call still runs.
                SanadKalaData.InsertSanadKala_Guid(LstSanad, connection, transaction, DatabaseName);
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch
            {
                // Rollback removes the header, the details and the Sanad records together; throw;
                // keeps the original exception.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
            return rowGuid;
        }

        public ShippingToMCModel Select(ShippingToMCModel shippingtomcModel, string DatabaseName = "")
        {
            if (shippingtomcModel != null)
                return ShippingToMCDAL.Select(shippingtomcModel.GShippingToMCID, null, null, DatabaseName);
            
            return null;
        }

        public List<ShippingToMCModel> SelectAll(string DatabaseName = "")
        {
            return ShippingToMCDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(ShippingToMCModel shippingtomcModel, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // The header keeps its ID; only its fields are updated.
                ShippingToMCDAL.Update(shippingtomcModel, connection, transaction, DatabaseName);
                List<SanadKalaEntity> LstSanad = new List<SanadKalaEntity>();
                // Every detail row of this header is deleted and LstDetail is inserted again, so
                // details dropped from the model disappear.
                ShippingToMCDetailDAL.DeleteByGShippingToMCID(shippingtomcModel.GShippingToMCID, connection, transaction, DatabaseName);
                foreach (ShippingToMCDetailModel Item in shippingtomcModel.LstDetail)
                {
                    Item.GShippingToMCID = shippingtomcModel.GShippingToMCID;
                    ShippingToMCDetailDAL.Insert(Item, connection, transaction, DatabaseName);

                    SanadKalaEntity Sanad = new SanadKalaEntity();
                    Sanad.FinancialYear = int.Parse(shippingtomcModel.ShippingToMCDate.Substring(0, 4));
                    Sanad.GCompanyID = Guid.Empty;
                    Sanad.GInvID = Item.GInvID;
                    Sanad.GKalaID = Item.GkalaID;
                    Sanad.GKalaSecUnitID = Item.GSecKalaUnitID;
                    Sanad.GOperID = shippingtomcModel.GShippingToMCID;
                    Sanad.OperDate = shippingtomcModel.ShippingToMCDate;
                    Sanad.OperKind = (byte)EnumSanadKalaOperType.ShippingToMC;
                    Sanad.OtherCost = 0;
                    Sanad.RadyabiNo = Item.RadyabiNo;
                    Sanad.Sadere = Item.Quntity;
                    Sanad.SaderePrice = 0;
                    Sanad.SecUnitSadere = Item.SecQuantity;
                    Sanad.SecUnitVarede = 0;
                    Sanad.SefareshNo = Item.SefareshNo;
                    Sanad.TotalPrice = 0;
                    Sanad.Varede = 0;
                    Sanad.VaredePrice = 0;
                    LstSanad.Add(Sanad);
                }
                // Old records are deleted before the rebuilt ones are inserted. The new records
                // share GOperID and kind with the old ones, so swapping these two calls would
                // delete the new records too.
                SanadKalaData.DeleteSanadKalaByGOperID(shippingtomcModel.GShippingToMCID, (byte)EnumSanadKalaOperType.ShippingToMC, connection, transaction, DatabaseName);
                SanadKalaData.InsertSanadKala_Guid(LstSanad, connection, transaction, DatabaseName);

                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch
            {
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
        }

        /// <summary>
        /// Returns true for every input, so Delete always continues.
        /// </summary>
        private Boolean CanDelete(ShippingToMCModel shippingtomcModel, string DatabaseName = "")
        {
            return true;
        }

        public void Delete(ShippingToMCModel shippingtomcModel, string DatabaseName = "")
        {
            if (!CanDelete(shippingtomcModel, DatabaseName))
                return;
            // The connection is opened only after the CanDelete check has passed.
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // Sanad records are removed before the header they point at, within one
                // transaction.
                SanadKalaData.DeleteSanadKalaByGOperID(shippingtomcModel.GShippingToMCID, (byte)EnumSanadKalaOperType.ShippingToMC, connection, transaction, DatabaseName);
                ShippingToMCDAL.Delete(shippingtomcModel.GShippingToMCID, connection, transaction, DatabaseName);
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch
            {
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
        }
    }
}
