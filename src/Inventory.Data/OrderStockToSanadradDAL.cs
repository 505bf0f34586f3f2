/*
 * Records which voucher lines (Sanadrad) were made for which issue order and keeps those links
 * right when vouchers are merged. Single links are written and read by key, and lists of orders
 * are handled one distinct order at a time. TajmiSanad repoints links before calling the
 * accounting library's merge so that they follow the kept lines. UpdateOrderStockStatus then marks
 * as having a voucher every order that has any link.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;
using JalnovoAccData;
using JalnovoAccModel;

namespace Inventory.Data
{
    /// <summary>Links from issue orders to the voucher lines made for them (OrderStockToSanadrad).</summary>
    public static class OrderStockToSanadradDAL
    {
        public static Guid Insert(OrderStockToSanadradModel Model, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A new link gets a fresh Guid, written back into the model.
            if (Model.GOrderStockToSanadradID == Guid.Empty)
                Model.GOrderStockToSanadradID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [OrderStockToSanadrad] (GOrderStockToSanadradID, GCompanyID, GOrderStockID, GSanadID, GSanadradID) VALUES (@GOrderStockToSanadradID, @GCompanyID, @GOrderStockID, @GSanadID, @GSanadradID)",
                Model, SqlCon, SqlTran, DatabaseName);
            return Model.GOrderStockToSanadradID;
        }

        public static OrderStockToSanadradModel Select(Guid GOrderStockToSanadradID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<OrderStockToSanadradModel>("SELECT * FROM [OrderStockToSanadrad] WHERE GOrderStockToSanadradID = @GOrderStockToSanadradID", new { GOrderStockToSanadradID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<OrderStockToSanadradModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<OrderStockToSanadradModel>("SELECT * FROM [OrderStockToSanadrad]", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Every column but the key is overwritten from the arguments, so all must be given, not
        /// just those that change.
        /// </summary>
        public static void Update(Guid GCompanyID, Guid GOrderStockToSanadradID, Guid GOrderStockID, Guid GSanadID, Guid GSanadradID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [OrderStockToSanadrad] SET GCompanyID = @GCompanyID, GOrderStockID = @GOrderStockID, GSanadID = @GSanadID, GSanadradID = @GSanadradID WHERE GOrderStockToSanadradID = @GOrderStockToSanadradID",
                new { GCompanyID, GOrderStockToSanadradID, GOrderStockID, GSanadID, GSanadradID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GOrderStockToSanadradID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [OrderStockToSanadrad] WHERE GOrderStockToSanadradID = @GOrderStockToSanadradID", new { GOrderStockToSanadradID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGOrderStockIDTop(Guid GOrderStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Gives 1 when the order has any link and null when it has none.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [OrderStockToSanadrad] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The vouchers linked to the orders of the list, each once (GSanadID only).</summary>
        public static List<OrderStockToSanadradModel> SelectDistinctSanad(List<OrderStockToSanadradModel> LstOsts, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Runs one query per distinct order, then drops duplicates across orders, keeping the
            // first. If order A links to vouchers S and T and order B to S, the result is S, T.
            // Only GSanadID is filled in each model, and an empty list runs no query and returns
            // an empty list.
            return LstOsts.Select(o => o.GOrderStockID).Distinct()
                .SelectMany(GOrderStockID => SqlHelper.SelectList<OrderStockToSanadradModel>("SELECT DISTINCT GSanadID FROM [OrderStockToSanadrad] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName))
                .GroupBy(o => o.GSanadID).Select(g => g.First()).ToList();
        }

        /// <summary>Deletes the links of the orders of the list.</summary>
        public static void DeleteAll(List<OrderStockToSanadradModel> LstOsts, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Runs one delete per distinct order; an empty list deletes nothing.
            foreach (Guid GOrderStockID in LstOsts.Select(o => o.GOrderStockID).Distinct())
                SqlHelper.Execute("DELETE FROM [OrderStockToSanadrad] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Marks the orders that have voucher lines linked as having their voucher (final status 6).</summary>
        public static void UpdateOrderStockStatus(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Applies to every linked order in the whole table, not only those just linked, and
            // running it again changes nothing more.
            SqlHelper.Execute("UPDATE [OrderStock] SET FinalStatusCode = 6 WHERE GOrderStockID IN (SELECT GOrderStockID FROM [OrderStockToSanadrad])", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Merges the voucher's lines (SanadData.ConvertTajmieSanadByGuid), first pointing the links of each line merged away at the line kept, the first of its group.</summary>
        public static void TajmiSanad(Guid gSanadID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Lines are grouped by account, the three sub-details, AccKind and side, where any
            // nonzero Debit counts as debit and Debit 0 as credit. Two debit lines on one account
            // with the same sub-details fall in one group, and a credit line on that account in
            // another.
            foreach (var Group in SanadradData.SelectAll(gSanadID, "", SqlCon, SqlTran, DatabaseName)
                .GroupBy(Line => new { Line.GAccID, Line.GSubDetailID, Line.GSubDetailID5, Line.GSubDetailID6, Line.AccKind, IsDebit = Line.Debit != 0 }))
                foreach (SanadradModel Line in Group.Skip(1))
                    SqlHelper.Execute("UPDATE [OrderStockToSanadrad] SET GSanadradID = @Kept WHERE GSanadradID = @GSanadradID", new { Kept = Group.First().GSanadradID, Line.GSanadradID }, SqlCon, SqlTran, DatabaseName);
            // Runs after the links are moved; otherwise links would still point at the lines
            // merged away.
            SanadData.ConvertTajmieSanadByGuid(gSanadID, SqlCon, SqlTran, DatabaseName);
        }
    }
}
