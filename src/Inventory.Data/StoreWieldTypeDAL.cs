/*
 * Maintains the stock-counting sheet types in StoreWieldType: create with a new id, read one, list
 * all, retitle or move to another company, and delete. Countings point to a type through
 * GStoreWieldTypeCode, and StoreWieldDAL.SelectByGStoreWieldTypeCodeTop reports whether any
 * counting still does.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Types of stock-counting sheet.</summary>
    public static class StoreWieldTypeDAL
    {
        public static Guid Insert(string StoreWieldTypeTitle, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // No id can be passed in: a new Guid is made on each call, so inserting the same title
            // twice gives two separate types.
            Guid GStoreWieldTypeCode = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [StoreWieldType] (GStoreWieldTypeCode, StoreWieldTypeTitle, GCompanyID) VALUES (@GStoreWieldTypeCode, @StoreWieldTypeTitle, @GCompanyID)",
                new { GStoreWieldTypeCode, StoreWieldTypeTitle, GCompanyID }, SqlCon, SqlTran, DatabaseName);
            return GStoreWieldTypeCode;
        }

        public static StoreWieldTypeModel Select(Guid GStoreWieldTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<StoreWieldTypeModel>("SELECT * FROM [StoreWieldType] WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode", new { GStoreWieldTypeCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<StoreWieldTypeModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The list spans all companies and is sorted by title alone, although each row stores
            // a GCompanyID.
            return SqlHelper.SelectList<StoreWieldTypeModel>("SELECT * FROM [StoreWieldType] ORDER BY StoreWieldTypeTitle", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(string StoreWieldTypeTitle, Guid GStoreWieldTypeCode, Guid GCompanyID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [StoreWieldType] SET StoreWieldTypeTitle = @StoreWieldTypeTitle, GCompanyID = @GCompanyID WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode",
                new { StoreWieldTypeTitle, GStoreWieldTypeCode, GCompanyID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GStoreWieldTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the type row is removed; countings that name it keep their GStoreWieldTypeCode.
            SqlHelper.Execute("DELETE FROM [StoreWieldType] WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode", new { GStoreWieldTypeCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
