/*
 * Reads the organisation's single description row from the chosen database.
 */
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The organisation's description (OrganDesc), one row per company database.</summary>
    public static class OrganDescDAL
    {
        public static OrganDescModel Select(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The query has no filter, and TOP 1 returns just one row.
            return SqlHelper.SelectOne<OrganDescModel>("SELECT TOP 1 * FROM [OrganDesc]", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
