/*
 * Business layer for attribute types, forwarding create, read, update and delete calls to
 * AttributeTypeDAL with null connection and transaction. Delete is guarded by CanDelete, which
 * refuses while any attribute, or any attribute-to-Kala-group link, still carries the type's
 * GAttributeTypeCode.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System; 
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class AttributeTypeBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        
        public Guid Insert(AttributeTypeModel attributetypeModel, string DatabaseName = "")  
        { 
            // Starts as Guid.Empty and is replaced by the DAL result. The catch rethrows, so a
            // failed insert never returns it.
            Guid Guid = new Guid();

            try
            {
                Guid = AttributeTypeDAL.Insert(attributetypeModel.AttributeTypeName, attributetypeModel.GCompanyID, null, null, DatabaseName) ;
            }
            catch
            {
                throw;
            }
            return Guid;
        }
        
        public AttributeTypeModel Select(AttributeTypeModel attributetypeModel, string DatabaseName = "")  
        {
            // The lookup uses GAttributeTypeCode. A null argument returns null without a database
            // call.
            if (attributetypeModel != null)
                return AttributeTypeDAL.Select(attributetypeModel.GAttributeTypeCode, null, null, DatabaseName);
            else
                return null;
        }
        
        public List<AttributeTypeModel> SelectAll(string DatabaseName = "")  
        { 
            return AttributeTypeDAL.SelectAll(null, null, DatabaseName) ;  
        }
        
        public void Update(AttributeTypeModel attributetypeModel, string DatabaseName = "")  
        {

            try
            {
                // Passes name, type code and company ID in that order. Insert sends no code.
                AttributeTypeDAL.Update(attributetypeModel.AttributeTypeName, attributetypeModel.GAttributeTypeCode, attributetypeModel.GCompanyID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Checks AttributeBLL first, then Attribute2KalaGroupBLL, and returns false at the first
        /// one that reports a match. True means neither found the type code.
        /// </summary>
        private bool CanDelete(AttributeTypeModel attributetypeModel, string DatabaseName = "") 
        {
            AttributeBLL _attributeBLL = new AttributeBLL();
            if (_attributeBLL.SelectByGAttributeTypeCodeTop(attributetypeModel, DatabaseName))
                return false;

            Attribute2KalaGroupBLL _att2KalaGroupBLL = new Attribute2KalaGroupBLL();
            if (_att2KalaGroupBLL.SelectByGAttributeTypeCodeTop(attributetypeModel, DatabaseName))
                return false;

            return true; 
        } 
        
        public void Delete(AttributeTypeModel attributetypeModel, string DatabaseName = "") 
        { 
            // A refused delete returns silently, with no exception or flag for the caller.
            if (CanDelete(attributetypeModel, DatabaseName) == false)
                return;

            try
            {
                AttributeTypeDAL.Delete(attributetypeModel.GAttributeTypeCode, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        } 
        #endregion -C-  Functions

    }
}
