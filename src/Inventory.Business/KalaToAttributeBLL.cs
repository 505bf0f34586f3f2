/*
 * Stores link rows between a GKalaID and a GAttributeID, each with an IsMandatory flag, by passing
 * the model's fields one by one to KalaToAttributeDAL along with DatabaseName. Delete runs
 * CanDelete first, and SelectByGKalaIDTop lets other classes in the assembly ask whether a GKalaID
 * has any such link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class KalaToAttributeBLL
    {
        public KalaToAttributeBLL() { }
        public Guid Insert(KalaToAttributeModel kalatoattributeModel, string DatabaseName = "")
        {
            Guid _GKalaToAttributeID = new Guid();
            try
            {
                // Only IsMandatory, GCompanyID, GKalaID and GAttributeID are sent; the link's ID
                // comes back from the DAL, not from the model.
                _GKalaToAttributeID = KalaToAttributeDAL.Insert(kalatoattributeModel.IsMandatory, kalatoattributeModel.GCompanyID, kalatoattributeModel.GKalaID, kalatoattributeModel.GAttributeID, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
            return _GKalaToAttributeID;
        }
        public KalaToAttributeModel Select(KalaToAttributeModel kalatoattributeModel, string DatabaseName = "")
        {
            // A null model gives null without a query.
            if (kalatoattributeModel != null)
                return KalaToAttributeDAL.Select(kalatoattributeModel.GKalaToAttributeID, DatabaseName: DatabaseName);
            else
                return null;
        }
        public List<KalaToAttributeModel> SelectAll(string DatabaseName = "")
        {            
            return KalaToAttributeDAL.SelectAll(DatabaseName: DatabaseName);
        }
        public void Update(KalaToAttributeModel kalatoattributeModel, string DatabaseName = "")
        {
            try
            {
                // GKalaToAttributeID names the row to change. The try/catch only rethrows, so DAL
                // exceptions pass through unchanged.
                KalaToAttributeDAL.Update(kalatoattributeModel.IsMandatory, kalatoattributeModel.GKalaToAttributeID, kalatoattributeModel.GCompanyID, kalatoattributeModel.GKalaID, kalatoattributeModel.GAttributeID, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
           
        }
        private bool CanDelete(KalaToAttributeModel kalatoattributeModel, string DatabaseName = "")
        {
            // Returns true for every input, so Delete always goes on to the DAL call.
            return true;
        }
        public void Delete(KalaToAttributeModel kalatoattributeModel, string DatabaseName = "")
        {
            if (CanDelete(kalatoattributeModel, DatabaseName) == false)
                return;
            try
            {
                KalaToAttributeDAL.Delete(kalatoattributeModel.GKalaToAttributeID, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
        }
        internal bool SelectByGKalaIDTop(KalaModel tblkalaModel, string DatabaseName = "")
        {
            object SelectById =Inventory.Data.KalaToAttributeDAL.SelectByGKalaIDTop(tblkalaModel.GKalaID, DatabaseName: DatabaseName);
            // A non-null value equal to 1 gives true; null, 0 or any other number gives false.
            if (SelectById != null && int.Parse(SelectById.ToString())== 1)
                return true;
            else
                return false;
        }

        
    }
}
