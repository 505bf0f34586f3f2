/*
 * Gives read-only access: returns the StockReciveKindModel list from StockReciveKindDAL, with no
 * insert, update or delete here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class StockReciveKindBLL
    {
        #region Methods

        
        public List<StockReciveKindModel> SelectAll(string DatabaseName = "")
        {
            return StockReciveKindDAL.SelectAll(null, null, DatabaseName);
        }
       
        #endregion
    }
}
