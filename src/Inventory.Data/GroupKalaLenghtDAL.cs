/*
 * Keeps settings rows in [GroupKalaLenght], each keyed by a new Guid Id: six GroupKala bytes,
 * serial and barcode lengths, a barcode type, and the KalaName flags. Insert takes each value as
 * its own parameter and packs them into an anonymous object whose property names match the
 * @-parameters. Update does the same without GCompanyID, so a row's company is fixed once it is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class GroupKalaLenghtDAL
    {
        public static Guid Insert(byte GroupKala1, byte GroupKala2, byte GroupKala3, byte GroupKala4, byte GroupKala5, byte GroupKala6, byte SerialLength, byte BarcodeLenght, byte BarcodeType, Guid GCompanyID, bool SerialStandard, byte KalaSerialCount, bool KalaName, bool KalaNameGroup, bool KalaName1, bool KalaName2, bool KalaName3, bool KalaName4, bool KalaName5, bool LeftKalaSerial, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The key is made here and returned. Callers need it for Select and Update, because
            // nothing else identifies a row.
            Guid Id = Guid.NewGuid();
            // The column list, the VALUES list and the anonymous object's property names line up
            // one for one. A renamed parameter must be renamed in all three places.
            SqlHelper.Execute("INSERT INTO [GroupKalaLenght] (Id, GroupKala1, GroupKala2, GroupKala3, GroupKala4, GroupKala5, GroupKala6, SerialLength, BarcodeLenght, BarcodeType, GCompanyID, SerialStandard, KalaSerialCount, KalaName, KalaNameGroup, KalaName1, KalaName2, KalaName3, KalaName4, KalaName5, LeftKalaSerial)"
                + " VALUES (@Id, @GroupKala1, @GroupKala2, @GroupKala3, @GroupKala4, @GroupKala5, @GroupKala6, @SerialLength, @BarcodeLenght, @BarcodeType, @GCompanyID, @SerialStandard, @KalaSerialCount, @KalaName, @KalaNameGroup, @KalaName1, @KalaName2, @KalaName3, @KalaName4, @KalaName5, @LeftKalaSerial)",
                new { Id, GroupKala1, GroupKala2, GroupKala3, GroupKala4, GroupKala5, GroupKala6, SerialLength, BarcodeLenght, BarcodeType, GCompanyID, SerialStandard, KalaSerialCount, KalaName, KalaNameGroup, KalaName1, KalaName2, KalaName3, KalaName4, KalaName5, LeftKalaSerial }, SqlCon, SqlTran, DatabaseName);
            return Id;
        }

        public static GroupKalaLenghtModel Select(Guid Id, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<GroupKalaLenghtModel>("SELECT * FROM [GroupKalaLenght] WHERE Id = @Id", new { Id }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<GroupKalaLenghtModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no ORDER BY and no company filter. Rows of every company come back in
            // whatever order the database returns them.
            return SqlHelper.SelectList<GroupKalaLenghtModel>("SELECT * FROM [GroupKalaLenght]", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// The SET clause leaves out GCompanyID, so a row stays with the company it was inserted
        /// for. Every other column is overwritten, so callers must pass all values, not only the
        /// ones that changed.
        /// </summary>
        public static void Update(Guid Id, byte GroupKala1, byte GroupKala2, byte GroupKala3, byte GroupKala4, byte GroupKala5, byte GroupKala6, byte SerialLength, byte BarcodeLenght, byte BarcodeType, bool SerialStandard, byte KalaSerialCount, bool KalaName, bool KalaNameGroup, bool KalaName1, bool KalaName2, bool KalaName3, bool KalaName4, bool KalaName5, bool LeftKalaSerial, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [GroupKalaLenght] SET GroupKala1 = @GroupKala1, GroupKala2 = @GroupKala2, GroupKala3 = @GroupKala3, GroupKala4 = @GroupKala4, GroupKala5 = @GroupKala5, GroupKala6 = @GroupKala6,"
                + " SerialLength = @SerialLength, BarcodeLenght = @BarcodeLenght, BarcodeType = @BarcodeType, SerialStandard = @SerialStandard, KalaSerialCount = @KalaSerialCount, KalaName = @KalaName, KalaNameGroup = @KalaNameGroup,"
                + " KalaName1 = @KalaName1, KalaName2 = @KalaName2, KalaName3 = @KalaName3, KalaName4 = @KalaName4, KalaName5 = @KalaName5, LeftKalaSerial = @LeftKalaSerial WHERE Id = @Id",
                new { Id, GroupKala1, GroupKala2, GroupKala3, GroupKala4, GroupKala5, GroupKala6, SerialLength, BarcodeLenght, BarcodeType, SerialStandard, KalaSerialCount, KalaName, KalaNameGroup, KalaName1, KalaName2, KalaName3, KalaName4, KalaName5, LeftKalaSerial }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
