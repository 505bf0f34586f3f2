/*
 * Binds the generic line DAL to KalaAssemblyProductModel and KalaAssemblyModel, so its table is
 * [KalaAssemblyProduct] and its master key is GKalaAssemblyID. Its two methods only rename the
 * protected SelectByMaster and DeleteByMaster.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods that an assembly (KalaAssembly) makes (table KalaAssemblyProduct).</summary>
    public class KalaAssemblyProductDAL : KalaConvertItemDAL<KalaAssemblyProductModel, KalaAssemblyModel>
    {
        public static List<KalaAssemblyProductModel> SelectByGKalaAssemblyID(Guid GKalaAssemblyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "") => SelectByMaster(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);

        public static void DeleteByGKalaAssemblyID(Guid GKalaAssemblyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "") => DeleteByMaster(GKalaAssemblyID, SqlCon, SqlTran, DatabaseName);
    }
}
