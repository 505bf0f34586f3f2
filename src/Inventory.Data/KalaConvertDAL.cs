using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// The tables of a conversion of goods, written once for its two forms, assembly (Montaj) and goods assembly (KalaAssembly):
    /// the master table [Name] keyed G{Name}ID, and its lines [NameProduct] and [NameConsum] keyed G{Line}ID. Name is the model's name less "Model".
    /// MontajDAL, KalaAssemblyDAL and the line DALs are these classes under the names their callers use.
    /// </summary>
    internal static class KalaConvertDAL
    {
        internal static string NameOf(Type Model)
        {
            return Model.Name.Substring(0, Model.Name.Length - "Model".Length);
        }

        /// <summary>Inserts the model's Columns into Table; the first column is the Guid key, made when empty and returned.</summary>
        internal static Guid Insert(string Table, string Columns, object Model, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            PropertyInfo Key = Model.GetType().GetProperty(Columns.Split(',')[0]);
            if ((Guid)Key.GetValue(Model) == Guid.Empty)
                Key.SetValue(Model, Guid.NewGuid());
            SqlHelper.Execute("INSERT INTO [" + Table + "] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")", Model, SqlCon, SqlTran, DatabaseName);
            return (Guid)Key.GetValue(Model);
        }
    }

    public class KalaConvertDAL<TModel> where TModel : KalaConvertModel, new()
    {
        private static readonly string Name = KalaConvertDAL.NameOf(typeof(TModel));

        private static string Sql(string Format)
        {
            return string.Format(Format, Name);
        }

        public static Guid Insert(TModel Model, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return KalaConvertDAL.Insert(Name, Sql("G{0}ID, {0}No, {0}Date, {0}Atf, {0}Description, GCompanyID, FinancialYear, GOperID, OperKind, GSanadID, IsMontaj, StatusCode, StatusName, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate"),
                Model, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(TModel Model, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute(Sql("UPDATE [{0}] SET {0}No = @{0}No, {0}Date = @{0}Date, {0}Atf = @{0}Atf, {0}Description = @{0}Description, GCompanyID = @GCompanyID, FinancialYear = @FinancialYear,"
                + " GOperID = @GOperID, OperKind = @OperKind, IsMontaj = @IsMontaj, StatusCode = @StatusCode, StatusName = @StatusName, LastUpdatedBy = @LastUpdatedBy, LastUpdatedDate = @LastUpdatedDate WHERE G{0}ID = @G{0}ID"),
                Model, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Writes the status and the voucher (GSanadID) made for it.</summary>
        public static void UpdateStatus(TModel Model, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute(Sql("UPDATE [{0}] SET StatusCode = @StatusCode, StatusName = @StatusName, GSanadID = @GSanadID WHERE G{0}ID = @G{0}ID"), Model, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid Id, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute(Sql("DELETE FROM [{0}] WHERE G{0}ID = @Id"), new { Id }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The master row alone; its lines are read by the line DALs.</summary>
        public static TModel Select(Guid Id, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TModel>(Sql("SELECT * FROM [{0}] WHERE G{0}ID = @Id"), new { Id }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<TModel> SelectAll(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<TModel>(Sql("SELECT * FROM [{0}] WHERE FinancialYear = @FinancialYear ORDER BY {0}Date, {0}No"), new { FinancialYear }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The master row made by the operation (GOperID, OperKind), or null.</summary>
        public static TModel SelectByOperKind(Guid GOperID, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TModel>(Sql("SELECT * FROM [{0}] WHERE GOperID = @GOperID AND OperKind = @OperKind"), new { GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>One more than the highest number of the year.</summary>
        public static string GetNextNo(int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return Convert.ToString(SqlHelper.Scalar(Sql("SELECT ISNULL(MAX(CAST({0}No AS int)), 0) + 1 FROM [{0}] WHERE FinancialYear = @FinancialYear"), new { FinancialYear }, SqlCon, SqlTran, DatabaseName));
        }
    }

    /// <summary>The lines (products or consumed goods) of a conversion of goods of master model TMaster.</summary>
    public class KalaConvertItemDAL<TItem, TMaster> where TItem : KalaConvertItemModel, new()
    {
        private static readonly string Table = KalaConvertDAL.NameOf(typeof(TItem));
        private static readonly string MasterKey = "G" + KalaConvertDAL.NameOf(typeof(TMaster)) + "ID";

        public static Guid Insert(TItem Item, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return KalaConvertDAL.Insert(Table, "G" + Table + "ID, " + MasterKey + ", GInvID, GKalaID, Quantity, UnitPrice, TotalPrice, SefareshNo, RadyabiNo"
                + (typeof(TItem).GetProperty("CostPrice") == null ? "" : ", CostPrice"), Item, SqlCon, SqlTran, DatabaseName);
        }

        protected static List<TItem> SelectByMaster(Guid Id, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return SqlHelper.SelectList<TItem>("SELECT i.*, k.KalaNo, k.KalaName, v.InvName FROM [" + Table + "] i LEFT JOIN [Kala] k ON k.GKalaID = i.GKalaID LEFT JOIN [Inv] v ON v.GInvID = i.GInvID"
                + " WHERE i." + MasterKey + " = @Id", new { Id }, SqlCon, SqlTran, DatabaseName);
        }

        protected static void DeleteByMaster(Guid Id, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            SqlHelper.Execute("DELETE FROM [" + Table + "] WHERE " + MasterKey + " = @Id", new { Id }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
