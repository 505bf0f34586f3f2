/*
 * Business layer for list values belonging to an attribute, forwarding each call to
 * AttributeListValueDAL with null connection and transaction. The try/catch blocks rethrow
 * unchanged, so DAL exceptions reach the caller as they are. CanDelete returns true for every
 * input, so Delete always reaches the DAL. AttributeBLL.CanDelete uses SelectByGAttributeIDTop to
 * refuse deleting an attribute that still has list values (code 4).
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System; 
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class AttributeListValueBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        
        public Guid Insert(AttributeListValueModel attributelistvalueModel, string DatabaseName = "")  
        { 
            // Starts as Guid.Empty and is replaced by the DAL result. The catch rethrows, so
            // Guid.Empty is never returned after a failure.
            Guid Guid = new Guid();

            try
            {
                // The DAL receives value, title, row number, company ID and attribute ID in that
                // order. Update adds GListID after the row number.
                Guid = AttributeListValueDAL.Insert(attributelistvalueModel.ListValue, attributelistvalueModel.ListTitle, attributelistvalueModel.ListRowNumber, attributelistvalueModel.GCompanyID, attributelistvalueModel.GAttributeID, null, null, DatabaseName) ;
            }
            catch
            {
                throw;
            }

            return Guid;
        }
        
        public AttributeListValueModel Select(AttributeListValueModel attributelistvalueModel, string DatabaseName = "")  
        {
            // The lookup uses GListID only. A null argument returns null.
            if (attributelistvalueModel != null)
                return AttributeListValueDAL.Select(attributelistvalueModel.GListID, null, null, DatabaseName);
            else
                return null;
        }
        
        public List<AttributeListValueModel> SelectAll(string DatabaseName = "")  
        { 
            return AttributeListValueDAL.SelectAll(null, null, DatabaseName) ;  
        }
        
        public void Update(AttributeListValueModel attributelistvalueModel, string DatabaseName = "")  
        {

            try
            {
                AttributeListValueDAL.Update(attributelistvalueModel.ListValue, attributelistvalueModel.ListTitle, attributelistvalueModel.ListRowNumber, attributelistvalueModel.GListID, attributelistvalueModel.GCompanyID, attributelistvalueModel.GAttributeID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }
        
        private bool CanDelete(AttributeListValueModel attributelistvalueModel, string DatabaseName = "") 
        {
            return true; 
        } 
        
        public void Delete(AttributeListValueModel attributelistvalueModel, string DatabaseName = "") 
        { 
            if (CanDelete(attributelistvalueModel, DatabaseName) == false)
                return;

            try
            {
                AttributeListValueDAL.Delete(attributelistvalueModel.GListID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        } 
        #endregion -C-  Functions

        #region  -E-  Functions
        internal bool SelectByGAttributeIDTop(AttributeModel attributeModel, string DatabaseName = "") 
        {
            Object obj =AttributeListValueDAL.SelectByGAttributeIDTop(attributeModel.GAttributeID, null, null, DatabaseName);
            // True only for a non-null scalar equal to 1. A non-integer string makes int.Parse
            // throw.
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }
        #endregion -E-  Functions
    }
}
