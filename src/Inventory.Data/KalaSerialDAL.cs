using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Serials of goods (KalaSerial): one row per serial, with the operation that made it (GOperID, OperKind), its store and date.
    /// Their movements are in Serial (SerialDAL); a serial's stock in a store is the sum of its Varede less Sadere there.
    /// </summary>
    public static class KalaSerialDAL
    {
        private const string SelectSql = "SELECT ks.*, k.KalaNo, k.KalaName FROM [KalaSerial] ks LEFT JOIN [Kala] k ON k.GKalaID = ks.GKalaID";

        public static void Insert(List<KalaSerialModel> LstKalaSerial, byte OperKind, Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (KalaSerialModel KalaSerial in LstKalaSerial)
            {
                if (KalaSerial.GKalaSerialID == Guid.Empty)
                    KalaSerial.GKalaSerialID = Guid.NewGuid();
                KalaSerial.OperKind = OperKind;
                KalaSerial.GOperID = GOperID;
                SqlHelper.Execute("INSERT INTO [KalaSerial] (GKalaSerialID, GKalaID, SerialNo, GInvID, GOperID, OperKind, SerialDate) VALUES (@GKalaSerialID, @GKalaID, @SerialNo, @GInvID, @GOperID, @OperKind, @SerialDate)",
                    KalaSerial, SqlCon, SqlTran, DatabaseName);
            }
        }

        /// <summary>The serials of opening rows, made by the store's opening stock (kind 132, operation id the store) on the first day of the year, one in each.</summary>
        internal static List<KalaSerialModel> SerialsOfInvKala(List<InvKalaEntity> lstInvKala)
        {
            List<KalaSerialModel> Result = new List<KalaSerialModel>();
            foreach (InvKalaEntity InvKala in lstInvKala)
                foreach (KalaSerialModel KalaSerial in InvKala.LstSerials)
                {
                    if (KalaSerial.GKalaSerialID == Guid.Empty)
                        KalaSerial.GKalaSerialID = Guid.NewGuid();
                    KalaSerial.GKalaID = InvKala.GKalaID;
                    KalaSerial.GInvID = InvKala.GInvID;
                    KalaSerial.GOperID = InvKala.GInvID;
                    KalaSerial.OperKind = 132;
                    KalaSerial.SerialDate = InvKala.FinancialYear + "/01/01";
                    KalaSerial.Varede = 1;
                    KalaSerial.Sadere = 0;
                    Result.Add(KalaSerial);
                }
            return Result;
        }

        /// <summary>Writes the serials of opening rows, leaving those already written.</summary>
        public static void Insert_FromInvKala(List<InvKalaEntity> lstInvKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (KalaSerialModel KalaSerial in SerialsOfInvKala(lstInvKala))
                SqlHelper.Execute("INSERT INTO [KalaSerial] (GKalaSerialID, GKalaID, SerialNo, GInvID, GOperID, OperKind, SerialDate) SELECT @GKalaSerialID, @GKalaID, @SerialNo, @GInvID, @GOperID, @OperKind, @SerialDate"
                    + " WHERE NOT EXISTS (SELECT 1 FROM [KalaSerial] WHERE GKalaSerialID = @GKalaSerialID)", KalaSerial, SqlCon, SqlTran, DatabaseName);
        }

        public static KalaSerialModel Select(Guid GKalaSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<KalaSerialModel>(SelectSql + " WHERE ks.GKalaSerialID = @GKalaSerialID", new { GKalaSerialID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<KalaSerialModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<KalaSerialModel>(SelectSql + " ORDER BY k.KalaNo, ks.SerialNo", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The serials moved by operations of a kind in the year, with their movement; of one operation and one store unless these are empty.</summary>
        public static List<KalaSerialModel> SelectAllByOperation(Guid GOperID, Guid GInvID, int FinancialYear, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<KalaSerialModel>("SELECT ks.GKalaSerialID, ks.GKalaID, ks.SerialNo, s.GInvID, s.GOperID, s.OperKind, s.SerialDate, s.Varede, s.Sadere, k.KalaNo, k.KalaName"
                + " FROM [Serial] s JOIN [KalaSerial] ks ON ks.GKalaSerialID = s.GKalaSerialID LEFT JOIN [Kala] k ON k.GKalaID = ks.GKalaID"
                + " WHERE s.OperKind = @OperKind AND s.SerialDate LIKE @Year"
                + (GOperID == Guid.Empty ? "" : " AND s.GOperID = @GOperID") + (GInvID == Guid.Empty ? "" : " AND s.GInvID = @GInvID"),
                new { GOperID, GInvID, Year = FinancialYear + "/%", OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Those of the serials given that have no stock left in their store (GInvID).</summary>
        public static List<KalaSerialModel> SelectZeroSerials(List<KalaSerialModel> LstSerial, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            List<KalaSerialModel> Result = new List<KalaSerialModel>();
            foreach (KalaSerialModel Serial in LstSerial)
                Result.AddRange(SqlHelper.SelectList<KalaSerialModel>(SelectSql + " WHERE ks.GKalaSerialID = @GKalaSerialID"
                    + " AND (SELECT COALESCE(SUM(s.Varede - s.Sadere), 0) FROM [Serial] s WHERE s.GKalaSerialID = ks.GKalaSerialID AND s.GInvID = @GInvID) <= 0",
                    Serial, SqlCon, SqlTran, DatabaseName));
            return Result;
        }

        /// <summary>Gives the serials of a serial change their new numbers, or back their old ones when Revert.</summary>
        public static void ChangeKala(Guid GChangeSerialID, bool Revert, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [KalaSerial] SET SerialNo = (SELECT " + (Revert ? "d.OldSerialNo" : "d.NewSerialNo")
                + " FROM [ChangeSerialDetail] d WHERE d.GChangeSerialID = @GChangeSerialID AND d.GKalaSerialID = [KalaSerial].GKalaSerialID)"
                + " WHERE GKalaSerialID IN (SELECT GKalaSerialID FROM [ChangeSerialDetail] WHERE GChangeSerialID = @GChangeSerialID)",
                new { GChangeSerialID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the serials that the store's operations of a kind made in the year.</summary>
        public static void DeleteByFirstOperation(Guid GInvID, byte OperKind, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaSerial] WHERE GInvID = @GInvID AND OperKind = @OperKind AND SerialDate LIKE @Year",
                new { GInvID, OperKind, Year = FinancialYear + "/%" }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByOperation(Guid GOperID, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaSerial] WHERE GOperID = @GOperID AND OperKind = @OperKind", new { GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GKalaSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaSerial] WHERE GKalaSerialID = @GKalaSerialID", new { GKalaSerialID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [KalaSerial] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
