/*
 * Reads and deletes the goods an assembly makes. The assembly's GMontajID is handed to the shared
 * SelectByMaster and DeleteByMaster of KalaConvertItemDAL, typed for MontajProductModel under
 * MontajModel.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods that an assembly (Montaj) makes (table MontajProduct).</summary>
    public class MontajProductDAL : KalaConvertItemDAL<MontajProductModel, MontajModel>
    {
        public static List<MontajProductModel> SelectByGMontajID(Guid GMontajID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "") => SelectByMaster(GMontajID, SqlCon, SqlTran, DatabaseName);

        public static void DeleteByGMontajID(Guid GMontajID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "") => DeleteByMaster(GMontajID, SqlCon, SqlTran, DatabaseName);
    }
}
