/*
 * Stores the detail lines of an AttributeDaste through SqlHelper: insert one, read all lines of a
 * parent sorted by name, or delete all lines of a parent. AttributeDasteDAL.Select uses the read
 * to fill its LstAttributeDasteDetail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeDasteDetailDAL
    {
        public static Guid Insert(AttributeDasteDetailModel AttributeDasteDetail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A preset key is kept; only Guid.Empty is replaced with a new Guid.
            if (AttributeDasteDetail.GAttributeDasteDetailID == Guid.Empty)
                AttributeDasteDetail.GAttributeDasteDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [AttributeDasteDetail] (GAttributeDasteDetailID, GAttributeDasteID, AttributeDasteDetailName) VALUES (@GAttributeDasteDetailID, @GAttributeDasteID, @AttributeDasteDetailName)", AttributeDasteDetail, SqlCon, SqlTran, DatabaseName);
            return AttributeDasteDetail.GAttributeDasteDetailID;
        }

        public static List<AttributeDasteDetailModel> SelectByGAttributeDasteID(Guid GAttributeDasteID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<AttributeDasteDetailModel>("SELECT * FROM [AttributeDasteDetail] WHERE GAttributeDasteID = @GAttributeDasteID ORDER BY AttributeDasteDetailName", new { GAttributeDasteID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGAttributeDasteID(Guid GAttributeDasteID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes every line of the parent in one statement.
            SqlHelper.Execute("DELETE FROM [AttributeDasteDetail] WHERE GAttributeDasteID = @GAttributeDasteID", new { GAttributeDasteID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
