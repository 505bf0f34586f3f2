/*
 * Adds and reads StockOrderKind rows, whose OrderKindCode is a new Guid made by Insert and
 * returned to the caller. Select takes that Guid and gives null when no row matches, while
 * SelectAll returns every row sorted by OrderKindName; each call joins the given connection and
 * transaction or runs on one SqlHelper gets for it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class StockOrderKindDAL
    {
        public static Guid Insert(string OrderKindName, Guid GCompanyID, Guid GAccID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid OrderKindCode = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StockOrderKind] (OrderKindCode, OrderKindName, GCompanyID, GAccID) VALUES (@OrderKindCode, @OrderKindName, @GCompanyID, @GAccID)",
                new { OrderKindCode, OrderKindName, GCompanyID, GAccID }, SqlCon, SqlTran, DatabaseName);
            return OrderKindCode;
        }

        public static StockOrderKindModel Select(Guid OrderKindCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<StockOrderKindModel>("SELECT * FROM [StockOrderKind] WHERE OrderKindCode = @OrderKindCode", new { OrderKindCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<StockOrderKindModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<StockOrderKindModel>("SELECT * FROM [StockOrderKind] ORDER BY OrderKindName", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
