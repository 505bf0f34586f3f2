/*
 * Saves a ReceiveFromMC header with its LstDetail rows. For each detail it also writes a
 * SanadKalaEntity record, linked back to the header through GOperID and OperKind ReceiveFromMC.
 * Insert, Update and Delete each run all their DAL and SanadKalaData calls on one connection and
 * transaction, then commit together or roll back and rethrow. Update rewrites the detail rows and
 * Sanad records from scratch out of the model, so an edited quantity replaces the old record
 * instead of adding to it. Select and SelectAll read without a transaction.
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
    public class ReceiveFromMCBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(ReceiveFromMCModel ReceiveFrommc, string DatabaseName = "")
        {
            // Stays Guid.Empty only until the header insert returns; it is never returned unset,
            // because any failure rethrows.
            Guid rowGuid = new Guid();
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                rowGuid = ReceiveFromMCDAL.Insert(ReceiveFrommc, connection, transaction, DatabaseName);

                // Sanad records are collected here and inserted in one call after the loop, once
                // every detail row has been written.
                List<SanadKalaEntity> LstSanad = new List<SanadKalaEntity>();
                foreach (ReceiveFromMCDetailModel Item in ReceiveFrommc.LstDetail)
                {
                    // Each detail receives the header's new key before insert, so it refers to
                    // that header.
                    Item.GReceiveFromMCID = rowGuid;
                    ReceiveFromMCDetailDAL.Insert(Item, connection, transaction, DatabaseName);

                    SanadKalaEntity Sanad = new SanadKalaEntity();
                    // The first four characters of the date string are parsed as the year. A
                    // string shorter than four makes Substring throw ArgumentOutOfRangeException,
                    // and non-digits make int.Parse throw FormatException; either way the whole
                    // insert rolls back.
                    Sanad.FinancialYear = int.Parse(ReceiveFrommc.ReceiveFromMCDate.Substring(0, 4));
                    Sanad.GCompanyID = Guid.Empty;
                    Sanad.GInvID = Item.GInvID;
                    Sanad.GKalaID = Item.GkalaID;
                    Sanad.GKalaSecUnitID = Item.GSecKalaUnitID;
                    // GOperID together with OperKind ReceiveFromMC is the pair Update and Delete
                    // use to find these records again.
                    Sanad.GOperID = rowGuid;
                    Sanad.OperDate = ReceiveFrommc.ReceiveFromMCDate;
                    Sanad.OperKind = (byte)EnumSanadKalaOperType.ReceiveFromMC;
                    // Quantities go only into the Varede fields. A detail with Quntity 5 and
                    // SecQuantity 2 gives Varede 5 and SecUnitVarede 2, with Sadere and
                    // SecUnitSadere 0. All prices and costs are 0, and GCompanyID is Guid.Empty.
                    Sanad.OtherCost = 0;
                    Sanad.RadyabiNo = Item.RadyabiNo;
                    Sanad.Sadere = 0;
                    Sanad.SaderePrice = 0;
                    Sanad.SecUnitSadere = 0;
                    Sanad.SecUnitVarede = Item.SecQuantity;
                    Sanad.SefareshNo = Item.SefareshNo;
                    Sanad.TotalPrice = 0;
                    Sanad.Varede = Item.Quntity;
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
                // Rollback removes the header, the details and the Sanad records together before
                // the exception is rethrown.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
            return rowGuid;
        }

        public ReceiveFromMCModel Select(ReceiveFromMCModel ReceiveFrommcModel, string DatabaseName = "")
        {
            if (ReceiveFrommcModel != null)
                return ReceiveFromMCDAL.Select(ReceiveFrommcModel.GReceiveFromMCID, null, null, DatabaseName);
            
            return null;
        }

        public List<ReceiveFromMCModel> SelectAll(string DatabaseName = "")
        {
            return ReceiveFromMCDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(ReceiveFromMCModel ReceiveFrommc, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // The header keeps its existing GReceiveFromMCID; only its fields are updated.
                ReceiveFromMCDAL.Update(ReceiveFrommc, connection, transaction, DatabaseName);

                List<SanadKalaEntity> LstSanad = new List<SanadKalaEntity>();
                // Every existing detail row for this header is deleted, then each detail in
                // LstDetail is inserted again, so the stored details match the model exactly.
                ReceiveFromMCDetailDAL.DeleteByGReceiveFromMCID(ReceiveFrommc.GReceiveFromMCID, connection, transaction, DatabaseName);
                foreach (ReceiveFromMCDetailModel Item in ReceiveFrommc.LstDetail)
                {
                    Item.GReceiveFromMCID = ReceiveFrommc.GReceiveFromMCID;
                    ReceiveFromMCDetailDAL.Insert(Item, connection, transaction, DatabaseName);

                    SanadKalaEntity Sanad = new SanadKalaEntity();
                    Sanad.FinancialYear = int.Parse(ReceiveFrommc.ReceiveFromMCDate.Substring(0, 4));
                    Sanad.GCompanyID = Guid.Empty;
                    Sanad.GInvID = Item.GInvID;
                    Sanad.GKalaID = Item.GkalaID;
                    Sanad.GKalaSecUnitID = Item.GSecKalaUnitID;
                    Sanad.GOperID = ReceiveFrommc.GReceiveFromMCID;
                    Sanad.OperDate = ReceiveFrommc.ReceiveFromMCDate;
                    Sanad.OperKind = (byte)EnumSanadKalaOperType.ReceiveFromMC;
                    Sanad.OtherCost = 0;
                    Sanad.RadyabiNo = Item.RadyabiNo;
                    Sanad.Sadere = 0;
                    Sanad.SaderePrice = 0;
                    Sanad.SecUnitSadere = 0;
                    Sanad.SecUnitVarede = Item.SecQuantity;
                    Sanad.SefareshNo = Item.SefareshNo;
                    Sanad.TotalPrice = 0;
                    Sanad.Varede = Item.Quntity;
                    Sanad.VaredePrice = 0;
                    LstSanad.Add(Sanad);
                }
                // The old records are deleted after the loop but before the insert. The rebuilt
                // list carries the same GOperID and kind, so swapping these two calls would delete
                // the new records as well.
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiveFrommc.GReceiveFromMCID, (byte)EnumSanadKalaOperType.ReceiveFromMC, connection, transaction, DatabaseName);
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

        public void Delete(ReceiveFromMCModel ReceiveFrommcModel, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // Sanad records are removed by GOperID and kind before the header they refer to,
                // inside the same transaction.
                SanadKalaData.DeleteSanadKalaByGOperID(ReceiveFrommcModel.GReceiveFromMCID, (byte)EnumSanadKalaOperType.ReceiveFromMC, connection, transaction, DatabaseName);
                ReceiveFromMCDAL.Delete(ReceiveFrommcModel.GReceiveFromMCID, connection, transaction, DatabaseName);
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
