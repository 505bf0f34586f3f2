using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The lines of documents of shipping goods to a maintenance centre (ShippingToMCDetail).</summary>
    public static class ShippingToMCDetailDAL
    {
        private const string Columns = "GShippingToMCDetailID, GShippingToMCID, GInvID, GkalaID, GSecKalaUnitID, Quntity, SecQuantity, SefareshNo, RadyabiNo";

        public static Guid Insert(ShippingToMCDetailModel Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (Detail.GShippingToMCDetailID == Guid.Empty)
                Detail.GShippingToMCDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ShippingToMCDetail] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")", Detail, SqlCon, SqlTran, DatabaseName);
            return Detail.GShippingToMCDetailID;
        }

        public static void Update(ShippingToMCDetailModel Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ShippingToMCDetail] SET GShippingToMCID = @GShippingToMCID, GInvID = @GInvID, GkalaID = @GkalaID, GSecKalaUnitID = @GSecKalaUnitID, Quntity = @Quntity,"
                + " SecQuantity = @SecQuantity, SefareshNo = @SefareshNo, RadyabiNo = @RadyabiNo WHERE GShippingToMCDetailID = @GShippingToMCDetailID", Detail, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GShippingToMCDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ShippingToMCDetail] WHERE GShippingToMCDetailID = @GShippingToMCDetailID", new { GShippingToMCDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGShippingToMCID(Guid GShippingToMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ShippingToMCDetail] WHERE GShippingToMCID = @GShippingToMCID", new { GShippingToMCID }, SqlCon, SqlTran, DatabaseName);
        }

        public static ShippingToMCDetailModel Select(Guid GShippingToMCDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<ShippingToMCDetailModel>("SELECT * FROM [ShippingToMCDetail] WHERE GShippingToMCDetailID = @GShippingToMCDetailID", new { GShippingToMCDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<ShippingToMCDetailModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ShippingToMCDetailModel>("SELECT * FROM [ShippingToMCDetail] ORDER BY GShippingToMCID", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
