/*
 * Inserts an OtherCostStockModel through OtherCostStockDAL into the database named by DatabaseName
 * and returns the Guid the data layer gives back for it.
 */
using System;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class OtherCostStockBLL
    {
        public OtherCostStockBLL() { }
        public Guid Insert(OtherCostStockModel othercoststock, string DatabaseName = "")
        {
            Guid _GUID = OtherCostStockDAL.Insert(othercoststock, DatabaseName: DatabaseName);
            return _GUID;
        }        
    }
}
