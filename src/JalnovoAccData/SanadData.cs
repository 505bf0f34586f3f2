using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Data;
using JalnovoAccModel;

namespace JalnovoAccData
{
    /// <summary>
    /// Accounting vouchers (Sanad) written by the inventory's operations, each with its lines (Sanadrad).
    /// A voucher may be changed while it is a draft (Status "0") or held back for want of accounts (Status "9"); any other status means the accountants have taken it over.
    /// </summary>
    public static class SanadData
    {
        private const string Draft = "0";
        private const string Held = "9";

        /// <summary>
        /// Writes the voucher and its lines, making the keys it lacks (GSanadID, SanadID, SanadNo from SanadID when empty or "0"), and returns GSanadID.
        /// A voucher already stored under GSanadID is replaced, header and lines, keeping its SanadID and SanadNo.
        /// </summary>
        public static Guid Insert(SanadModel Sanad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SanadModel Stored = Select(Sanad.GSanadID, SqlCon, SqlTran, DatabaseName);
            if (Stored != null)
            {
                Sanad.SanadID = Stored.SanadID;
                if (string.IsNullOrEmpty(Sanad.SanadNo) || Sanad.SanadNo == "0")
                    Sanad.SanadNo = Stored.SanadNo;
                Delete(Sanad.GSanadID, Sanad.LastUpdatedBy, SqlCon, SqlTran, DatabaseName);
            }
            if (Sanad.GSanadID == Guid.Empty)
                Sanad.GSanadID = Guid.NewGuid();
            if (Sanad.SanadID == 0)
                Sanad.SanadID = Convert.ToInt32(SqlHelper.Scalar("SELECT COALESCE(MAX(SanadID), 0) + 1 FROM [Sanad]", null, SqlCon, SqlTran, DatabaseName));
            if (string.IsNullOrEmpty(Sanad.SanadNo) || Sanad.SanadNo == "0")
                Sanad.SanadNo = Sanad.SanadID.ToString();
            SqlHelper.Execute("INSERT INTO [Sanad] (GSanadID, SanadID, SanadNo, SanadDate, SanadTime, SanadDesc, SanadNote1, SanadNote2, SanadNote3, GCompanyID, FinancialYear, GOperID, OperKind, OperNo,"
                + " Status, [Count], CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, OkBy, OkDate)"
                + " VALUES (@GSanadID, @SanadID, @SanadNo, @SanadDate, @SanadTime, @SanadDesc, @SanadNote1, @SanadNote2, @SanadNote3, @GCompanyID, @FinancialYear, @GOperID, @OperKind, @OperNo,"
                + " @Status, @Count, @CreatedBy, @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @OkBy, @OkDate)", Sanad, SqlCon, SqlTran, DatabaseName);
            SanadradData.Insert(Sanad.lstSanadrad, Sanad.GSanadID, SqlCon, SqlTran, DatabaseName);
            return Sanad.GSanadID;
        }

        /// <summary>The voucher's header (its lines are read by SanadradData), or null.</summary>
        public static SanadModel Select(Guid GSanadID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<SanadModel>("SELECT * FROM [Sanad] WHERE GSanadID = @GSanadID", new { GSanadID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The voucher written by the operation, or null.</summary>
        public static SanadModel SelectByOperID_OperKind(Guid GOperID, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<SanadModel>("SELECT TOP 1 * FROM [Sanad] WHERE GOperID = @GOperID AND OperKind = @OperKind ORDER BY SanadID", new { GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the voucher with its lines. GuCode, the user deleting, is taken as the callers pass it.</summary>
        public static void Delete(Guid GSanadID, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteWhere("GSanadID = @GSanadID", new { GSanadID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes every voucher of the operation, with its lines.</summary>
        public static void DeleteByGOperId(Guid GOperID, byte OperKind, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteWhere("GOperID = @GOperID AND OperKind = @OperKind", new { GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the vouchers of the operation other than GSanadID (left over from earlier saves), with their lines.</summary>
        public static void DeleteExtraByGOperId(Guid GSanadID, Guid GOperID, byte OperKind, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteWhere("GOperID = @GOperID AND OperKind = @OperKind AND GSanadID <> @GSanadID", new { GSanadID, GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Refuses, with an Exception, to change a voucher that is stored and no longer a draft (nor held back).
        /// SanadDate and CheckKind (AccState: All before a rewrite, Short before a delete) are taken as the callers pass them; the rule is the same.
        /// </summary>
        public static void CheckCredSanad(Guid GSanadID, string SanadDate, byte CheckKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SanadModel Stored = Select(GSanadID, SqlCon, SqlTran, DatabaseName);
            if (Stored != null && Stored.Status != Draft && Stored.Status != Held)
                throw new Exception("سند حسابداری شماره " + Stored.SanadNo + " مورخ " + Stored.SanadDate + " موقت نیست و قابل تغییر نمی باشد.");
        }

        public static void CheckCredSanad(SanadModel Sanad, byte CheckKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            CheckCredSanad(Sanad.GSanadID, Sanad.SanadDate, CheckKind, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Merges the voucher's lines of one account, detail accounts, kind and side (debit or credit) into one line carrying their sum.</summary>
        public static void ConvertTajmieSanadByGuid(Guid GSanadID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            List<SanadradModel> Merged = SanadradData.SelectAll(GSanadID, "", SqlCon, SqlTran, DatabaseName)
                .GroupBy(Line => new { Line.GAccID, Line.GSubDetailID, Line.GSubDetailID5, Line.GSubDetailID6, Line.AccKind, IsDebit = Line.Debit != 0 })
                .Select(Group =>
                {
                    SanadradModel Line = Group.First();
                    Line.Debit = Group.Sum(Item => Item.Debit);
                    Line.Credit = Group.Sum(Item => Item.Credit);
                    Line.SanadradID = 0;
                    return Line;
                }).ToList();
            SanadradData.DeleteBySanadID(GSanadID, SqlCon, SqlTran, DatabaseName);
            SanadradData.Insert(Merged, GSanadID, SqlCon, SqlTran, DatabaseName);
        }

        private static void DeleteWhere(string Condition, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            SqlHelper.Execute("DELETE FROM [Sanadrad] WHERE GSanadID IN (SELECT GSanadID FROM [Sanad] WHERE " + Condition + ")", Parameters, SqlCon, SqlTran, DatabaseName);
            SqlHelper.Execute("DELETE FROM [Sanad] WHERE " + Condition, Parameters, SqlCon, SqlTran, DatabaseName);
        }
    }
}
