/*
 * Maps a bill-stock other-cost model to single data-layer calls for insert, read, list, update and
 * delete. No transaction is opened, so each call stands alone. The catch blocks rethrow unchanged,
 * so any data-layer exception reaches the caller as is. The cost-type, bill, GMoinId and GTafzil
 * keys are passed through without any check here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Transactions;
using DORSANEX.CommonLibrary.RegistryReader;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class BillStockOtherCostBLL
    {

        public BillStockOtherCostBLL()
        {
        }

        public System.Guid Insert(BillStockOtherCostModel billstockothercostModel, string DatabaseName = "")
        {
            Guid outGuid = new Guid();
            try
            {
                // Fields are passed by position, so their order must match the data-layer
                // signature.
                outGuid = BillStockOtherCostDAL.Insert(billstockothercostModel.Description, billstockothercostModel.Price, billstockothercostModel.BillStockOtherCostTypeCode, billstockothercostModel.GCompanyID, billstockothercostModel.GBillStockOtherCostTypeCode, billstockothercostModel.GBillStockId, billstockothercostModel.GMoinId, billstockothercostModel.GTafzilId, billstockothercostModel.GTafzil5Id, billstockothercostModel.GTafzil6Id, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }

            return outGuid;
        }


        public BillStockOtherCostModel Select(BillStockOtherCostModel billstockothercostModel, string DatabaseName = "")
        {
            if (billstockothercostModel != null)
                return BillStockOtherCostDAL.Select(billstockothercostModel.GBillStockOtherCostId, DatabaseName: DatabaseName);
            return null;
        }

        public List<BillStockOtherCostModel> SelectAll(string DatabaseName = "")
        {
            return BillStockOtherCostDAL.SelectAll(DatabaseName: DatabaseName);
        }

        public void Update(BillStockOtherCostModel billstockothercostModel, string DatabaseName = "")
        {
            try
            {
                // The argument order differs from Insert: the row key GBillStockOtherCostId comes
                // fourth, between the type code and the company key.
                BillStockOtherCostDAL.Update(billstockothercostModel.Description, billstockothercostModel.Price, billstockothercostModel.BillStockOtherCostTypeCode, billstockothercostModel.GBillStockOtherCostId, billstockothercostModel.GCompanyID, billstockothercostModel.GBillStockOtherCostTypeCode, billstockothercostModel.GBillStockId, billstockothercostModel.GMoinId, billstockothercostModel.GTafzilId, billstockothercostModel.GTafzil5Id, billstockothercostModel.GTafzil6Id, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        private bool CanDelete(BillStockOtherCostModel billstockothercostModel, string DatabaseName = "")
        {
            // Always true, so Delete always reaches the data call.
            return true;
        }

        public void Delete(BillStockOtherCostModel billstockothercostModel, string DatabaseName = "")
        {
            if (!CanDelete(billstockothercostModel, DatabaseName))
                return;
            try
            {
                // Only the row key is used; other model fields are ignored.
                BillStockOtherCostDAL.Delete(billstockothercostModel.GBillStockOtherCostId, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
        }//end of Delete method
    }
}
