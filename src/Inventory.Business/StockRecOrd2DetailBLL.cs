/*
 * Pass-through CRUD for StockRecOrd2DetailModel. Insert and Update unpack the model into
 * individual fields for StockRecOrd2DetailDAL, while Select and Delete use only the row id. Each
 * call runs with no shared connection or transaction. Delete goes through CanDelete first, which
 * returns true for every input, so the guard never stops a delete. SelectByGOrderKindCodeTop is
 * internal and acts as a reference probe keyed on an order-kind code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Business 
{
    [System.ComponentModel.DataObject]
    public class StockRecOrd2DetailBLL
    {
        public StockRecOrd2DetailBLL()
        {

        }


        /// <summary>
        /// GStockRecOrd2DetailID is not passed in; the new id comes back from the DAL as the return
        /// value. The catch with a bare throw rethrows the original exception with its stack trace,
        /// so failures behave as if there were no try block.
        /// </summary>
        public Guid Insert(StockRecOrd2DetailModel stockrecord2detailModel, string DatabaseName = "")
        {
            Guid result = new Guid();
            try
            {
                result = Data.StockRecOrd2DetailDAL.Insert(
                    stockrecord2detailModel.GCompanyID,
                    stockrecord2detailModel.GDetailID,
                    stockrecord2detailModel.GOrderKindCode,
                    stockrecord2detailModel.GReciveKindCode,
                    stockrecord2detailModel.GAccID,
                    stockrecord2detailModel.RecOrdKind,
                    stockrecord2detailModel.OrderKindCode,
                    stockrecord2detailModel.ReciveKindCode, null, null, DatabaseName);
            }
            catch
            { throw; }

            return result;
        }

        /// <summary>
        /// Null in, null out; a non-null model is looked up by its GStockRecOrd2DetailID only.
        /// </summary>
        public StockRecOrd2DetailModel Select(StockRecOrd2DetailModel stockrecord2detailModel, string DatabaseName = "")
        {
            if (stockrecord2detailModel != null)
                return Data.StockRecOrd2DetailDAL.Select(stockrecord2detailModel.GStockRecOrd2DetailID, null, null, DatabaseName);
            else
                return null;
        }

        public List<StockRecOrd2DetailModel> SelectAll(string DatabaseName = "")
        {
            return Data.StockRecOrd2DetailDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Unlike Insert, the row id is passed as the first argument to select the row to change,
        /// and each listed field is sent from the model as given.
        /// </summary>
        public void Update(StockRecOrd2DetailModel stockrecord2detailModel, string DatabaseName = "")
        {
            try
            {
                Data.StockRecOrd2DetailDAL.Update(
                    stockrecord2detailModel.GStockRecOrd2DetailID,
                    stockrecord2detailModel.GCompanyID,
                    stockrecord2detailModel.GDetailID,
                    stockrecord2detailModel.GOrderKindCode,
                    stockrecord2detailModel.GReciveKindCode,
                    stockrecord2detailModel.GAccID,
                    stockrecord2detailModel.RecOrdKind,
                    stockrecord2detailModel.OrderKindCode,
                    stockrecord2detailModel.ReciveKindCode, null, null, DatabaseName);
            }
            catch
            { throw; }
        }
        /// <summary>
        /// Takes both arguments but ignores them, so any model, including null, counts as
        /// deletable.
        /// </summary>
        private bool CanDelete(StockRecOrd2DetailModel stockrecord2detailModel, string DatabaseName = "")
        {
            return true;
        }
        /// <summary>
        /// Because CanDelete returns true, the early return is never taken. A null model then
        /// throws NullReferenceException when its id is read.
        /// </summary>
        public void Delete(StockRecOrd2DetailModel stockrecord2detailModel, string DatabaseName = "")
        {
            if (CanDelete(stockrecord2detailModel, DatabaseName) == false)
                return;

            try
            {
                Data.StockRecOrd2DetailDAL.Delete(
                    stockrecord2detailModel.GStockRecOrd2DetailID, null, null, DatabaseName);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Probes by the model's OrderKindCode rather than a Guid. It returns true only when the
        /// DAL scalar parses to 1.
        /// </summary>
        internal bool SelectByGOrderKindCodeTop(StockOrderKindModel stockorderkindModel, string DatabaseName = "")
        {
            Object result = Data.StockRecOrd2DetailDAL.SelectByGOrderKindCodeTop(stockorderkindModel.OrderKindCode, null, null, DatabaseName);

            if (result != null && int.Parse(result.ToString()) == 1)
                return true;
            else
                return false;
        }
    }
}
