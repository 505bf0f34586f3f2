/*
 * Stores AttributeDaste rows (a key and a name) through SqlHelper. Select also loads the row's
 * detail lines via AttributeDasteDetailDAL over the same connection and transaction. SelectAll and
 * SelectAllByDataSet return the bare rows sorted by name, as a list or as a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class AttributeDasteDAL
    {
        public static Guid Insert(AttributeDasteModel AttributeDaste, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A preset key is kept; only Guid.Empty gets a new one.
            if (AttributeDaste.GAttributeDasteID == Guid.Empty)
                AttributeDaste.GAttributeDasteID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [AttributeDaste] (GAttributeDasteID, AttributeDasteName) VALUES (@GAttributeDasteID, @AttributeDasteName)", AttributeDaste, SqlCon, SqlTran, DatabaseName);
            return AttributeDaste.GAttributeDasteID;
        }

        public static AttributeDasteModel Select(Guid GAttributeDasteID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // When no row has the key, SelectOne's result is returned as it is and no detail query
            // runs.
            AttributeDasteModel AttributeDaste = SqlHelper.SelectOne<AttributeDasteModel>("SELECT * FROM [AttributeDaste] WHERE GAttributeDasteID = @GAttributeDasteID", new { GAttributeDasteID }, SqlCon, SqlTran, DatabaseName);
            if (AttributeDaste != null)
                AttributeDaste.LstAttributeDasteDetail = AttributeDasteDetailDAL.SelectByGAttributeDasteID(GAttributeDasteID, SqlCon, SqlTran, DatabaseName);
            return AttributeDaste;
        }

        public static List<AttributeDasteModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Returns headers only; LstAttributeDasteDetail is filled in solely by Select.
            return SqlHelper.SelectList<AttributeDasteModel>("SELECT * FROM [AttributeDaste] ORDER BY AttributeDasteName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static DataSet SelectAllByDataSet(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [AttributeDaste] ORDER BY AttributeDasteName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(AttributeDasteModel AttributeDaste, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [AttributeDaste] SET AttributeDasteName = @AttributeDasteName WHERE GAttributeDasteID = @GAttributeDasteID", AttributeDaste, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GAttributeDasteID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Deletes only the header row; detail lines are removed separately with
            // AttributeDasteDetailDAL.DeleteByGAttributeDasteID.
            SqlHelper.Execute("DELETE FROM [AttributeDaste] WHERE GAttributeDasteID = @GAttributeDasteID", new { GAttributeDasteID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
