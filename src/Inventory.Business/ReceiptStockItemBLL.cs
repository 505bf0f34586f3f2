/*
 * Wraps one lookup for receipt stock items: SelectByGKalaIDTop returns true only when
 * ReceiptStockItemDAL's scalar for the item's GKalaID parses to 1, and false when the scalar is
 * null or any other number.
 */
using System.Data.SqlClient;
using System.ComponentModel;
using Inventory.Entity;
using Inventory.Data;
using UserAccess.Data;

namespace Inventory.Business
{
    [DataObject]
    public  class ReceiptStockItemBLL
    {

        public ReceiptStockItemBLL()
        {
            
        }
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object obj = ReceiptStockItemDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, DatabaseName: DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            return false;
        }

       
        }
}
