/*
 * Plain create, read, update and delete over KalaQuality rows, keyed by the Guid GQualityCode that
 * Insert makes and returns. Each row holds a description and a company id. All methods pass
 * through SqlHelper with the caller's optional connection, transaction and database name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaQualityDAL
    {
        public static Guid Insert(string QualityDesc, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is a new Guid on each call, so two qualities with the same description are
            // both kept.
            Guid GQualityCode = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaQuality] (GQualityCode, GCompanyID, QualityDesc) VALUES (@GQualityCode, @GCompanyID, @QualityDesc)", new { GQualityCode, GCompanyID, QualityDesc }, SqlCon, SqlTran, DatabaseName);
            return GQualityCode;
        }

        public static KalaQualityModel Select(Guid GQualityCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<KalaQualityModel>("SELECT * FROM [KalaQuality] WHERE GQualityCode = @GQualityCode", new { GQualityCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaQualityModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Sorted by description, with no filter on GCompanyID, so the rows of every company
            // are returned.
            return SqlHelper.SelectList<KalaQualityModel>("SELECT * FROM [KalaQuality] ORDER BY QualityDesc", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(string QualityDesc, Guid GCompanyID, Guid GQualityCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key comes last in this parameter list, unlike Select and Delete where it is the
            // only key argument.
            SqlHelper.Execute("UPDATE [KalaQuality] SET QualityDesc = @QualityDesc, GCompanyID = @GCompanyID WHERE GQualityCode = @GQualityCode", new { QualityDesc, GCompanyID, GQualityCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GQualityCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaQuality] WHERE GQualityCode = @GQualityCode", new { GQualityCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
