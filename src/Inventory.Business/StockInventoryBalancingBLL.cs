/*
 * Handles stock inventory balancing records, which carry amounts, prices, GInvID, GKalaID,
 * GSanadID and GSanadKalaID references, and debit and credit keys at the Moin, Tafzil, Tafzil5 and
 * Tafzil6 levels. Insert and Update spread the model over long positional argument lists for
 * StockInventoryBalancingDAL. Select, SelectAll and HaveZiroPrice pass keys or date ranges through
 * unchanged. The two internal SelectBy...Top methods give other classes in the assembly a
 * yes-or-no answer about whether a GKalaID or GInvID appears here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class StockInventoryBalancingBLL
    {
        public StockInventoryBalancingBLL() { }
        public Guid Insert(StockInventoryBalancingModel SIB, string DatabaseName = "")
        {
            // Arguments are matched by position, and only DatabaseName is named. Adding or
            // reordering a field means changing this list and StockInventoryBalancingDAL.Insert
            // together.
            return StockInventoryBalancingDAL.Insert (SIB.GStockInventoryBalancingID
                                                      ,SIB.StockInventoryBalancingNo
                                                      ,SIB.DateRegister
                                                      ,SIB.Amount
                                                      ,SIB.Price
                                                      ,SIB.Description
                                                      ,SIB.RadyabiNo
                                                      ,SIB.SefareshNo
                                                      ,SIB.GCompanyID
                                                      ,SIB.GStockInventoryBalancingID
                                                      ,SIB.GInvID
                                                      ,SIB.GKalaID
                                                      ,SIB.GSanadID
                                                      ,SIB.GSanadKalaID
                                                      ,SIB.InventoryBalancingTypeCode
                                                      ,SIB.GDebitMoinId
                                                      ,SIB.GDebitTafzilId
                                                      ,SIB.GDebitTafzil5Id
                                                      ,SIB.GDebitTafzil6Id
                                                      ,SIB.GCreditMoinId
                                                      ,SIB.GCreditTafzilId
                                                      ,SIB.GCreditTafzil5Id
                                                      ,SIB.GCreditTafzil6Id
                                                      ,SIB.GKalaSecUnitID
                                                      ,SIB.SecUnitQuantity
                                                      ,SIB.IsFromInd
                                                      ,SIB.CreatedName
                                                      ,DatabaseName: DatabaseName);
        }
        public StockInventoryBalancingModel Select(StockInventoryBalancingModel StockInventoryBalancing, string DatabaseName = "")
        {
            // The model must not be null; only its GStockInventoryBalancingID is read, and the
            // method returns whatever the DAL returns.
            return StockInventoryBalancingDAL.Select(StockInventoryBalancing.GStockInventoryBalancingID, DatabaseName: DatabaseName);
        }
        /// <summary>
        /// GuCdoe, FromDate and ToDate go to the DAL as given. The dates are strings, so their
        /// format has to suit the data layer.
        /// </summary>
        public List<StockInventoryBalancingModel> SelectAll(Guid GuCdoe,string FromDate,string ToDate, string DatabaseName = "")
        {
            return StockInventoryBalancingDAL.SelectAll(GuCdoe,FromDate,ToDate, DatabaseName: DatabaseName);
        }
        public void Update(StockInventoryBalancingModel SIB, string DatabaseName = "")
        {
            // Positional like Insert, but this list starts at StockInventoryBalancingNo and
            // follows its own order, so it must be kept in line with
            // StockInventoryBalancingDAL.Update on its own.
            StockInventoryBalancingDAL.Update(SIB.StockInventoryBalancingNo
                                              ,SIB.DateRegister
                                              ,SIB.Amount
                                              ,SIB.Price
                                              ,SIB.Description
                                              ,SIB.RadyabiNo
                                              ,SIB.SefareshNo
                                              ,SIB.GCompanyID
                                              ,SIB.GStockInventoryBalancingID
                                              ,SIB.GInvID
                                              ,SIB.GKalaID
                                              ,SIB.GSanadID
                                              ,SIB.GSanadKalaID
                                              ,SIB.InventoryBalancingTypeCode
                                              ,SIB.GDebitMoinId
                                              ,SIB.GDebitTafzilId
                                              ,SIB.GDebitTafzil5Id
                                              ,SIB.GDebitTafzil6Id
                                              ,SIB.GCreditMoinId
                                              ,SIB.GCreditTafzilId
                                              ,SIB.GCreditTafzil5Id
                                              ,SIB.GCreditTafzil6Id
                                              ,SIB.GKalaSecUnitID
                                              ,SIB.SecUnitQuantity
                                              ,SIB.CreatedName
                                              ,DatabaseName: DatabaseName);            
        }
        /// <summary>
        /// Returns true for every input.
        /// </summary>
        private bool CanDelete(StockInventoryBalancingModel StockInventoryBalancing, string DatabaseName = "")
        {
            return true;
        }
        /// <summary>
        /// Deletes by GStockInventoryBalancingID alone; no other field of the model is read.
        /// </summary>
        public void Delete(StockInventoryBalancingModel StockInventoryBalancing, string DatabaseName = "")
        {
            StockInventoryBalancingDAL.Delete(StockInventoryBalancing.GStockInventoryBalancingID, DatabaseName: DatabaseName);
        }
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object SelectById =Inventory.Data.StockInventoryBalancingDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, DatabaseName: DatabaseName);
            // True only when the DAL value is non-null and parses to 1; null, 0 or other numbers
            // give false.
            if (SelectById != null && int.Parse(SelectById.ToString())== 1)
                return true;
            else
                return false;
        }

        internal bool SelectByGInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object SelectById =Inventory.Data.StockInventoryBalancingDAL.SelectByGInvIDTop(tblinvModel.GInvID, DatabaseName: DatabaseName);
            // The same rule applied to GInvID.
            if (SelectById != null && int.Parse(SelectById.ToString())== 1)
                return true;
            else
                return false;
        }

        public bool HaveZiroPrice(string FromDate, string ToDate, string DatabaseName = "")
        {
            // Returns the DAL's bool for the FromDate to ToDate range unchanged; the strings are
            // neither parsed nor checked here.
            return StockInventoryBalancingDAL.HaveZiroPrice(FromDate, ToDate, DatabaseName: DatabaseName);
        }
    }
}
