/*
 * Stores and reads units of goods in the KalaUnit table, keyed by a numeric ID. Each method runs
 * one statement, handing the optional connection, transaction and database name straight to
 * SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaUnitData
    {
        public static long Insert(KalaUnitEntity KalaUnit, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An ID of 0 means the unit has none yet, and the next one is one past the largest
            // stored. With IDs 1, 2 and 5 the new unit gets 6, and an empty table gives 1; the ID
            // is written back into the entity.
            if (KalaUnit.ID == 0)
                KalaUnit.ID = Convert.ToInt64(SqlHelper.Scalar("SELECT ISNULL(MAX(ID), 0) + 1 FROM [KalaUnit]", null, SqlCon, SqlTran, DatabaseName));
            SqlHelper.Execute("INSERT INTO [KalaUnit] (ID, KalaUnitName) VALUES (@ID, @KalaUnitName)", KalaUnit, SqlCon, SqlTran, DatabaseName);
            return KalaUnit.ID;
        }

        public static List<KalaUnitEntity> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<KalaUnitEntity>("SELECT * FROM [KalaUnit] ORDER BY ID", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(KalaUnitEntity KalaUnit, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [KalaUnit] SET KalaUnitName = @KalaUnitName WHERE ID = @ID", KalaUnit, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(long ID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaUnit] WHERE ID = @ID", new { ID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
