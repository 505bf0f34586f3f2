/*
 * Gives the two maintenance-centre document kinds one shared data access: table, key and date
 * column names are built once from the model type's name and filled into each method's SQL.
 * Documents and their lines are written separately, through MCDocumentDAL and MCDocumentDetailDAL,
 * while Delete and Select reach both tables. Keys are Guids read and set by reflection, so each
 * model needs a Guid property named exactly as its key, and a document model also a LstDetail
 * property that takes a List<TDetail>.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Inventory.Data
{
    /// <summary>
    /// Documents of a maintenance centre, written once for both kinds: shipping goods to it (ShippingToMCDAL) and receiving them back (ReceiveFromMCDAL).
    /// The table is named as the model without "Model" (ShippingToMC), its key is G{table}ID and its date {table}Date; its lines are in {table}Detail.
    /// </summary>
    public class MCDocumentDAL<TModel, TDetail> where TModel : new() where TDetail : new()
    {
        /// <summary>
        /// Computed once for each closed generic type; Replace drops every "Model" in the name, not
        /// only a trailing one.
        /// </summary>
        private static readonly string Table = typeof(TModel).Name.Replace("Model", "");
        private static readonly string Key = "G" + Table + "ID";
        private static readonly PropertyInfo KeyProperty = typeof(TModel).GetProperty(Key);

        public static Guid Insert(TModel Document, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty key means a new document: a fresh Guid is set on the caller's object before
            // the insert, and that value is what is returned.
            if ((Guid)KeyProperty.GetValue(Document) == Guid.Empty)
                KeyProperty.SetValue(Document, Guid.NewGuid());
            SqlHelper.Execute("INSERT INTO [" + Table + "] (" + Key + ", " + Table + "Date) VALUES (@" + Key + ", @" + Table + "Date)", Document, SqlCon, SqlTran, DatabaseName);
            return (Guid)KeyProperty.GetValue(Document);
        }

        public static void Update(TModel Document, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [" + Table + "] SET " + Table + "Date = @" + Table + "Date WHERE " + Key + " = @" + Key, Document, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the document with its lines.</summary>
        public static void Delete(Guid GDocumentID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Lines go first so none is left pointing at a document already removed; both
            // statements run in one batch with the same parameter.
            SqlHelper.Execute("DELETE FROM [" + Table + "Detail] WHERE " + Key + " = @GDocumentID; DELETE FROM [" + Table + "] WHERE " + Key + " = @GDocumentID",
                new { GDocumentID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The document with its lines (LstDetail).</summary>
        public static TModel Select(Guid GDocumentID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            TModel Document = SqlHelper.SelectOne<TModel>("SELECT * FROM [" + Table + "] WHERE " + Key + " = @GDocumentID", new { GDocumentID }, SqlCon, SqlTran, DatabaseName);
            // When no document is found, no lines are read and the null is returned; otherwise
            // LstDetail is replaced with every line carrying the document's key, in no set order.
            if (Document != null)
                typeof(TModel).GetProperty("LstDetail").SetValue(Document,
                    SqlHelper.SelectList<TDetail>("SELECT * FROM [" + Table + "Detail] WHERE " + Key + " = @GDocumentID", new { GDocumentID }, SqlCon, SqlTran, DatabaseName));
            return Document;
        }

        public static List<TModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Documents come back without their lines, oldest date first.
            return SqlHelper.SelectList<TModel>("SELECT * FROM [" + Table + "] ORDER BY " + Table + "Date", null, SqlCon, SqlTran, DatabaseName);
        }
    }

    /// <summary>The lines of documents of a maintenance centre ({table}Detail, keys G{table}DetailID and the document's G{table}ID); see MCDocumentDAL.</summary>
    public class MCDocumentDetailDAL<TDetail> where TDetail : new()
    {
        private static readonly string Table = typeof(TDetail).Name.Replace("Model", "");
        private static readonly string Key = "G" + Table + "ID";
        /// <summary>
        /// For ShippingToMCDetailModel this gives Table ShippingToMCDetail, Key
        /// GShippingToMCDetailID and, with "Detail" removed, DocumentKey GShippingToMCID, the
        /// column MCDocumentDAL deletes lines by.
        /// </summary>
        private static readonly string DocumentKey = Key.Replace("Detail", "");
        /// <summary>
        /// The columns every line writes besides its own key, in one order for insert and update;
        /// each needs a same-named property.
        /// </summary>
        private static readonly string Columns = DocumentKey + ", GInvID, GkalaID, GSecKalaUnitID, Quntity, SecQuantity, SefareshNo, RadyabiNo";
        private static readonly PropertyInfo KeyProperty = typeof(TDetail).GetProperty(Key);

        public static Guid Insert(TDetail Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if ((Guid)KeyProperty.GetValue(Detail) == Guid.Empty)
                KeyProperty.SetValue(Detail, Guid.NewGuid());
            // The first column gets its @ from the literal before Columns, and Replace adds one
            // after each ", ", so the values read @GShippingToMCID, @GInvID and so on.
            SqlHelper.Execute("INSERT INTO [" + Table + "] (" + Key + ", " + Columns + ") VALUES (@" + Key + ", @" + Columns.Replace(", ", ", @") + ")", Detail, SqlCon, SqlTran, DatabaseName);
            return (Guid)KeyProperty.GetValue(Detail);
        }

        public static void Update(TDetail Detail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The regex turns each name into an assignment, e.g. GInvID into GInvID = @GInvID, and
            // keeps the commas, so every listed column, the document key included, is overwritten.
            SqlHelper.Execute("UPDATE [" + Table + "] SET " + Regex.Replace(Columns, @"(\w+)", "$1 = @$1") + " WHERE " + Key + " = @" + Key, Detail, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [" + Table + "] WHERE " + Key + " = @GDetailID", new { GDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        protected static void DeleteByDocument(Guid GDocumentID, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Removes all lines of one document; each concrete detail DAL exposes it under its own
            // name.
            SqlHelper.Execute("DELETE FROM [" + Table + "] WHERE " + DocumentKey + " = @GDocumentID", new { GDocumentID }, SqlCon, SqlTran, DatabaseName);
        }

        public static TDetail Select(Guid GDetailID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TDetail>("SELECT * FROM [" + Table + "] WHERE " + Key + " = @GDetailID", new { GDetailID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<TDetail> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<TDetail>("SELECT * FROM [" + Table + "] ORDER BY " + DocumentKey, null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
