/*
 * Computes goods prices and checks stock through the SanadKala and Kala data layers. The two
 * GetAveragePrice overloads divide the summed price of incoming goods by their total count, with
 * or without narrowing to one inventory. SetTransferPrice uses that average to set the unit price
 * of each transferred item, and it collects the items that have no price. The CheckVirtualMojoodi
 * methods pass the deleted and inserted document rows to the data layer for a stock check.
 * GetTopGroupName builds a readable group path from a group code and the configured width of each
 * level.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;

namespace Inventory.Business
{
    #region NetChange

    public class Kala
    {
        /// <summary>
        /// Average is SumPrice / TotalCount, read from the first row of the income query for one
        /// item in one inventory up to ToDate. For example, SumPrice 1500 and TotalCount 10 give
        /// 150.
        /// </summary>
        public Decimal GetAveragePrice(Guid gKalaID, Guid gInvID, string ToDate, Guid GOperID, byte OperKind, int FinancialYear, string DatabaseName = "")
        {
            decimal result = 0;
            DataTable dt = SanadKalaData.GetAllIncomeKala(gKalaID, gInvID, ToDate, GOperID, OperKind, FinancialYear, null, null, DatabaseName);

            if (dt.Rows.Count > 0)
            {
                // Both columns go through ToString and decimal.Parse. A DBNull value becomes an
                // empty string, and decimal.Parse throws FormatException on it.
                decimal SumPrice = decimal.Parse(dt.Rows[0]["SumPrice"].ToString());
                decimal TotalCount = decimal.Parse(dt.Rows[0]["TotalCount"].ToString());

                // A zero count leaves the result at 0 rather than dividing by zero. An empty
                // result table also gives 0.
                if (TotalCount != 0)
                    result = SumPrice / TotalCount;
            }

            // The sign is dropped, so a negative SumPrice of -1500 over 10 still returns 150.
            return Math.Abs(result);
        }

        /// <summary>
        /// Same calculation as the overload above, but the income query is not narrowed to one
        /// inventory.
        /// </summary>
        public Decimal GetAveragePrice(Guid gKalaID, string ToDate, Guid GOperID, byte OperKind, int FinancialYear, string DatabaseName = "")
        {
            decimal result = 0;
            DataTable dt = SanadKalaData.GetAllIncomeKala(gKalaID, ToDate, GOperID, OperKind, FinancialYear, null, null, DatabaseName);

            if (dt.Rows.Count > 0)
            {
                decimal SumPrice = decimal.Parse(dt.Rows[0]["SumPrice"].ToString());
                decimal TotalCount = decimal.Parse(dt.Rows[0]["TotalCount"].ToString());

                if (TotalCount != 0)
                    result = SumPrice / TotalCount;
            }

            return Math.Abs(result);
        }
        /// <summary>
        /// Returns whatever key/value pairs the data layer builds for the item's last price on or
        /// before the given date.
        /// </summary>
        public Dictionary<string, string> GetLastBuyPrice(Guid GkalaID, string date, string DatabaseName = "")
        {
            return Inventory.Data.SanadKalaData.GetLastKalaPriceByDate(GkalaID, date, null, null, DatabaseName);
        }

        /// <summary>
        /// Returns the items that could not be priced. Items that were priced are written one at a
        /// time with no shared transaction, so their prices stay saved even when the list is not
        /// empty.
        /// </summary>
        public List<ErrorEntity> SetTransferPrice(TransferModel Transfer, int operKind, string DatabaseName = "")
        {
            List<ErrorEntity> lstError = new List<ErrorEntity>();
            DataTable dt = SanadKalaData.GetAllTransferKala(Transfer.GTransferID, operKind, null, null, DatabaseName);
            foreach (DataRow dr in dt.Rows)
            {
                // Each row's own item, inventory and OperDate choose which income is averaged. The
                // transfer's ID and operKind are also passed to the query.
                decimal UnitPrice = GetAveragePrice(new Guid(dr["GKalaID"].ToString()), new Guid(dr["GInvID"].ToString()), dr["OperDate"].ToString(), Transfer.GTransferID, (byte)operKind, Transfer.FinancialYear, DatabaseName);
                // Zero covers both the case with no incoming rows and the case where the price
                // sums to zero. The item is reported by its number and name with a fixed
                // description.
                if (UnitPrice == 0)
                {
                    ErrorEntity error = new ErrorEntity();
                    error.ECode = dr["KalaNo"].ToString();
                    error.EName = dr["KalaName"].ToString();
                    error.EDesc = "بدون قیمت";
                    lstError.Add(error);
                }
                else
                    SanadKalaData.SetTransferUnitPrice(new Guid(dr["GKalaID"].ToString()), Transfer.GTransferID, (byte)operKind, UnitPrice, 0, null, null, DatabaseName);
            }
            return lstError;
        }


        public List<ErrorEntity> CheckVirtualMojoodi(List<SanadKalaEntity> DeleteSanadKala, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, Guid gOperId, int OperKind, int Kind, ref List<ErrorEntity> lstHoshdar, string DatabaseName = "")
        {
            // When both lists are empty, it returns an empty error list at once. The data layer is
            // not called, and lstHoshdar keeps its current value.
            if (DeleteSanadKala.Count == 0 &&  InsertSanadKala.Count == 0)
                return new List<ErrorEntity>();
            // lstHoshdar is passed by ref, so whatever the data layer assigns to it reaches the
            // caller.
            return KalaData.CheckVirtualMojoodi(DeleteSanadKala, InsertSanadKala, FinancialYear, gOperId, OperKind, Kind, ref lstHoshdar, null, null, DatabaseName);
        }

        /// <summary>
        /// Unlike CheckVirtualMojoodi, this has no empty-list shortcut and no operation ID. Both
        /// lists always go to the data layer.
        /// </summary>
        public List<ErrorEntity> CheckVirtualMojoodi_ForTajmi(List<SanadKalaEntity> DeleteSanadKala, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, int OperKind, int Kind, ref List<ErrorEntity> lstHoshdar, string DatabaseName = "")
        {
            return KalaData.CheckVirtualMojoodi_ForTajmi(DeleteSanadKala, InsertSanadKala, FinancialYear, OperKind, Kind, ref lstHoshdar, null, null, DatabaseName);
        }

        public List<ErrorEntity> CheckVirtualMojoodiForSale(Guid GSaleFactorMasterID, List<SanadKalaEntity> InsertSanadKala, int FinancialYear, int Kind, int InvID, ref List<ErrorEntity> lstHoshdar, string DatabaseName = "")
        {
            return KalaData.CheckVirtualMojoodiForSale(GSaleFactorMasterID, InsertSanadKala, FinancialYear, Kind, InvID, ref lstHoshdar, null, null, DatabaseName);
        }

        /// <summary>
        /// Builds a path like "Name1 - Name2 - ...". Each level adds the name of the prefix of
        /// GroupCode whose length is the sum of the widths so far. For example, widths 2 and 3 with
        /// no third level turn code "12345" into the name for "12" plus " - " plus the name for
        /// "12345".
        /// </summary>
        public string GetTopGroupName(string GroupCode)
        {
            // Level widths come from the first configuration row, and the query uses an empty
            // database name. At least one row must exist for the [0] index to succeed.
            GroupKalaLenghtModel groupKala = GroupKalaLenghtDAL.SelectAll(null, null, "")[0];
            int len = GroupCode.Length;
            string GroupLevelName = "";

            // A level is added only when the code is long enough to hold its full prefix. Shorter
            // codes stop the path early.
            if (groupKala.GroupKala1 <= len)
            {
                string GroupCode1 = GroupCode.Substring(0, (int)groupKala.GroupKala1);
                GroupLevelName = KalaGroupDAL.SelectNameByCode(GroupCode1, null, null, "");
            }

            // lengthHolder holds the prefix length before the current level. Each later block adds
            // the previous level's width before testing its own.
            int lengthHolder = (int)groupKala.GroupKala1;

            if (lengthHolder + groupKala.GroupKala2 <= len)
            {
                string GroupCode2 = GroupCode.Substring(0, lengthHolder + (int)groupKala.GroupKala2);
                GroupLevelName += " - " + KalaGroupDAL.SelectNameByCode(GroupCode2, null, null, "");
            }

            // Levels 3 to 6 are tried only when their configured width is positive. Levels 1 and 2
            // are tested by length alone.
            if (groupKala.GroupKala3 > 0)
            {
                lengthHolder = lengthHolder + (int)groupKala.GroupKala2;

                if (lengthHolder + groupKala.GroupKala3 <= len)
                {
                    string GroupCode3 = GroupCode.Substring(0, lengthHolder + (int)groupKala.GroupKala3);
                    GroupLevelName += " - " + KalaGroupDAL.SelectNameByCode(GroupCode3, null, null, "");
                }
            }

            if (groupKala.GroupKala4 > 0)
            {
                lengthHolder = lengthHolder + (int)groupKala.GroupKala3;

                if (lengthHolder + groupKala.GroupKala4 <= len)
                {
                    string GroupCode4 = GroupCode.Substring(0, lengthHolder + (int)groupKala.GroupKala4);
                    GroupLevelName += " - " + KalaGroupDAL.SelectNameByCode(GroupCode4, null, null, "");
                }
            }

            if (groupKala.GroupKala5 > 0)
            {
                lengthHolder = lengthHolder + (int)groupKala.GroupKala4;

                if (lengthHolder + groupKala.GroupKala5 <= len)
                {
                    string GroupCode5 = GroupCode.Substring(0, lengthHolder + (int)groupKala.GroupKala5);
                    GroupLevelName += " - " + KalaGroupDAL.SelectNameByCode(GroupCode5, null, null, "");
                }
            }

            if (groupKala.GroupKala6 > 0)
            {
                lengthHolder = lengthHolder + (int)groupKala.GroupKala5;

                if (lengthHolder + groupKala.GroupKala6 <= len)
                {
                    string GroupCode6 = GroupCode.Substring(0, lengthHolder + (int)groupKala.GroupKala6);
                    GroupLevelName += " - " + KalaGroupDAL.SelectNameByCode(GroupCode6, null, null, "");
                }
            }

            // If even level 1 does not fit, the result is an empty string.
            return GroupLevelName;
        }
    }
    #endregion
}
