/*
 * Forwards OrderStockToSanadradModel operations to OrderStockToSanadradDAL without a connection or
 * transaction of its own, so no two calls here share a transaction. Single-row methods read ids
 * from the model, and the list methods pass whole lists through. UpdateOrderStockStatus and
 * TajmiSanad leave all selection to the data layer. Delete consults CanDelete before calling the
 * DAL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class OrderStockToSanadradBLL
    {

        public OrderStockToSanadradBLL()
		{
			
		}

        #region Methods

        /// <summary>
        /// Any failure is rethrown unchanged to the caller. The value set before the try is
        /// overwritten whenever the insert succeeds.
        /// </summary>
        public Guid Insert(OrderStockToSanadradModel orderstocktosanadradModel, string DatabaseName = "")
        {
            Guid id;
            id = new Guid();
            try
            {
                id = OrderStockToSanadradDAL.Insert(orderstocktosanadradModel, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
            return id;

        }

        /// <summary>
        /// Returns null instead of calling the DAL when the argument is null. Only
        /// GOrderStockToSanadradID is read.
        /// </summary>
        public OrderStockToSanadradModel Select(OrderStockToSanadradModel orderstocktosanadradModel, string DatabaseName = "")
        {
            if (orderstocktosanadradModel != null)
                return OrderStockToSanadradDAL.Select(orderstocktosanadradModel.GOrderStockToSanadradID, null, null, DatabaseName);
            return null;
        }

        public List<OrderStockToSanadradModel> SelectAll(string DatabaseName = "")
        {
            return OrderStockToSanadradDAL.SelectAll(null, null, DatabaseName);
        }

        public void Update(OrderStockToSanadradModel orderstocktosanadradModel, string DatabaseName = "")
        {
            try
            {
                OrderStockToSanadradDAL.Update(orderstocktosanadradModel.GCompanyID, orderstocktosanadradModel.GOrderStockToSanadradID, orderstocktosanadradModel.GOrderStockID, orderstocktosanadradModel.GSanadID, orderstocktosanadradModel.GSanadradID, null, null, DatabaseName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Performs no check and returns true for every input, so Delete proceeds each time.
        /// </summary>
        private bool CanDelete(OrderStockToSanadradModel orderstocktosanadradModel, string DatabaseName = "")
        {
            return true;
        }
        
        /// <summary>
        /// If CanDelete returns false, the method returns without an exception or any signal to the
        /// caller.
        /// </summary>
        public void Delete(OrderStockToSanadradModel orderstocktosanadradModel, string DatabaseName = "")
        {
            if (!CanDelete(orderstocktosanadradModel, DatabaseName))
                return;
            try
            {
                OrderStockToSanadradDAL.Delete(orderstocktosanadradModel.GOrderStockToSanadradID, null, null, DatabaseName);

            }
            catch
            {
                throw;
            }
        }        

        /// <summary>
        /// Internal check: true only when the scalar parses to 1. Null gives false, and a
        /// non-numeric value throws.
        /// </summary>
        internal bool SelectByGOrderStockIDTop(OrderStockModel tblorderstockModel, string DatabaseName = "")
        {
            object obj = OrderStockToSanadradDAL.SelectByGOrderStockIDTop(tblorderstockModel.GOrderStockID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }

        public List<OrderStockToSanadradModel> SelectDistinctSanad(List<OrderStockToSanadradModel> LstOsts, string DatabaseName = "")
        {
            return OrderStockToSanadradDAL.SelectDistinctSanad(LstOsts, null, null, DatabaseName);
        }

        public void DeleteAll(List<OrderStockToSanadradModel> LstOsts, string DatabaseName = "")
        {
            OrderStockToSanadradDAL.DeleteAll(LstOsts, null, null, DatabaseName);

        }

        /// <summary>
        /// Takes no model or id; which rows change is decided entirely inside
        /// OrderStockToSanadradDAL.
        /// </summary>
        public void UpdateOrderStockStatus(string DatabaseName = "")
        {
            OrderStockToSanadradDAL.UpdateOrderStockStatus(null, null, DatabaseName);
        }

        /// <summary>
        /// gSanadID is the only input, and there is no transaction from this class.
        /// </summary>
        public void TajmiSanad(Guid gSanadID, string DatabaseName = "")
        {
            OrderStockToSanadradDAL.TajmiSanad(gSanadID, null, null, DatabaseName);
        }


        #endregion
    }
}
