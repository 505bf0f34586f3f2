/*
 * Business-layer wrappers that forward stock-item checks to OrderStockItemsDAL, passing null for
 * its two middle arguments along with an optional database name.
 */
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
            object obj = OrderStockItemsDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);
            // True only when the result is non-null and its text parses to 1; a null result gives
            // false, and non-numeric text makes int.Parse throw.
            return ((obj != null) && (int.Parse(obj.ToString()) == 1));
        }

        public bool CanSaveSanad(int FinancialYear, int Month, string DatabaseName = "")
        {
            return OrderStockItemsDAL.CanSaveSanad(FinancialYear, Month, null, null, DatabaseName);
        }
    }
}
