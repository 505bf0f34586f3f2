/*
 * Keeps the goods models of the ModelKala table, keyed by Guid and named by ModelKalaName. Each
 * method runs one SqlHelper statement on the connection, transaction and database passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class ModelKalaDAL
    {
        public static Guid Insert(ModelKalaModel ModelKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty Guid marks a new model: one is made and written back into the caller's
            // object, so the return value and the object agree.
            if (ModelKala.GModelKalaId == Guid.Empty)
                ModelKala.GModelKalaId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [ModelKala] (GModelKalaId, ModelKalaName) VALUES (@GModelKalaId, @ModelKalaName)", ModelKala, SqlCon, SqlTran, DatabaseName);
            return ModelKala.GModelKalaId;
        }

        public static ModelKalaModel Select(Guid GModelKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<ModelKalaModel>("SELECT * FROM [ModelKala] WHERE GModelKalaId = @GModelKalaId", new { GModelKalaId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<ModelKalaModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ModelKalaModel>("SELECT * FROM [ModelKala] ORDER BY ModelKalaName", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Runs the same query as SelectAll, sorted by name, but returns a DataSet instead of typed
        /// models.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [ModelKala] ORDER BY ModelKalaName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(ModelKalaModel ModelKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the name can change; the key picks the row, and an unknown key changes nothing.
            SqlHelper.Execute("UPDATE [ModelKala] SET ModelKalaName = @ModelKalaName WHERE GModelKalaId = @GModelKalaId", ModelKala, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GModelKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ModelKala] WHERE GModelKalaId = @GModelKalaId", new { GModelKalaId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
