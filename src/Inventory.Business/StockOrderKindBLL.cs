/*
 * Inserts, reads one and lists StockOrderKindModel rows through StockOrderKindDAL. Each call runs
 * without a shared transaction.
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
    public class StockOrderKindBLL
    {
       
        #region Methods

        /// <summary>
        /// OrderKindCode is not sent; the Guid that is returned comes from the DAL.
        /// </summary>
        public Guid Insert(StockOrderKindModel stockorderkindModel, string DatabaseName = "")
        {

            return StockOrderKindDAL.Insert(stockorderkindModel.OrderKindName, stockorderkindModel.GCompanyID, stockorderkindModel.GAccID, null, null, DatabaseName);

        }

        /// <summary>
        /// Looks up by OrderKindCode rather than by a Guid. A null argument returns null.
        /// </summary>
        public StockOrderKindModel Select(StockOrderKindModel stockorderkindModel, string DatabaseName = "")
        {
             if (stockorderkindModel != null)
                return StockOrderKindDAL.Select(stockorderkindModel.OrderKindCode, null, null, DatabaseName);
            return null;
        }

        public List<StockOrderKindModel> SelectAll(string DatabaseName = "")
        {
            return StockOrderKindDAL.SelectAll(null, null, DatabaseName);
        }
       
        #endregion
    }
}
