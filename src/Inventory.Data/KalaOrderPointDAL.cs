using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Order points: for a good in a store, the stock at which to order, the most to hold and how much to order.</summary>
    public static class KalaOrderPointDAL
    {
        public static Guid Insert(decimal OrderPoint, decimal MaxInventory, bool AutoOrder, int OrderAmountTypeCode, decimal OrderAmountFixed, Guid GCompanyID, Guid GInvID, Guid GKalaID, Guid GKalaUnitID, int BuyDeadLine,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GKalaOrderPointId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaOrderPoint] (GKalaOrderPointId, OrderPoint, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed, GCompanyID, GInvID, GKalaID, GKalaUnitID, BuyDeadLine)"
                + " VALUES (@GKalaOrderPointId, @OrderPoint, @MaxInventory, @AutoOrder, @OrderAmountTypeCode, @OrderAmountFixed, @GCompanyID, @GInvID, @GKalaID, @GKalaUnitID, @BuyDeadLine)",
                new { GKalaOrderPointId, OrderPoint, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed, GCompanyID, GInvID, GKalaID, GKalaUnitID, BuyDeadLine }, SqlCon, SqlTran, DatabaseName);
            return GKalaOrderPointId;
        }

        public static void InsertGroup(List<KalaOrderPointModel> ListKalaOrderPoint, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (KalaOrderPointModel KP in ListKalaOrderPoint)
                KP.GKalaOrderPointId = Insert(KP.OrderPoint, KP.MaxInventory, KP.AutoOrder, KP.OrderAmountTypeCode, KP.OrderAmountFixed, KP.GCompanyID, KP.GInvID, KP.GKalaID, KP.GKalaUnitID, KP.BuyDeadLine, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(decimal OrderPoint, decimal MaxInventory, bool AutoOrder, int OrderAmountTypeCode, decimal OrderAmountFixed, Guid GKalaOrderPointId, Guid GCompanyID, Guid GInvID, Guid GKalaID, Guid GKalaUnitID, int BuyDeadLine,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [KalaOrderPoint] SET OrderPoint = @OrderPoint, MaxInventory = @MaxInventory, AutoOrder = @AutoOrder, OrderAmountTypeCode = @OrderAmountTypeCode, OrderAmountFixed = @OrderAmountFixed,"
                + " GCompanyID = @GCompanyID, GInvID = @GInvID, GKalaID = @GKalaID, GKalaUnitID = @GKalaUnitID, BuyDeadLine = @BuyDeadLine WHERE GKalaOrderPointId = @GKalaOrderPointId",
                new { OrderPoint, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed, GKalaOrderPointId, GCompanyID, GInvID, GKalaID, GKalaUnitID, BuyDeadLine }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GKalaOrderPointId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaOrderPoint] WHERE GKalaOrderPointId = @GKalaOrderPointId", new { GKalaOrderPointId }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [KalaOrderPoint] WHERE GInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Sets the stock (Mojoodi) held in the order points of the goods and stores the ledger rows touch to their balance in the rows' year.</summary>
        public static void UpdateFromSanadKala(List<SanadKalaEntity> LstSanadKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (SanadKalaEntity SanadKala in LstSanadKala)
                SqlHelper.Execute("UPDATE [KalaOrderPoint] SET Mojoodi = (SELECT COALESCE(SUM(s.Varede - s.Sadere), 0) FROM [SanadKala] s"
                    + " WHERE s.GKalaID = KalaOrderPoint.GKalaID AND s.GInvID = KalaOrderPoint.GInvID AND s.FinancialYear = @FinancialYear) WHERE GKalaID = @GKalaID AND GInvID = @GInvID",
                    new { SanadKala.GKalaID, SanadKala.GInvID, SanadKala.FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
