/*
 * Business layer for single attribute detail rows, mostly forwarding to AttributeDetailDAL with
 * null connection and transaction. Delete is guarded by CanDelete, which consults three link
 * classes and blocks the delete while any of them still refers to the detail. AttributeBLL writes
 * to the same DAL inside its own transactions when it saves an attribute with its details.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System; 
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class AttributeDetailBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        
        public Guid Insert(AttributeDetailModel AttributeDetail, string DatabaseName = "")  
        { 
            // This method does not set GAttributeID or GCompanyID, so they are stored as the
            // caller left them. It returns the Guid produced by the DAL.
            return AttributeDetailDAL.Insert(AttributeDetail, null, null, DatabaseName) ;
        }
        
        public AttributeDetailModel Select(AttributeDetailModel attributedetailModel, string DatabaseName = "")  
        {
            // A null argument returns null without a database call.
            if (attributedetailModel != null)
                return AttributeDetailDAL.Select(attributedetailModel.GAttributeDetailID, null, null, DatabaseName);
            else
                return null;
        }
        
        public List<AttributeDetailModel> SelectAll(bool SelectLabel = false, string DatabaseName = "")  
        { 
            return AttributeDetailDAL.SelectAll(SelectLabel, null, null, DatabaseName) ;  
        }
        
        /// <summary>
        /// Passes the fields one by one, in the same order AttributeBLL.Update uses for existing
        /// details.
        /// </summary>
        public void Update(AttributeDetailModel AttributeDetail, string DatabaseName = "")  
        { 
            AttributeDetailDAL.Update(   AttributeDetail.AttributeDetailCode, 
                                         AttributeDetail.AttributeDetailValue, 
                                         AttributeDetail.GAttributeDetailID, 
                                         AttributeDetail.GCompanyID, 
                                         AttributeDetail.GAttributeID, 
                                         AttributeDetail.AttributeDetailDesc1, 
                                         AttributeDetail.AttributeDetailDesc2, 
                                         AttributeDetail.AttributeDetailDesc3, 
                                         AttributeDetail.AttributeDetailDesc4, 
                                         null, null, DatabaseName);
        }
        
        /// <summary>
        /// Returns false as soon as Attribute2Kala, AttributeDetail2KalaGroup or
        /// KalaGroup2AttributeDetail reports a row for this GAttributeDetailID. It returns true
        /// only when all three find nothing.
        /// </summary>
        private bool CanDelete(AttributeDetailModel attributedetailModel, string DatabaseName = "") 
        {
            Attribute2KalaBLL _attribute2KalaBLL = new Attribute2KalaBLL();
            if (_attribute2KalaBLL.SelectByGAttributeDetailIDTop(attributedetailModel, DatabaseName))
                return false;

            AttributeDetail2KalaGroupBLL _att2Det2KG = new AttributeDetail2KalaGroupBLL();
            if (_att2Det2KG.SelectByGAttributeDetailIDTop(attributedetailModel, DatabaseName))
                return false;

            KalaGroup2AttributeDetailBLL _kG2AttDet = new KalaGroup2AttributeDetailBLL();
            if (_kG2AttDet.SelectByGAttributeDetailIDTop(attributedetailModel, DatabaseName))
                return false;

            return true; 
        } 
        
        public void Delete(AttributeDetailModel AttributeDetail, string DatabaseName = "") 
        { 
            // A blocked delete returns with no exception and no result, so the caller cannot tell
            // it was skipped.
            if (CanDelete(AttributeDetail, DatabaseName) == false)
                return;
            AttributeDetailDAL.Delete(AttributeDetail.GAttributeDetailID, null, null, DatabaseName);
        } 
        #endregion -C-  Functions

        #region  -E-  Functions
        internal bool SelectByGAttributeIDTop(AttributeModel attributeModel, string DatabaseName = "") 
        {
            // True only for a non-null scalar equal to 1. A non-integer string makes int.Parse
            // throw.
            Object obj =AttributeDetailDAL.SelectByGAttributeIDTop(attributeModel.GAttributeID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }
        #endregion -E-  Functions
    }
}
