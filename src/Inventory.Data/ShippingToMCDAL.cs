using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Documents of shipping goods to a maintenance centre (ShippingToMC); their lines are in ShippingToMCDetail and their movements in SanadKala (GOperID the document).</summary>
    public static class ShippingToMCDAL
    {
        public static Guid Insert(ShippingToMCModel ShippingToMC, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (ShippingToMC.GShippingToMCID == Guid.Empty)
                ShippingToMC.GShippingToMCID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ShippingToMC] (GShippingToMCID, ShippingToMCDate) VALUES (@GShippingToMCID, @ShippingToMCDate)", ShippingToMC, SqlCon, SqlTran, DatabaseName);
            return ShippingToMC.GShippingToMCID;
        }

        public static void Update(ShippingToMCModel ShippingToMC, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ShippingToMC] SET ShippingToMCDate = @ShippingToMCDate WHERE GShippingToMCID = @GShippingToMCID", ShippingToMC, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the document with its lines.</summary>
        public static void Delete(Guid GShippingToMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ShippingToMCDetail] WHERE GShippingToMCID = @GShippingToMCID; DELETE FROM [ShippingToMC] WHERE GShippingToMCID = @GShippingToMCID", new { GShippingToMCID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The document with its lines.</summary>
        public static ShippingToMCModel Select(Guid GShippingToMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            ShippingToMCModel ShippingToMC = SqlHelper.SelectOne<ShippingToMCModel>("SELECT * FROM [ShippingToMC] WHERE GShippingToMCID = @GShippingToMCID", new { GShippingToMCID }, SqlCon, SqlTran, DatabaseName);
            if (ShippingToMC != null)
                ShippingToMC.LstDetail = SqlHelper.SelectList<ShippingToMCDetailModel>("SELECT * FROM [ShippingToMCDetail] WHERE GShippingToMCID = @GShippingToMCID", ShippingToMC, SqlCon, SqlTran, DatabaseName);
            return ShippingToMC;
        }

        public static List<ShippingToMCModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ShippingToMCModel>("SELECT * FROM [ShippingToMC] ORDER BY ShippingToMCDate", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
