/*
 * Gives read-only access to bill-stock types by passing the database name straight to the data
 * layer's list call, with no filtering or caching here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Transactions;
using DORSANEX.CommonLibrary.RegistryReader;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class BillStockTypeBLL
    {
        public BillStockTypeBLL()
        {
        }

        public List<BillStockTypeModel> SelectAll(string DatabaseName = "")
        {
            return BillStockTypeDAL.SelectAll(DatabaseName: DatabaseName);
        }
    }
}
