namespace Inventory.Business
{
    using JalnovoAccData;
    using JalnovoAccModel;
    using BuyAndSale.Entity;
    using DORSANEX.CommonLibrary;
    using DORSANEX.ForeignOrderDAL;
    using Inventory.Data;
    using Inventory.Entity;
    using System.ComponentModel;
    using System.Data.SqlClient;

    [DataObject]
    public class OrderStockItemsBLL
    {
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object obj2 = OrderStockItemsDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, (SqlConnection)null, (SqlTransaction)null, DatabaseName);
            return ((obj2 != null) && (int.Parse(obj2.ToString()) == 1));
        }

        public bool CanSaveSanad(int FinancialYear, int Month, string DatabaseName = "")
        {
            return OrderStockItemsDAL.CanSaveSanad(FinancialYear, Month, (SqlConnection)null, (SqlTransaction)null, DatabaseName);
        }
    }
}
