using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;
using JalnovoAccData;
using JalnovoAccModel;

namespace Inventory.Data
{
    /// <summary>Accounting vouchers of transfers: vouchers (Sanad) written by a transfer (GOperID the transfer, OperKind IntraTransfer).</summary>
    public static class TransferToSanadradDAL
    {
        /// <summary>The vouchers of the transfers of the list, each once.</summary>
        public static List<TransferToSanadradModel> SelectDistinctSanad(List<TransferToSanadradModel> LstOsts, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return LstOsts.Select(t => t.GTransferID).Distinct()
                .SelectMany(GTransferID => SqlHelper.SelectList<TransferToSanadradModel>("SELECT GOperID AS GTransferID, GSanadID, SanadNo FROM [Sanad] WHERE GOperID = @GTransferID AND OperKind = @OperKind",
                    new { GTransferID, OperKind = (byte)OperationKind.IntraTransfer }, SqlCon, SqlTran, DatabaseName))
                .GroupBy(t => t.GSanadID).Select(g => g.First()).ToList();
        }

        public static Guid InsertSanad(SanadModel Sanad, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SanadData.Insert(Sanad, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the vouchers of the transfers of the list.</summary>
        public static void DeleteAll(List<TransferToSanadradModel> LstOsts, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            foreach (Guid GTransferID in LstOsts.Select(t => t.GTransferID).Distinct())
                SanadData.DeleteByGOperId(GTransferID, (byte)OperationKind.IntraTransfer, Guid.Empty, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Marks the transfers that have a voucher as final.</summary>
        public static void UpdateTransferStatus(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [Transfer] SET FinalStatusCode = @Submited WHERE GTransferID IN (SELECT GOperID FROM [Sanad] WHERE OperKind = @OperKind)",
                new { Submited = (byte)FinalStatusCode.Submited, OperKind = (byte)OperationKind.IntraTransfer }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Merges the voucher's lines of one account and side.</summary>
        public static void TajmiSanad(Guid GSanadID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SanadData.ConvertTajmieSanadByGuid(GSanadID, SqlCon, SqlTran, DatabaseName);
        }
    }
}
