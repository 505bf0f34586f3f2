/*
 * Looks up rows of [FinalStatus] by their integer Code, one at a time or as a list. No method here
 * writes to the table.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class FinalStatusDAL
    {
        public static FinalStatusModel Select(int Code, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<FinalStatusModel>("SELECT * FROM [FinalStatus] WHERE Code = @Code", new { Code }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<FinalStatusModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The list is ordered by Code, so lists built from it follow the status numbering.
            return SqlHelper.SelectList<FinalStatusModel>("SELECT * FROM [FinalStatus] ORDER BY Code", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
