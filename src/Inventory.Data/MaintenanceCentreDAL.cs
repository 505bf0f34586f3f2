using System;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Documents of shipping goods to a maintenance centre (ShippingToMC), with their lines; each line takes goods out of its store (SanadKala, Sadere), GOperID the document.</summary>
    public class ShippingToMCDAL : MCDocumentDAL<ShippingToMCModel, ShippingToMCDetailModel>
    {
    }

    /// <summary>The lines of documents of shipping goods to a maintenance centre (ShippingToMCDetail).</summary>
    public class ShippingToMCDetailDAL : MCDocumentDetailDAL<ShippingToMCDetailModel>
    {
        public static void DeleteByGShippingToMCID(Guid GShippingToMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteByDocument(GShippingToMCID, SqlCon, SqlTran, DatabaseName);
        }
    }

    /// <summary>Documents of receiving goods back from a maintenance centre (ReceiveFromMC), with their lines; each line brings goods into its store (SanadKala, Varede), GOperID the document.</summary>
    public class ReceiveFromMCDAL : MCDocumentDAL<ReceiveFromMCModel, ReceiveFromMCDetailModel>
    {
    }

    /// <summary>The lines of documents of receiving goods back from a maintenance centre (ReceiveFromMCDetail).</summary>
    public class ReceiveFromMCDetailDAL : MCDocumentDetailDAL<ReceiveFromMCDetailModel>
    {
        public static void DeleteByGReceiveFromMCID(Guid GReceiveFromMCID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            DeleteByDocument(GReceiveFromMCID, SqlCon, SqlTran, DatabaseName);
        }
    }
}
