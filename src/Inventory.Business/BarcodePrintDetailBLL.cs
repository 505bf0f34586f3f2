/*
 * Wraps the barcode-print detail data calls. Insert and Delete copy fields from a detail model
 * into single data-layer calls, and the two internal checks ask the data layer for a count and
 * turn it into a yes/no answer. No connection or transaction is opened here, so each call runs on
 * its own; the multi-row, transactional detail work is done by the master class.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Transactions;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    /// <summary>
    /// DataObject lets design-time data-binding tools list the class as a data source.
    /// </summary>
    [DataObject]
    public class BarcodePrintDetailBLL
    {
        public BarcodePrintDetailBLL()
        {
        }
        public Guid Insert(BarcodePrintDetailModel barcodeprintdetailModel, string DatabaseName = "")
        {
            Guid outGuid = new Guid();
            try
            {
                // Only the count, company, master and GKalaID values are passed, so other model
                // fields are not written. The catch just rethrows with the original stack, so
                // failures reach the caller unchanged.
                outGuid = BarcodePrintDetailDAL.Insert(barcodeprintdetailModel.BarcodePrintCount, barcodeprintdetailModel.GCompanyID, barcodeprintdetailModel.GBarcodePrintMasterID, barcodeprintdetailModel.GKalaID, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
            return outGuid;
        }//end of Insert method

        private bool CanDelete(BarcodePrintDetailModel barcodeprintdetailModel, string DatabaseName = "")
        {
            // Always true, so Delete never stops early.
            return true;
        }//end of CanDelete method

        public void Delete(BarcodePrintDetailModel barcodeprintdetailModel, string DatabaseName = "")
        {
            if (!CanDelete(barcodeprintdetailModel, DatabaseName))
                return;
            try
            {
                BarcodePrintDetailDAL.Delete(barcodeprintdetailModel.GBarcodePrintDetailID, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
        }//end of Delete method

        internal bool SelectByGBarcodePrintMasterIDTop(BarcodePrintMasterModel barcodeprintmasterModel, string DatabaseName = "")
        {
            object count = BarcodePrintDetailDAL.SelectByGBarcodePrintMasterIDTop(barcodeprintmasterModel.GBarcodePrintMasterID, DatabaseName: DatabaseName);
            // True only when the returned value parses to exactly 1. For example, "1" gives true,
            // "0" or "2" gives false, and null gives false without parsing. A non-numeric value
            // makes Int32.Parse throw.
            if (count != null && Int32.Parse(count.ToString()) == 1)
            {
                return true;
            }
            return false;
        }//end of SelectByGBarcodePrintMasterIDTop method
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            // Same rule as above, but keyed by the model's GKalaID.
            object count = BarcodePrintDetailDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, DatabaseName: DatabaseName);
            if (count != null && Int32.Parse(count.ToString()) == 1)
            {
                return true;
            }
            return false;
        }//end of SelectByGKalaIDTop method
    }
}
