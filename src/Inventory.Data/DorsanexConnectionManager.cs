using System.Data.SqlClient;
using DORSANEX.CommonLibrary.RegistryReader;

namespace Inventory.Data
{
    public static class DorsanexConnectionManager
    {
        /// <summary>
        /// Opens a connection to the configured server; a non-empty DatabaseName replaces the configured database.
        /// </summary>
        public static SqlConnection GetConnection(string DatabaseName = "")
        {
            SqlConnectionStringBuilder Builder = new SqlConnectionStringBuilder(Settings.ConnectionString);
            if (!string.IsNullOrEmpty(DatabaseName))
                Builder.InitialCatalog = DatabaseName;
            SqlConnection SqlCon = new SqlConnection(Builder.ConnectionString);
            SqlCon.Open();
            return SqlCon;
        }

        /// <summary>
        /// Closes a connection; the caller commits or rolls back first.
        /// </summary>
        public static void CloseConnection(SqlConnection SqlCon, SqlTransaction SqlTran = null)
        {
            if (SqlTran != null)
                SqlTran.Dispose();
            if (SqlCon != null)
                SqlCon.Close();
        }
    }
}
