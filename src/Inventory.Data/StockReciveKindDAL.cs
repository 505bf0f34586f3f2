/*
 * Reads every stock-receive kind row in one query, sorted by ReciveKindCode, and passes the
 * optional connection, transaction and database name straight to SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class StockReciveKindDAL
    {
        public static List<StockReciveKindModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StockReciveKindModel>("SELECT * FROM [StockReciveKind] ORDER BY ReciveKindCode", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
