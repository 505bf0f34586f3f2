/*
 * Adds and lists the rows of [CountingType] through SqlHelper. The optional connection,
 * transaction and database name go to SqlHelper unchanged, so callers can run these calls
 * alongside their other data calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class CountingTypeDAL
    {
        public static Guid Insert(int CountingTypeCode, string CountingTypeTitle, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is always made here and never taken from the caller. It is returned because
            // the caller has no other way to refer to the new row.
            Guid GCountingTypeID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [CountingType] (GCountingTypeID, CountingTypeCode, CountingTypeTitle, GCompanyID) VALUES (@GCountingTypeID, @CountingTypeCode, @CountingTypeTitle, @GCompanyID)",
                new { GCountingTypeID, CountingTypeCode, CountingTypeTitle, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GCountingTypeID;
        }

        public static List<CountingTypeModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<CountingTypeModel>("SELECT * FROM [CountingType] ORDER BY CountingTypeCode", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
