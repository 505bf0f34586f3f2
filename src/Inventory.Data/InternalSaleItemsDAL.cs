/*
 * Writes, reads and deletes the goods lines of internal sales in [InternalSaleItems]. Each line
 * has its own key and the lines are grouped by GInternalSaleId. Insert builds its column and
 * parameter lists from one Columns string. DeleteByGInternalSaleId is the step
 * InternalSaleDAL.Delete runs before it removes the sale.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods of an internal sale (InternalSaleItems).</summary>
    public static class InternalSaleItemsDAL
    {
        /// <summary>
        /// The first name is the line's own key. Each name must match an InternalSaleItemsModel
        /// property, and Insert's Replace relies on the ", " separators.
        /// </summary>
        private const string Columns = "GInternalSaleItemId, GInternalSaleId, GKalaID, Quantityv1, GKalaSecUnitID, SecUnitQuantity, UnitPrice, BuyQfPrice, SaleQfPrice, SefareshNo, RadyabiNo, InternalSaleItemsDesc";

        public static Guid Insert(InternalSaleItemsModel InternalSaleItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key already set by the caller is kept. An empty key is replaced in the model
            // itself, so the caller also sees the new value.
            if (InternalSaleItem.GInternalSaleItemId == Guid.Empty)
                InternalSaleItem.GInternalSaleItemId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [InternalSaleItems] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")", InternalSaleItem, SqlCon, SqlTran, DatabaseName);
            return InternalSaleItem.GInternalSaleItemId;
        }

        public static List<InternalSaleItemsModel> SelectByGInternalSaleId(Guid GInternalSaleId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<InternalSaleItemsModel>("SELECT * FROM [InternalSaleItems] WHERE GInternalSaleId = @GInternalSaleId", new { GInternalSaleId }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGInternalSaleId(Guid GInternalSaleId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [InternalSaleItems] WHERE GInternalSaleId = @GInternalSaleId", new { GInternalSaleId }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [InternalSaleItems] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
