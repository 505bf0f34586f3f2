using Inventory.Entity;
using Inventory.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using DORSANEX.CommonLibrary;



namespace Inventory.Business
{
    /// <summary>
    /// Business logic for internal sale items.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class InternalSaleItemsBLL
    {
        #region Constructor
        public InternalSaleItemsBLL()
        { }
        #endregion
        #region Methods

        /// <summary>
        /// This function returns true if a item exists in the item table.otherwise it will return
        /// false.
        /// </summary>
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object objResult = InternalSaleItemsDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, null, null, DatabaseName);
            // A null result or any value other than 1 gives false. int.Parse throws
            // FormatException if the result's text is not an integer.
            if (objResult != null && int.Parse(objResult.ToString()) == 1)
                return true;
            else
                return false;
        }
        
        #endregion
    }


}
