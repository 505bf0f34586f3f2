using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Movements of serials (Serial): one row per serial and operation, Varede in or Sadere out of a store.</summary>
    public static class SerialDAL
    {
        private const string InsertSql = "INSERT INTO [Serial] (GSerialID, GKalaSerialID, GKalaID, GInvID, GOperID, OperKind, SerialDate, Varede, Sadere)"
            + " SELECT @GSerialID, @GKalaSerialID, @GKalaID, @GInvID, @GOperID, @OperKind, @SerialDate, @Varede, @Sadere";

        /// <summary>Writes the movement of each serial (its GInvID, SerialDate, Varede, Sadere) by the operation.</summary>
        public static void InsertByKalaSerial(List<KalaSerialModel> LstKalaSerial, byte OperKind, Guid GOperID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (KalaSerialModel S in LstKalaSerial)
                SqlHelper.Execute(InsertSql, new { GSerialID = Guid.NewGuid(), S.GKalaSerialID, S.GKalaID, S.GInvID, GOperID, OperKind, S.SerialDate, S.Varede, S.Sadere }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Writes the incoming movement of the serials of opening rows, leaving those already written.</summary>
        public static void Insert_FromInvKala(List<InvKalaEntity> lstInvKala, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (KalaSerialModel S in KalaSerialDAL.SerialsOfInvKala(lstInvKala))
                SqlHelper.Execute(InsertSql + " WHERE NOT EXISTS (SELECT 1 FROM [Serial] WHERE GKalaSerialID = @GKalaSerialID AND GOperID = @GOperID AND OperKind = @OperKind)",
                    new { GSerialID = Guid.NewGuid(), S.GKalaSerialID, S.GKalaID, S.GInvID, S.GOperID, S.OperKind, S.SerialDate, S.Varede, S.Sadere }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>1 when the serial has moved by an operation other than the one that made it, else null.</summary>
        public static object SelectByGKalaSerialIDTop(Guid GKalaSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Serial] s JOIN [KalaSerial] ks ON ks.GKalaSerialID = s.GKalaSerialID"
                + " WHERE s.GKalaSerialID = @GKalaSerialID AND NOT (s.GOperID = ks.GOperID AND s.OperKind = ks.OperKind)", new { GKalaSerialID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the movements that the store's operations of a kind made in the year.</summary>
        public static void DeleteByFirstOperation(Guid GInvID, byte OperKind, int FinancialYear, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Serial] WHERE GInvID = @GInvID AND OperKind = @OperKind AND SerialDate LIKE @Year",
                new { GInvID, OperKind, Year = FinancialYear + "/%" }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByOperation(Guid GOperID, byte OperKind, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Serial] WHERE GOperID = @GOperID AND OperKind = @OperKind", new { GOperID, OperKind }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGKalaSerialID(Guid GKalaSerialID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Serial] WHERE GKalaSerialID = @GKalaSerialID", new { GKalaSerialID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGKalaID(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Serial] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
