/*
 * Adds serial numbers to a stock counting and clears all serials of a counting; no method here
 * reads or updates them. Insert assigns a new GStoreWieldSerialID on the model when it is empty,
 * so the caller's object keeps the id, and binds the model's own GStoreWieldID and SerialNo.
 */
using System;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The serial numbers counted by a stock counting.</summary>
    public static class StoreWieldSerialDAL
    {
        public static Guid Insert(StoreWieldSerialModel StoreWieldSerial, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (StoreWieldSerial.GStoreWieldSerialID == Guid.Empty)
                StoreWieldSerial.GStoreWieldSerialID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StoreWieldSerial] (GStoreWieldSerialID, GStoreWieldID, SerialNo) VALUES (@GStoreWieldSerialID, @GStoreWieldID, @SerialNo)", StoreWieldSerial, SqlCon, SqlTran, DatabaseName);
            return StoreWieldSerial.GStoreWieldSerialID;
        }

        public static void DeleteByGStoreWieldID(Guid GStoreWieldID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [StoreWieldSerial] WHERE GStoreWieldID = @GStoreWieldID", new { GStoreWieldID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
