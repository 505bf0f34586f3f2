/*
 * Keeps the barcodes of goods in [KalaBarcode], with several rows allowed per good. Barcodes are
 * read back in barcode order and deleted all at once for a good.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class KalaBarcodeDAL
    {
        public static Guid Insert(KalaBarcodeModel KalaBarcode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Unlike the other inserts here, the key is always new and is not written into the
            // model. Only GKalaId and Barcode are read from the model.
            Guid GKalaBarcodeId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [KalaBarcode] (GKalaBarcodeId, GKalaId, Barcode) VALUES (@GKalaBarcodeId, @GKalaId, @Barcode)",
                new { GKalaBarcodeId, KalaBarcode.GKalaId, KalaBarcode.Barcode }, SqlCon, SqlTran, DatabaseName);
            return GKalaBarcodeId;
        }

        /// <summary>Deletes the barcodes of the good.</summary>
        public static void Delete(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The delete is keyed by the good, not by a barcode row, so every barcode of that good
            // is removed.
            SqlHelper.Execute("DELETE FROM [KalaBarcode] WHERE GKalaId = @GKalaId", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The barcodes of the good.</summary>
        public static List<KalaBarcodeModel> SelectAll(Guid GKalaId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<KalaBarcodeModel>("SELECT * FROM [KalaBarcode] WHERE GKalaId = @GKalaId ORDER BY Barcode", new { GKalaId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
