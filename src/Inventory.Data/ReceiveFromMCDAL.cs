using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Documents of receiving goods back from a maintenance centre (ReceiveFromMC); their lines are in ReceiveFromMCDetail and their movements in SanadKala (GOperID the document).</summary>
    public static class ReceiveFromMCDAL
    {
        public static Guid Insert(ReceiveFromMCModel ReceiveFromMC, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (ReceiveFromMC.GReceiveFromMCID == Guid.Empty)
                ReceiveFromMC.GReceiveFromMCID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ReceiveFromMC] (GReceiveFromMCID, ReceiveFromMCDate) VALUES (@GReceiveFromMCID, @ReceiveFromMCDate)", ReceiveFromMC, SqlCon, SqlTran, DatabaseName);
            return ReceiveFromMC.GReceiveFromMCID;
        }

        public static void Update(ReceiveFromMCModel ReceiveFromMC, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [ReceiveFromMC] SET ReceiveFromMCDate = @ReceiveFromMCDate WHERE GReceiveFromMCID = @GReceiveFromMCID", ReceiveFromMC, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the document with its lines.</summary>
        public static void Delete(Guid GReceiveFromMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ReceiveFromMCDetail] WHERE GReceiveFromMCID = @GReceiveFromMCID; DELETE FROM [ReceiveFromMC] WHERE GReceiveFromMCID = @GReceiveFromMCID", new { GReceiveFromMCID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The document with its lines.</summary>
        public static ReceiveFromMCModel Select(Guid GReceiveFromMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            ReceiveFromMCModel ReceiveFromMC = SqlHelper.SelectOne<ReceiveFromMCModel>("SELECT * FROM [ReceiveFromMC] WHERE GReceiveFromMCID = @GReceiveFromMCID", new { GReceiveFromMCID }, SqlCon, SqlTran, DatabaseName);
            if (ReceiveFromMC != null)
                ReceiveFromMC.LstDetail = SqlHelper.SelectList<ReceiveFromMCDetailModel>("SELECT * FROM [ReceiveFromMCDetail] WHERE GReceiveFromMCID = @GReceiveFromMCID", ReceiveFromMC, SqlCon, SqlTran, DatabaseName);
            return ReceiveFromMC;
        }

        public static List<ReceiveFromMCModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ReceiveFromMCModel>("SELECT * FROM [ReceiveFromMC] ORDER BY ReceiveFromMCDate", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
