/*
 * Reads and writes [Country] rows through SqlHelper, and the @-parameters are filled from
 * CountryModel properties of the same names. Insert fills an empty key in the model itself, so the
 * same object can then go to Update or Delete. SelectAll and SelectAllByDataSet run one query; the
 * first returns typed models and the second a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class CountryDAL
    {
        public static Guid Insert(CountryModel Country, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key the caller set is kept, so a country imported with a known GCountryId keeps
            // it. An empty key gets a new Guid, written back into the model.
            if (Country.GCountryId == Guid.Empty)
                Country.GCountryId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Country] (GCountryId, CountryName) VALUES (@GCountryId, @CountryName)", Country, SqlCon, SqlTran, DatabaseName);
            return Country.GCountryId;
        }

        public static CountryModel Select(Guid GCountryId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<CountryModel>("SELECT * FROM [Country] WHERE GCountryId = @GCountryId", new { GCountryId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<CountryModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<CountryModel>("SELECT * FROM [Country] ORDER BY CountryName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static DataSet SelectAllByDataSet(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [Country] ORDER BY CountryName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(CountryModel Country, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only CountryName changes. The WHERE key comes from the same model, so a GCountryId
            // with no row updates nothing.
            SqlHelper.Execute("UPDATE [Country] SET CountryName = @CountryName WHERE GCountryId = @GCountryId", Country, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GCountryId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Country] WHERE GCountryId = @GCountryId", new { GCountryId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
