/*
 * Thin business layer over AttributeDetail2KalaGroupDAL for links between attribute details and
 * Kala groups. Public methods pass their arguments straight through, with null in the connection
 * and transaction slots. The internal Top methods turn a DAL scalar into a bool for other classes'
 * delete checks, such as AttributeBLL.CanDelete (code 3) and AttributeDetailBLL.CanDelete.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System; 
    using System.Data;
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class AttributeDetail2KalaGroupBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        public Guid Insert(AttributeDetail2KalaGroupModel Ad2k , string DatabaseName = "")  
        { 
            // The DAL takes the fields in this order: company ID, group ID, attribute detail ID,
            // then attribute ID.
            return AttributeDetail2KalaGroupDAL.Insert(Ad2k.GCompanyID, Ad2k.GGroupID, Ad2k.GAttributeDetailID, Ad2k.GAttributeID, null, null, DatabaseName) ;
        }
        
        /// <summary>
        /// Hands the whole list to the DAL in one call. No transaction is opened here, so how the
        /// deletes are grouped is left to the DAL.
        /// </summary>
        public void Delete(List<AttributeDetail2KalaGroupModel> LstAttributeDetail2KalaGroup, string DatabaseName = "") 
        { 
            AttributeDetail2KalaGroupDAL.Delete(LstAttributeDetail2KalaGroup, null, null, DatabaseName);
        } 
        #endregion -C-  Functions

        #region  -E-  Functions
        internal bool SelectByGGroupIDTop(KalaGroupModel kalagroupModel, string DatabaseName = "") 
        {
            Object obj = AttributeDetail2KalaGroupDAL.SelectByGGroupIDTop(kalagroupModel.GGroupID, null, null, DatabaseName);
            // Returns true only for a non-null scalar equal to 1. Null or 0 gives false, and a
            // non-integer string throws FormatException.
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        internal bool SelectByGAttributeIDTop(AttributeModel attributeModel, string DatabaseName = "") 
        {
            Object obj =AttributeDetail2KalaGroupDAL.SelectByGAttributeIDTop(attributeModel.GAttributeID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        internal bool SelectByGAttributeDetailIDTop(AttributeDetailModel attributedetailModel, string DatabaseName = "") 
        {
            Object obj =AttributeDetail2KalaGroupDAL.SelectByGAttributeDetailIDTop(attributedetailModel.GAttributeDetailID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        
        /// <summary>
        /// Returns a DataSet rather than model objects, filtered by both the group ID and the
        /// attribute ID.
        /// </summary>
        public DataSet SelectCheckedByGroupID_AttributeIDByDataSet( Guid gGroupID, Guid gAttributeID, string DatabaseName = "" )
        {
            return AttributeDetail2KalaGroupDAL.SelectCheckedByGroupID_AttributeIDByDataSet(gGroupID, gAttributeID, null, null, DatabaseName);
        }

        public List<AttributeDetail2KalaGroupModel> SelectByGGroupID(Guid gGroupID, string DatabaseName = "")  
        { 
            return AttributeDetail2KalaGroupDAL.SelectByGGroupID(gGroupID, null, null, DatabaseName) ;  
        }
        #endregion -E-  Functions
    }
}
