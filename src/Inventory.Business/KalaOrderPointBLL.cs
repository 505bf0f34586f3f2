/*
 * Stores order-point records by unpacking each KalaOrderPointModel into the separate values
 * KalaOrderPointDAL takes, and passes DatabaseName on to pick the database. SelectByGInvIDTop lets
 * other classes in the assembly ask whether an inventory has any order point.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class KalaOrderPointBLL
    {
        public KalaOrderPointBLL() { }
        /// <summary>
        /// Arguments are positional, so their order must match KalaOrderPointDAL.Insert's parameter
        /// list; the returned Guid is the new row's ID.
        /// </summary>
        public Guid Insert(KalaOrderPointModel KP, string DatabaseName = "")
        {
            return KalaOrderPointDAL.Insert(KP.OrderPoint, KP.MaxInventory, KP.AutoOrder, KP.OrderAmountTypeCode, KP.OrderAmountFixed, KP.GCompanyID, KP.GInvID,
                KP.GKalaID,KP.GKalaUnitID,KP.BuyDeadLine, DatabaseName: DatabaseName);
        }
        public void InsertGroup(List<KalaOrderPointModel> ListKalaOrderPoint, string DatabaseName = "")
        {
            // The catch only rethrows, so any exception from the DAL reaches the caller unchanged,
            // with its stack trace.
            try
            {
                Inventory.Data.KalaOrderPointDAL.InsertGroup(ListKalaOrderPoint, DatabaseName: DatabaseName);
            }
            catch
            {
                throw;
            }
        }
        public void Update(KalaOrderPointModel KP, string DatabaseName = "")
        {
            // GKalaOrderPointId picks the row to change; the other fields carry its new values.
            KalaOrderPointDAL.Update(KP.OrderPoint, KP.MaxInventory, KP.AutoOrder, KP.OrderAmountTypeCode, KP.OrderAmountFixed,
                KP.GKalaOrderPointId, KP.GCompanyID, KP.GInvID,KP.GKalaID,KP.GKalaUnitID,KP.BuyDeadLine, DatabaseName: DatabaseName);
        }
        private bool CanDelete(KalaOrderPointModel kalaorderpointModel, string DatabaseName = "")
        {
            return true;
        }
        public void Delete(KalaOrderPointModel kalaorderpointModel, string DatabaseName = "")
        {
            KalaOrderPointDAL.Delete(kalaorderpointModel.GKalaOrderPointId, DatabaseName: DatabaseName);
        }
        internal bool SelectByGInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object SelectById =Inventory.Data.KalaOrderPointDAL.SelectByGInvIDTop(tblinvModel.GInvID, DatabaseName: DatabaseName);
            // True only when the DAL value is non-null and parses as exactly 1. Null, 0 or any
            // other number gives false, and text that is not an integer makes int.Parse throw.
            if (SelectById != null && int.Parse(SelectById.ToString())== 1)
                return true;
            else
                return false;
        }

        
    }
}
