/*
 * Keeps brands in the Brand table, which has only a GUID key and a name and no company column.
 * Insert and Update take a BrandModel as the parameter object. The two read methods run the same
 * query sorted by BrandName, one returning models and the other a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class BrandDAL
    {
        public static Guid Insert(BrandModel Brand, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key the caller already set is kept; an empty one is replaced on the passed model,
            // whose key the method then returns.
            if (Brand.GBrandId == Guid.Empty)
                Brand.GBrandId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Brand] (GBrandId, BrandName) VALUES (@GBrandId, @BrandName)", Brand, SqlCon, SqlTran, DatabaseName);
            return Brand.GBrandId;
        }

        public static BrandModel Select(Guid GBrandId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<BrandModel>("SELECT * FROM [Brand] WHERE GBrandId = @GBrandId", new { GBrandId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<BrandModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<BrandModel>("SELECT * FROM [Brand] ORDER BY BrandName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static DataSet SelectAllByDataSet(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [Brand] ORDER BY BrandName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(BrandModel Brand, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only BrandName changes; when no row has that GBrandId, nothing is updated.
            SqlHelper.Execute("UPDATE [Brand] SET BrandName = @BrandName WHERE GBrandId = @GBrandId", Brand, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GBrandId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Deletes by key alone; no other table is checked for the brand here.
            SqlHelper.Execute("DELETE FROM [Brand] WHERE GBrandId = @GBrandId", new { GBrandId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
