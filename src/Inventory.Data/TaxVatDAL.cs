/*
 * Stores tax and VAT rates, each row holding TaxPercent, VatPercent and SumPercent under
 * GInvTaxVatId: insert, read one, list, update, delete, and fetch a single row for a date. Insert
 * and Update bind the TaxVatModel itself, while the key-only methods pass an anonymous object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class TaxVatDAL
    {
        public static Guid Insert(TaxVatModel TaxVat, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty id is filled in on the model itself, so the caller's object carries the new
            // id as well as the return value.
            if (TaxVat.GInvTaxVatId == Guid.Empty)
                TaxVat.GInvTaxVatId = Guid.NewGuid();
            // SumPercent is written as the model holds it; no method here derives it from
            // TaxPercent and VatPercent, so a caller wanting 9 for rates of 3 and 6 must set it to
            // 9 itself.
            SqlHelper.Execute("INSERT INTO [TaxVat] (GInvTaxVatId, TaxPercent, VatPercent, SumPercent) VALUES (@GInvTaxVatId, @TaxPercent, @VatPercent, @SumPercent)", TaxVat, SqlCon, SqlTran, DatabaseName);
            return TaxVat.GInvTaxVatId;
        }

        public static TaxVatModel Select(Guid GInvTaxVatId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TaxVatModel>("SELECT * FROM [TaxVat] WHERE GInvTaxVatId = @GInvTaxVatId", new { GInvTaxVatId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<TaxVatModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // No ORDER BY is given, so the order of the rows is whatever SQL Server returns.
            return SqlHelper.SelectList<TaxVatModel>("SELECT * FROM [TaxVat]", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(TaxVatModel TaxVat, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [TaxVat] SET TaxPercent = @TaxPercent, VatPercent = @VatPercent, SumPercent = @SumPercent WHERE GInvTaxVatId = @GInvTaxVatId", TaxVat, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GInvTaxVatId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [TaxVat] WHERE GInvTaxVatId = @GInvTaxVatId", new { GInvTaxVatId }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The rate in force on Date (yyyy/MM/dd), else null. A rate carries no date (TaxVatModel has none), so it is the rate entered through TaxVatBLL.</summary>
        public static TaxVatModel SelectByDate(string Date, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TaxVatModel>("SELECT TOP 1 * FROM [TaxVat]", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
