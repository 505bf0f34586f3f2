/*
 * Stores and reads serial-change headers in the ChangeSerial table through SqlHelper. Every method
 * passes its optional connection, transaction and database name straight on to SqlHelper. Insert
 * returns the header's ID. Select also fills the header's serial list through
 * ChangeSerialDetailDAL.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class ChangeSerialDAL
    {
        public static Guid Insert(ChangeSerialModel ChangeSerial, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty ID is replaced with a new Guid before writing, so an ID the caller set is
            // kept and the model holds the stored ID afterwards.
            if (ChangeSerial.GChangeSerialID == Guid.Empty)
                ChangeSerial.GChangeSerialID = Guid.NewGuid();
            // The model itself is the parameter object, so its property names must match
            // @GChangeSerialID and @ChangeSerialDate.
            SqlHelper.Execute("INSERT INTO [ChangeSerial] (GChangeSerialID, ChangeSerialDate) VALUES (@GChangeSerialID, @ChangeSerialDate)", ChangeSerial, SqlCon, SqlTran, DatabaseName);
            return ChangeSerial.GChangeSerialID;
        }

        /// <summary>The serial change with its serials.</summary>
        public static ChangeSerialModel Select(Guid GChangeSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            ChangeSerialModel ChangeSerial = SqlHelper.SelectOne<ChangeSerialModel>("SELECT * FROM [ChangeSerial] WHERE GChangeSerialID = @GChangeSerialID", new { GChangeSerialID }, SqlCon, SqlTran, DatabaseName);
            // Details are loaded only when the header exists; an unknown ID returns null without a
            // second query.
            if (ChangeSerial != null)
                ChangeSerial.LstSerials = ChangeSerialDetailDAL.SelectByGChangeSerialID(GChangeSerialID, SqlCon, SqlTran, DatabaseName);
            return ChangeSerial;
        }

        public static List<ChangeSerialModel> SelectAll(string FromDate, string ToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Both date bounds are inclusive and rows come back in date order; LstSerials is not
            // filled here, unlike in Select.
            return SqlHelper.SelectList<ChangeSerialModel>("SELECT * FROM [ChangeSerial] WHERE ChangeSerialDate >= @FromDate AND ChangeSerialDate <= @ToDate ORDER BY ChangeSerialDate",
                new { FromDate, ToDate }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GChangeSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the header row is deleted; its detail rows are removed separately by
            // ChangeSerialDetailDAL.DeleteByGChangeSerialID.
            SqlHelper.Execute("DELETE FROM [ChangeSerial] WHERE GChangeSerialID = @GChangeSerialID", new { GChangeSerialID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
