using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;
using DORSANEX.CommonLibrary;

namespace Inventory.Business
{
    [DataObject]
    public class TransferToNewYearBLL
    {
        public bool UpdateInvStatus(List<InvModel> LstInv ,int FinancialYear, string CompanyID, bool LockInv, string DatabaseName = "")
        {
            bool Result = false;
            try
            {
                SanadKalaData.DeleteLockInvStatus(FinancialYear, null, null, DatabaseName);
                if (LockInv)
                    SanadKalaData.UpdateInvStatus(LstInv, FinancialYear, CompanyID, null, null, DatabaseName);

                Result = true;

                
            }
            catch 
            {
            }

            return Result;
        }

        public List<ErrorEntity> TransferInvToNewYear(List<InvModel> lstInv, int year)
        {
            return SanadKalaData.TransferInvToNewYear(lstInv, year, null, null, "");
        }  

    }
}
