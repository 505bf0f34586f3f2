using System;
using System.Data.SqlClient;
using System.IO;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// One SQL Server stand-in and one database for the whole run: Schema.sql applied through SqlClient, the setting pointed at it.
    /// </summary>
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            int Port = SqlServerStandIn.StandIn.Start();
            string ConnectionString = "Data Source=127.0.0.1," + Port + ";Initial Catalog=Inventory;User ID=sa;Password=sa;Encrypt=false";
            // Scalar reads this variable on every call, so a changed setting takes effect on the
            // next query.
            Environment.SetEnvironmentVariable("DORSANEX_CONNECTION", ConnectionString);
            using (SqlConnection SqlCon = new SqlConnection(ConnectionString))
            using (SqlCommand Cmd = new SqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")), SqlCon))
            {
                SqlCon.Open();
                // The file goes to the server as a single batch, so it cannot hold GO separators.
                Cmd.ExecuteNonQuery();
            }
        }

        /// <summary>A plain query, for rows that the BLL has no read for.</summary>
        public static object Scalar(string Sql, params SqlParameter[] Parameters)
        {
            using (SqlConnection SqlCon = new SqlConnection(Environment.GetEnvironmentVariable("DORSANEX_CONNECTION")))
            using (SqlCommand Cmd = new SqlCommand(Sql, SqlCon))
            {
                SqlCon.Open();
                Cmd.Parameters.AddRange(Parameters);
                // Also used for inserts and deletes, where the result is ignored. It is null when
                // the query returns no rows.
                return Cmd.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// xUnit creates the fixture once for all classes in this collection and runs them one at a
    /// time.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
