using System;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaDAL
    {
        /// <summary>
        /// True when a good refers to Value in the column ColumnName (so the referred record can't be deleted).
        /// </summary>
        public static bool CanDelete(string ColumnName, Guid Value, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [Kala] WHERE [" + ColumnName + "] = @Value", new { Value }, SqlCon, SqlTran, DatabaseName) != null;
        }

        /// <summary>The voucher of a stock receipt: GResponseAccID (the supplier's account) credited, the other costs paid to others credited to GEntezamAccID.</summary>
        public static void SaveReceiveSanadNew(ReceiptStockModel ReceiptStock, byte OperKind, Guid CreatedBy, GlobalValueModel global, TaxVatModel TaxVat, Guid GResponseAccID, Guid GEntezamAccID,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            ReceiptStockDAL.SaveSanad(ReceiptStock, OperKind, CreatedBy, global, TaxVat, GResponseAccID, Guid.Empty, Guid.Empty, GEntezamAccID, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// The voucher of a receipt taken in from another installation, rebuilt here: the account credited on the voucher sent with it (its largest credit line)
        /// credited here, under the sender's sub-details GSubDetailId4 and GSubDetailId5.
        /// </summary>
        public static void SaveReceiveSanad_ForTransfer(ReceiptStockModel ReceiptStock, byte OperKind, Guid CreatedBy, GlobalValueModel global, TaxVatModel TaxVat, Guid GSubDetailId4, Guid GSubDetailId5,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GCreditAccID = ReceiptStock.Sanad.lstSanadrad.OrderByDescending(r => r.Credit).Select(r => r.GAccID).FirstOrDefault();
            ReceiptStockDAL.SaveSanad(ReceiptStock, OperKind, CreatedBy, global, TaxVat, GCreditAccID, GSubDetailId4, GSubDetailId5, GCreditAccID, SqlCon, SqlTran, DatabaseName);
        }
    }
}
