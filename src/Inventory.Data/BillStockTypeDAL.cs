/*
 * Reads the stock bill types, every row ordered by BillStockTypeCode, passing the caller's
 * optional connection, transaction and database name to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class BillStockTypeDAL
    {
        public static List<BillStockTypeModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<BillStockTypeModel>("SELECT * FROM [BillStockType] ORDER BY BillStockTypeCode", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
