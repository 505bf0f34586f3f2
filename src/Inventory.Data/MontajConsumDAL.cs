/*
 * Reads and deletes the goods an assembly consumes. The assembly's GMontajID is handed to the
 * shared SelectByMaster and DeleteByMaster of KalaConvertItemDAL, typed for MontajConsumModel
 * under MontajModel.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods that an assembly (Montaj) consumes (table MontajConsum).</summary>
    public class MontajConsumDAL : KalaConvertItemDAL<MontajConsumModel, MontajModel>
    {
        public static List<MontajConsumModel> SelectByGMontajID(Guid GMontajID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "") => SelectByMaster(GMontajID, SqlCon, SqlTran, DatabaseName);

        public static void DeleteByGMontajID(Guid GMontajID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "") => DeleteByMaster(GMontajID, SqlCon, SqlTran, DatabaseName);
    }
}
