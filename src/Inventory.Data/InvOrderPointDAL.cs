using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The order points of a good in every store, as the goods screen shows them (rows of KalaOrderPoint).</summary>
    public static class InvOrderPointDAL
    {
        public static List<InvOrderPointModel> Select(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<InvOrderPointModel>("SELECT * FROM [KalaOrderPoint] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
