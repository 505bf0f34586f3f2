/*
 * Keeps the OrganizationUnits table of unit names under integer IDs. Insert chooses the next ID
 * when none is set, and SelectAll lists the units in ID order. Update and Delete each act on one
 * row, found by its ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class OrganizationUnitsData
    {
        public static int Insert(OrganizationUnitsEntity OrganizationUnits, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An ID of 0 means unset. The new ID is one more than the current maximum, and ISNULL
            // makes an empty table start at 1. For example, with IDs 1, 2 and 5 present, the new
            // unit gets 6.
            if (OrganizationUnits.ID == 0)
                OrganizationUnits.ID = Convert.ToInt32(SqlHelper.Scalar("SELECT ISNULL(MAX(ID), 0) + 1 FROM [OrganizationUnits]", null, SqlCon, SqlTran, DatabaseName));
            SqlHelper.Execute("INSERT INTO [OrganizationUnits] (ID, OrganizationUnitsName) VALUES (@ID, @OrganizationUnitsName)", OrganizationUnits, SqlCon, SqlTran, DatabaseName);
            return OrganizationUnits.ID;
        }

        public static List<OrganizationUnitsEntity> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<OrganizationUnitsEntity>("SELECT * FROM [OrganizationUnits] ORDER BY ID", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(OrganizationUnitsEntity OrganizationUnits, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the name changes; the ID stays as the key.
            SqlHelper.Execute("UPDATE [OrganizationUnits] SET OrganizationUnitsName = @OrganizationUnitsName WHERE ID = @ID", OrganizationUnits, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(int ID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [OrganizationUnits] WHERE ID = @ID", new { ID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
