using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The lines of documents of receiving goods back from a maintenance centre (ReceiveFromMCDetail).</summary>
    public static class ReceiveFromMCDetailDAL
    {
        private const string Columns = "GReceiveFromMCDetailID, GReceiveFromMCID, GInvID, GkalaID, GSecKalaUnitID, Quntity, SecQuantity, SefareshNo, RadyabiNo";

        public static Guid Insert(ReceiveFromMCDetailModel Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (Detail.GReceiveFromMCDetailID == Guid.Empty)
                Detail.GReceiveFromMCDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ReceiveFromMCDetail] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")", Detail, SqlCon, SqlTran, DatabaseName);
            return Detail.GReceiveFromMCDetailID;
        }

        public static void Update(ReceiveFromMCDetailModel Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ReceiveFromMCDetail] SET GReceiveFromMCID = @GReceiveFromMCID, GInvID = @GInvID, GkalaID = @GkalaID, GSecKalaUnitID = @GSecKalaUnitID, Quntity = @Quntity,"
                + " SecQuantity = @SecQuantity, SefareshNo = @SefareshNo, RadyabiNo = @RadyabiNo WHERE GReceiveFromMCDetailID = @GReceiveFromMCDetailID", Detail, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GReceiveFromMCDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ReceiveFromMCDetail] WHERE GReceiveFromMCDetailID = @GReceiveFromMCDetailID", new { GReceiveFromMCDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGReceiveFromMCID(Guid GReceiveFromMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ReceiveFromMCDetail] WHERE GReceiveFromMCID = @GReceiveFromMCID", new { GReceiveFromMCID }, SqlCon, SqlTran, DatabaseName);
        }

        public static ReceiveFromMCDetailModel Select(Guid GReceiveFromMCDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<ReceiveFromMCDetailModel>("SELECT * FROM [ReceiveFromMCDetail] WHERE GReceiveFromMCDetailID = @GReceiveFromMCDetailID", new { GReceiveFromMCDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<ReceiveFromMCDetailModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ReceiveFromMCDetailModel>("SELECT * FROM [ReceiveFromMCDetail] ORDER BY GReceiveFromMCID", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
