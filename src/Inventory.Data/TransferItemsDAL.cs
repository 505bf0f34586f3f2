using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods of a transfer (TransferItems).</summary>
    public static class TransferItemsDAL
    {
        private const string Columns = "GTransferItemID, GCompanyID, GTransferID, GKalaID, Quantityv1, QuantityDesc, GKalaSecUnitID, SecUnitQuantity, UnitPrice, SefareshNo, RadyabiNo,"
            + " QualityCode, TransferItemsDesc, GRequestKalaDetailID, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId";

        /// <summary>Writes the item when the transfer's source store holds its quantity of the good in the transfer's year; else refuses it.</summary>
        public static Guid Insert(TransferItemsModel TransferItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (TransferItem.GTransferItemID == Guid.Empty)
                TransferItem.GTransferItemID = Guid.NewGuid();
            int Written = SqlHelper.Execute("INSERT INTO [TransferItems] (" + Columns + ") SELECT @" + Columns.Replace(", ", ", @") + " FROM [Transfer] t WHERE t.GTransferID = @GTransferID"
                + " AND (SELECT ISNULL(SUM(s.Varede - s.Sadere), 0) FROM [SanadKala] s WHERE s.GInvID = t.GFromInvID AND s.GKalaID = @GKalaID AND s.FinancialYear = t.FinancialYear) >= @Quantityv1",
                TransferItem, SqlCon, SqlTran, DatabaseName);
            if (Written == 0)
                throw new InvalidOperationException("The source store does not hold " + TransferItem.Quantityv1 + " of the good " + TransferItem.GKalaID + ".");
            return TransferItem.GTransferItemID;
        }

        public static List<TransferItemsModel> SelectByGTransferID(Guid GTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<TransferItemsModel>("SELECT * FROM [TransferItems] WHERE GTransferID = @GTransferID", new { GTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGTransferID(Guid GTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [TransferItems] WHERE GTransferID = @GTransferID", new { GTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [TransferItems] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
