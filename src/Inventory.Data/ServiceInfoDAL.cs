/*
 * Plain create, read, update and delete for ServiceInfo rows keyed by GServiceID, each method one
 * SqlHelper call that joins the caller's connection and transaction or uses its own. Insert makes
 * the key and returns it; Select, Update and Delete then take that key, and reads map columns onto
 * ServiceInfoModel by name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class ServiceInfoDAL
    {
        public static Guid Insert(Guid GCompanyID, Guid GSubDetailID, string ServiceCode, string ServiceName, string vahed1, decimal Price, string ServiceDesc, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GServiceID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ServiceInfo] (GServiceID, GCompanyID, GSubDetailID, ServiceCode, ServiceName, vahed1, Price, ServiceDesc) VALUES (@GServiceID, @GCompanyID, @GSubDetailID, @ServiceCode, @ServiceName, @vahed1, @Price, @ServiceDesc)",
                new { GServiceID, GCompanyID, GSubDetailID, ServiceCode, ServiceName, vahed1, Price, ServiceDesc }, SqlCon, SqlTran, DatabaseName);
            return GServiceID;
        }

        public static ServiceInfoModel Select(Guid GServiceID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // SelectOne returns null when no row has this key, so callers must check before using
            // the model.
            return SqlHelper.SelectOne<ServiceInfoModel>("SELECT * FROM [ServiceInfo] WHERE GServiceID = @GServiceID", new { GServiceID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<ServiceInfoModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Reads every row whatever its GCompanyID, ordered by ServiceCode; a null parameter
            // object is fine because SqlHelper then binds nothing.
            return SqlHelper.SelectList<ServiceInfoModel>("SELECT * FROM [ServiceInfo] ORDER BY ServiceCode", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(Guid GServiceID, Guid GCompanyID, Guid GSubDetailID, string ServiceCode, string ServiceName, string vahed1, decimal Price, string ServiceDesc, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Rewrites every column except the key; an unknown GServiceID changes no row and
            // raises no error, since the affected count from Execute is dropped.
            SqlHelper.Execute("UPDATE [ServiceInfo] SET GCompanyID = @GCompanyID, GSubDetailID = @GSubDetailID, ServiceCode = @ServiceCode, ServiceName = @ServiceName, vahed1 = @vahed1, Price = @Price, ServiceDesc = @ServiceDesc WHERE GServiceID = @GServiceID",
                new { GServiceID, GCompanyID, GSubDetailID, ServiceCode, ServiceName, vahed1, Price, ServiceDesc }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GServiceID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ServiceInfo] WHERE GServiceID = @GServiceID", new { GServiceID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
