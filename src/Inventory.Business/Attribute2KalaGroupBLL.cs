/*
 * Business layer for links between attributes and Kala groups, passing model fields to
 * Attribute2KalaGroupDAL and, for detail links, to AttributeDetail2KalaGroupDAL. The single-row
 * methods pass null for the connection and transaction slots that InsertNew fills, so each runs on
 * its own. InsertNew opens one connection and transaction, clears a group's existing attribute and
 * attribute-detail links and writes the new sets, then commits all of it or rolls all of it back.
 * The internal Top methods turn a DAL scalar into a bool for the delete checks in AttributeBLL and
 * AttributeTypeBLL.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System;
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class Attribute2KalaGroupBLL
    { 
        #region -Z-  Properties
        public Attribute2KalaGroupBLL() { }
        #endregion -Z-  Properties

        #region  -C-  Functions
        /// <summary>
        /// Uses the group ID stored on the model, whereas InsertNew puts every row on its gGroupID
        /// argument. Returns the Guid produced by the DAL insert.
        /// </summary>
        public Guid Insert(Attribute2KalaGroupModel At2k , string DatabaseName = "")  
        { 
            return Attribute2KalaGroupDAL.Insert(   At2k.Value,
                                                    At2k.GCompanyID,
                                                    At2k.GAttributeID, 
                                                    At2k.GGroupID, 
                                                    At2k.GAttributeTypeCode,
                                                    At2k.Priority,
                                                    null, null, DatabaseName);
        }

        public Attribute2KalaGroupModel Select(Attribute2KalaGroupModel attribute2kalagroupModel, string DatabaseName = "")  
        {
            // A null model returns null without touching the database. Otherwise the lookup uses
            // GAttribute2KalaGroupID alone.
            if (attribute2kalagroupModel != null)
                return Attribute2KalaGroupDAL.Select(attribute2kalagroupModel.GAttribute2KalaGroupID, null, null, DatabaseName);
            else
                return null;
        }

        public List<Attribute2KalaGroupModel> SelectAll(string DatabaseName = "")  
        { 
            return Attribute2KalaGroupDAL.SelectAll(null, null, DatabaseName) ;  
        }

        public void Update(Attribute2KalaGroupModel A2K , string DatabaseName = "")  
        { 
            // The DAL argument order puts Value before the row ID. Keep this order in step with
            // the DAL signature when editing.
            Attribute2KalaGroupDAL.Update(              A2K.Value,
                                                        A2K.GAttribute2KalaGroupID,
                                                        A2K.GCompanyID,
                                                        A2K.GAttributeID, 
                                                        A2K.GGroupID, 
                                                        A2K.GAttributeTypeCode,
                                                        A2K.Priority,
                                                        null, null, DatabaseName);
        }

        /// <summary>
        /// Returns true for every input, so Delete always reaches the DAL.
        /// </summary>
        private bool CanDelete(Attribute2KalaGroupModel attribute2kalagroupModel, string DatabaseName = "") 
        { 
            return true; 
        } 
        
        public void Delete(Attribute2KalaGroupModel attribute2kalagroupModel, string DatabaseName = "") 
        {
            if (CanDelete(attribute2kalagroupModel, DatabaseName) == false)
                return;

            try
            {
                Attribute2KalaGroupDAL.Delete(attribute2kalagroupModel.GAttribute2KalaGroupID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        } 
        #endregion -C-  Functions

        #region  -E-  Functions

        internal bool SelectByGAttributeTypeCodeTop(AttributeTypeModel attributetypeModel, string DatabaseName = "") 
        {
            Object obj = Attribute2KalaGroupDAL.SelectByGAttributeTypeCodeTop(attributetypeModel.GAttributeTypeCode, null, null, DatabaseName);
            // True only when the DAL scalar is non-null and parses to 1. Null or 0 gives false,
            // and a non-integer string throws FormatException.
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        internal bool SelectByGGroupIDTop(KalaGroupModel kalagroupModel, string DatabaseName = "") 
        {
            Object obj = Attribute2KalaGroupDAL.SelectByGGroupIDTop(kalagroupModel.GGroupID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        internal bool SelectByGAttributeIDTop(AttributeModel attributeModel, string DatabaseName = "") 
        {
            Object obj = Attribute2KalaGroupDAL.SelectByGAttributeIDTop(attributeModel.GAttributeID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        public void InsertNew(Guid gGroupID, List<Attribute2KalaGroupModel> lstAtt2KalaG, List<AttributeDetail2KalaGroupModel> lstAttDetail2KalaG, string DatabaseName = "")  
        {
            // The connection and transaction opened here are passed to every DAL call below, so
            // the deletes and inserts commit or roll back as one unit.
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {
                #region delete group - attribute - attrubutedetail
                // Detail links for the group are removed before the attribute links, and both
                // before any insert, so the group ends up with exactly the rows in the two lists.
                // Example: a group linked to attributes A and B, given a list holding only C, is
                // left linked to C alone.
                AttributeDetail2KalaGroupDAL.DeleteByGGroupID(gGroupID, SqlCon, SqlTran, DatabaseName);
                Attribute2KalaGroupDAL.DeleteByGGroupID(gGroupID, SqlCon, SqlTran, DatabaseName);
                #endregion

                foreach (Attribute2KalaGroupModel item in lstAtt2KalaG)
                {
                    // gGroupID from the argument overrides the item's own group field, so callers
                    // need not set it on each model.
                    Attribute2KalaGroupDAL.Insert(item.Value, item.GCompanyID, item.GAttributeID, gGroupID, item.GAttributeTypeCode, item.Priority, SqlCon, SqlTran, DatabaseName);
                }

                // An empty detail list skips the inserts. A null list throws inside the try, so
                // the deletes above are rolled back.
                if (lstAttDetail2KalaG.Count > 0)
                {
                    foreach (AttributeDetail2KalaGroupModel item in lstAttDetail2KalaG)
                    {
                        AttributeDetail2KalaGroupDAL.Insert(item.GCompanyID, gGroupID, item.GAttributeDetailID, item.GAttributeID, SqlCon, SqlTran, DatabaseName);
                    }
                }

                // After the commit the transaction reference is set to null before
                // CloseConnection, so the connection manager receives null for it on both the
                // success path and the failure path.
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                // The original exception reaches the caller after the rollback and the close.
                throw;
            }
        }

        public List<Attribute2KalaGroupModel> SelectCheckedAttributeGGroupID(Guid GGroupID, string DatabaseName = "")  
        {
            return Attribute2KalaGroupDAL.SelectCheckedAttributeGGroupID(GGroupID, null, null, DatabaseName);
        }

        public List<Attribute2KalaGroupModel> SelectAllGGroupID(Guid gGroupID, string DatabaseName = "")  
        {
            return Attribute2KalaGroupDAL.SelectAllGGroupID(gGroupID, null, null, DatabaseName);
        }

        #endregion -E-  Functions
    }
}
