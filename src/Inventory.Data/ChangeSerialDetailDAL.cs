/*
 * Writes, reads and deletes ChangeSerialDetail rows, each tying a serial change to one KalaSerial
 * row with its old and new serial numbers. ChangeSerialDAL.Select uses SelectByGChangeSerialID to
 * fill a change's serial list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class ChangeSerialDetailDAL
    {
        /// <summary>Writes one serial of a serial change, keeping the serial's present number as OldSerialNo.</summary>
        public static Guid Insert(ChangeSerialDetailModel Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new Guid is assigned only when the ID is empty, and the model keeps it.
            if (Detail.GChangeSerialDetailID == Guid.Empty)
                Detail.GChangeSerialDetailID = Guid.NewGuid();
            // OldSerialNo is copied from KalaSerial at insert time, so this must run before
            // KalaSerial's SerialNo is changed; otherwise the old and new numbers match. If no
            // KalaSerial row matches, nothing is inserted but the ID is still returned.
            SqlHelper.Execute("INSERT INTO [ChangeSerialDetail] (GChangeSerialDetailID, GChangeSerialID, GKalaSerialID, OldSerialNo, NewSerialNo)"
                + " SELECT @GChangeSerialDetailID, @GChangeSerialID, @GKalaSerialID, SerialNo, @NewSerialNo FROM [KalaSerial] WHERE GKalaSerialID = @GKalaSerialID",
                Detail, SqlCon, SqlTran, DatabaseName);
            return Detail.GChangeSerialDetailID;
        }

        public static List<ChangeSerialDetailModel> SelectByGChangeSerialID(Guid GChangeSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Returns every detail of one change, in no set order since the query has no ORDER BY.
            return SqlHelper.SelectList<ChangeSerialDetailModel>("SELECT * FROM [ChangeSerialDetail] WHERE GChangeSerialID = @GChangeSerialID", new { GChangeSerialID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGChangeSerialID(Guid GChangeSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes all detail rows of the change in one statement.
            SqlHelper.Execute("DELETE FROM [ChangeSerialDetail] WHERE GChangeSerialID = @GChangeSerialID", new { GChangeSerialID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
