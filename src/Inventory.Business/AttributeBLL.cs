/*
 * Manages an attribute together with its list of attribute details. Insert, Update and Delete each
 * open one connection and transaction from the connection manager and write the attribute row and
 * its detail rows through AttributeDAL and AttributeDetailDAL. They then commit, or roll back, and
 * close the connection. Select reads the attribute and fills lstAttributeDetail in two separate
 * calls. Delete first asks CanDelete, which queries the link classes in a fixed order and returns
 * a numeric reason code.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System; 
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class AttributeBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        
        /// <summary>
        /// Returns the new attribute's Guid. The same value is written into each detail's
        /// GAttributeID before that detail is inserted, which ties the details to the row just
        /// created.
        /// </summary>
        public Guid Insert(AttributeModel Attribute, string DatabaseName = "")  
        {
            Guid Guid;

            SqlConnection _sqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _sqlTransaction = _sqlConnection.BeginTransaction();
            try
            {
                Guid = AttributeDAL.Insert(Attribute, _sqlConnection, _sqlTransaction, DatabaseName);
                foreach (AttributeDetailModel item in Attribute.lstAttributeDetail)
                {
                    item.GAttributeID = Guid;
                    AttributeDetailDAL.Insert(item, _sqlConnection, _sqlTransaction, DatabaseName);
                }
                _sqlTransaction.Commit();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
            }
            catch
            {
                _sqlTransaction.Rollback();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
                throw;
            }

            return Guid;
        }
        
        public AttributeModel Select(AttributeModel Attribute, string DatabaseName = "")  
        {
            // The lookup uses only GAttributeID from the argument. The returned model replaces the
            // argument and then gets its detail list from a second call that runs outside any
            // transaction.
            Attribute = AttributeDAL.Select(Attribute.GAttributeID, null, null, DatabaseName);
            Attribute.lstAttributeDetail = AttributeDetailDAL.SelectByGAttributeID(Attribute.GAttributeID, null, null, DatabaseName);
            return Attribute;
        }
        
        /// <summary>
        /// SelectLabel defaults to true here, whereas AttributeDetailBLL.SelectAll defaults it to
        /// false.
        /// </summary>
        public List<AttributeModel> SelectAll(bool SelectLabel = true, string DatabaseName = "")  
        { 
            return AttributeDAL.SelectAll(SelectLabel, null, null, DatabaseName) ;  
        }
        
        public void Update(AttributeModel Attribute, string DatabaseName = "")  
        {
            SqlConnection _sqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _sqlTransaction = _sqlConnection.BeginTransaction();
            try
            {
                AttributeDAL.Update(Attribute, _sqlConnection, _sqlTransaction, DatabaseName);


                // Collects the IDs of details that already exist (non-empty GAttributeDetailID) as
                // a quoted, comma-separated string. Example: IDs A and B give ", 'A', 'B'", and
                // Substring(1) below turns this into " 'A', 'B'".
                string listGuid = "";
                foreach (AttributeDetailModel item in Attribute.lstAttributeDetail)
                {
                    if (item.GAttributeDetailID != Guid.Empty) listGuid += ", '" + item.GAttributeDetailID + "'";
            }
                // With at least one existing ID, the list and the attribute ID go to
                // Delete_Inverse. When every detail is new, or the list is empty, all detail rows
                // of the attribute are deleted through DeleteByGAttributeID instead. This deletion
                // runs before the loop below, so rows inserted there are never in listGuid.
                if (listGuid.Length > 0)
                {
                    listGuid = listGuid.Substring(1);
                    AttributeDetailDAL.Delete_Inverse(Attribute.GAttributeID, listGuid, _sqlConnection, _sqlTransaction, DatabaseName);
                }
                else AttributeDetailDAL.DeleteByGAttributeID(Attribute.GAttributeID, _sqlConnection, _sqlTransaction, DatabaseName);


                foreach (AttributeDetailModel item in Attribute.lstAttributeDetail)
                {
                    // Each detail is stamped with the parent's attribute ID and company ID. An
                    // empty GAttributeDetailID means insert; any other value means an update of
                    // that row.
                    item.GAttributeID = Attribute.GAttributeID;
                    item.GCompanyID = Attribute.GCompanyID;
                    if (item.GAttributeDetailID == Guid.Empty) AttributeDetailDAL.Insert(item, _sqlConnection, _sqlTransaction, DatabaseName);
                    else AttributeDetailDAL.Update(item.AttributeDetailCode, item.AttributeDetailValue, item.GAttributeDetailID, item.GCompanyID, item.GAttributeID, item.AttributeDetailDesc1, item.AttributeDetailDesc2, item.AttributeDetailDesc3, item.AttributeDetailDesc4, _sqlConnection, _sqlTransaction, DatabaseName);
                }
                _sqlTransaction.Commit();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
            }
            catch
            {
                _sqlTransaction.Rollback();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
                throw;
            }
        }

        /// <summary>
        /// Returns 0 when no link is found. Otherwise it returns the code of the first check that
        /// finds one: 1 for Attribute2KalaGroup, 2 for Attribute2Kala, 3 for
        /// AttributeDetail2KalaGroup and 4 for AttributeListValue. The checks stop at the first
        /// hit, so an attribute linked in both of the first two gives 1.
        /// </summary>
        public int CanDelete(AttributeModel attributeModel, string DatabaseName = "") 
        {
            Attribute2KalaGroupBLL _att2KalaGroupBLL = new Attribute2KalaGroupBLL();
            if (_att2KalaGroupBLL.SelectByGAttributeIDTop(attributeModel, DatabaseName))
                return 1;

            Attribute2KalaBLL _attribute2KalaBLL = new Attribute2KalaBLL();
            if (_attribute2KalaBLL.SelectByGAttributeIDTop(attributeModel, DatabaseName))
                return 2;

            AttributeDetail2KalaGroupBLL _att2Det2KG = new AttributeDetail2KalaGroupBLL();
            if (_att2Det2KG.SelectByGAttributeIDTop(attributeModel, DatabaseName))
                return 3;


            AttributeListValueBLL _attributelistvalueBLL = new AttributeListValueBLL();
            if (_attributelistvalueBLL.SelectByGAttributeIDTop(attributeModel, DatabaseName))
                return 4;

            return 0;
        }

        public void Delete(AttributeModel Attribute, string DatabaseName = "") 
        {
            // Any non-zero reason code makes Delete return silently, so callers that need the
            // reason have to call CanDelete themselves.
            if (CanDelete(Attribute, DatabaseName) != 0)
                return;

            SqlConnection _sqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _sqlTransaction = _sqlConnection.BeginTransaction();
            try
            {
                // Detail rows are removed before the attribute row, inside one transaction, so a
                // failure leaves both in place.
                AttributeDetailDAL.DeleteByGAttributeID(Attribute.GAttributeID, _sqlConnection, _sqlTransaction, DatabaseName);
                AttributeDAL.Delete(Attribute.GAttributeID, _sqlConnection, _sqlTransaction, DatabaseName);
                _sqlTransaction.Commit();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
            }
            catch
            {
                _sqlTransaction.Rollback();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
                throw;
            }
        } 
        #endregion -C-  Functions

        #region  -E-  Functions

        internal bool SelectByGAttributeTypeCodeTop(AttributeTypeModel attributetypeModel, string DatabaseName = "") 
        {
            Object obj = AttributeDAL.SelectByGAttributeTypeCodeTop(attributetypeModel.GAttributeTypeCode, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else return false;
        }

        
        #endregion -E-  Functions
    }
}
