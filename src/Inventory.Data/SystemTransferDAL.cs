/*
 * Keeps the definitions of transfers between systems, each with a GUID key, a numeric
 * SystemTransferCode and a name: insert, update, delete, read one and list all sorted by code.
 * Each method that takes arguments builds an anonymous parameter object from them and hands it to
 * SqlHelper with the optional connection, transaction and database name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Definitions of data transfers between systems (SystemTransfer); their tables are in SystemTransferItem.</summary>
    public static class SystemTransferDAL
    {
        public static Guid Insert(Guid GSystemTransferID, int SystemTransferCode, string SystemTransferName, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A non-empty id is written unchanged; Guid.Empty is replaced, and the id actually
            // written is returned.
            if (GSystemTransferID == Guid.Empty)
                GSystemTransferID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [SystemTransfer] (GSystemTransferID, SystemTransferCode, SystemTransferName) VALUES (@GSystemTransferID, @SystemTransferCode, @SystemTransferName)",
                new { GSystemTransferID, SystemTransferCode, SystemTransferName }, SqlCon, SqlTran, DatabaseName);
            return GSystemTransferID;
        }

        public static void Update(Guid GSystemTransferID, int SystemTransferCode, string SystemTransferName, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The GUID finds the row and stays unchanged, while code and name are both overwritten
            // from the arguments.
            SqlHelper.Execute("UPDATE [SystemTransfer] SET SystemTransferCode = @SystemTransferCode, SystemTransferName = @SystemTransferName WHERE GSystemTransferID = @GSystemTransferID",
                new { GSystemTransferID, SystemTransferCode, SystemTransferName }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GSystemTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the SystemTransfer row is deleted; this method removes no SystemTransferItem
            // rows.
            SqlHelper.Execute("DELETE FROM [SystemTransfer] WHERE GSystemTransferID = @GSystemTransferID", new { GSystemTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static SystemTransferModel Select(Guid GSystemTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<SystemTransferModel>("SELECT * FROM [SystemTransfer] WHERE GSystemTransferID = @GSystemTransferID", new { GSystemTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<SystemTransferModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Sorting by the numeric code places 2 before 10, as a numeric column compares values
            // rather than text.
            return SqlHelper.SelectList<SystemTransferModel>("SELECT * FROM [SystemTransfer] ORDER BY SystemTransferCode", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
