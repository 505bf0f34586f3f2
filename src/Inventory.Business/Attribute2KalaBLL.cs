/*
 * Answers yes/no existence questions for other business classes by asking the DAL whether any
 * Attribute2TblKala row refers to a given group ID, attribute ID or attribute detail ID. Each
 * method turns the DAL's scalar result into a bool. AttributeBLL.CanDelete and
 * AttributeDetailBLL.CanDelete use these answers to refuse deletes.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System;
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class Attribute2KalaBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        #endregion -C-  Functions

        #region  -E-  Functions
        internal bool SelectByGKalaGroupIDTop(KalaGroupModel kalagroupModel, string DatabaseName = "") 
        {
            Object obj = Attribute2TblKalaDAL.SelectByGKalaGroupIDTop(kalagroupModel.GGroupID, null, null, DatabaseName);
            // A null result, or any number other than 1 such as 0, yields false. A value that is
            // not an integer string makes int.Parse throw FormatException.
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        internal bool SelectByGAttributeIDTop(AttributeModel attributeModel, string DatabaseName = "") 
        {
            Object obj = Attribute2TblKalaDAL.SelectByGAttributeIDTop(attributeModel.GAttributeID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        internal bool SelectByGAttributeDetailIDTop(AttributeDetailModel attributedetailModel, string DatabaseName = "") 
        {
            Object obj = Attribute2TblKalaDAL.SelectByGAttributeDetailIDTop(attributedetailModel.GAttributeDetailID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }
        #endregion -E-  Functions
    }
}
