/*
 * Saves a barcode-print master record together with its detail rows as one unit. Insert, Update
 * and Delete each take a connection from the connection manager and begin a SqlTransaction on it.
 * They pass that same connection and transaction to every master and detail data call, commit only
 * after all succeed, and roll back and rethrow on any exception. Update rewrites the details by
 * deleting every stored detail of the master and inserting the model's list again, while Delete
 * removes details before the master. Select reads the master and then attaches its detail list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Transactions;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    [DataObject]
    public class BarcodePrintMasterBLL
    {
        public BarcodePrintMasterBLL()
        {
        }

        public Guid Insert(BarcodePrintMasterModel BarcodePrint, string DatabaseName = "")
        {
            Guid outGuid = new Guid();
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction must be begun here and handed to each data call; a call made without
            // it would not be undone by the rollback below.
            SqlTransaction tran = con.BeginTransaction();
            try
            {
                outGuid = BarcodePrintMasterDAL.Insert(BarcodePrint.GStatementPriceMainID, BarcodePrint.PrintDate, BarcodePrint.PrintCount, BarcodePrint.Descrioption, BarcodePrint.GCompanyID, con, tran, DatabaseName);
                foreach (BarcodePrintDetailModel barcode in BarcodePrint.lstBarcodePrintDetail)
                {
                    // Each detail is linked to the key just returned for the new master, not to
                    // the detail model's own master key. An empty list writes only the master. A
                    // null list throws inside the try, so the master insert is rolled back.
                    BarcodePrintDetailDAL.Insert(barcode.BarcodePrintCount, barcode.GCompanyID, outGuid, barcode.GKalaID, con, tran, DatabaseName);
                }
                // tran is cleared after the commit so CloseConnection receives no transaction to
                // act on.
                tran.Commit(); tran = null;
                DorsanexConnectionManager.CloseConnection(con, tran);
            }
            catch
            {
                tran.Rollback(); tran = null;
                DorsanexConnectionManager.CloseConnection(con, tran);
                throw;
            }
            return outGuid;
        }//end of Insert method

        public BarcodePrintMasterModel Select(BarcodePrintMasterModel barcodeprintmasterModel, string DatabaseName = "")
        {
            BarcodePrintMasterModel newbarcodeprintmasterModel = null;
            if (barcodeprintmasterModel != null)
            {
                newbarcodeprintmasterModel = BarcodePrintMasterDAL.Select(barcodeprintmasterModel.GBarcodePrintMasterID, DatabaseName: DatabaseName);
                // A null argument skips both reads and returns null. Otherwise the details are
                // read in a separate call that runs outside any transaction.
                newbarcodeprintmasterModel.lstBarcodePrintDetail = BarcodePrintDetailDAL.SelectByGBarcodePrintMasterID(barcodeprintmasterModel.GBarcodePrintMasterID, DatabaseName: DatabaseName);
            }
            return newbarcodeprintmasterModel;
        }//end of Select method

        public List<BarcodePrintMasterModel> SelectAll(string DatabaseName = "")
        {
            List<BarcodePrintMasterModel> lstbarcodeprintmasterModel = BarcodePrintMasterDAL.SelectAll(DatabaseName: DatabaseName);
            return lstbarcodeprintmasterModel;
        }//end of SelectAll method

        public void Update(BarcodePrintMasterModel BarcodePrint, string DatabaseName = "")
        {
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction tran = con.BeginTransaction();
            try
            {
                BarcodePrintMasterDAL.Update(BarcodePrint.GStatementPriceMainID, BarcodePrint.PrintDate, BarcodePrint.PrintCount, BarcodePrint.Descrioption, BarcodePrint.GBarcodePrintMasterID, BarcodePrint.GCompanyID, con, tran, DatabaseName);
                // Delete-then-insert replaces the whole detail set: details dropped from the list
                // disappear, and every kept detail gets a new key on each update.
                BarcodePrintDetailDAL.DeleteByGBarcodePrintMasterID(BarcodePrint.GBarcodePrintMasterID, con, tran, DatabaseName);
                foreach (BarcodePrintDetailModel barcode in BarcodePrint.lstBarcodePrintDetail)
                {
                    // Each detail takes the outer model's master key, not its own.
                    BarcodePrintDetailDAL.Insert(barcode.BarcodePrintCount, barcode.GCompanyID, BarcodePrint.GBarcodePrintMasterID, barcode.GKalaID, con, tran, DatabaseName);
                }
                tran.Commit(); tran = null;
                DorsanexConnectionManager.CloseConnection(con, tran);
            }
            catch
            {
                tran.Rollback(); tran = null;
                DorsanexConnectionManager.CloseConnection(con, tran);
                throw;
            }
        }//end of Update method

        public void Delete(BarcodePrintMasterModel BarcodePrint, string DatabaseName = "")
        {
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction tran = con.BeginTransaction();
            try
            {
                // Details are removed before the master, so no detail row remains for a deleted
                // master.
                BarcodePrintDetailDAL.DeleteByGBarcodePrintMasterID(BarcodePrint.GBarcodePrintMasterID, con, tran, DatabaseName);
                BarcodePrintMasterDAL.Delete(BarcodePrint.GBarcodePrintMasterID, con, tran, DatabaseName);
                tran.Commit(); tran = null;
                DorsanexConnectionManager.CloseConnection(con, tran);
            }
            catch
            {
                // Rolls back only a transaction that has not yet been committed and cleared.
                if (tran != null)
                {
                    tran.Rollback(); tran = null;
                }
                DorsanexConnectionManager.CloseConnection(con, tran);
                throw;
            }
        }//end of Delete method
    }
}
