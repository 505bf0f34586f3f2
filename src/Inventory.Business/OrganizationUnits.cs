/*
 * Passes OrganizationUnitsEntity operations straight to OrganizationUnitsData, together with
 * DatabaseName, so the same code can work on different databases.
 */
using Inventory.Data;
using Inventory.Entity;
using System.Collections.Generic;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class OrganizationUnits
    {
        /// <summary>
        /// Returns the int ID from the data layer; Delete takes that same int, while KalaUnit uses
        /// long keys.
        /// </summary>
        public int Insert(OrganizationUnitsEntity organizationUnits, string DatabaseName = "")
        {
            return OrganizationUnitsData.Insert(organizationUnits, DatabaseName: DatabaseName);
        }

        public List<OrganizationUnitsEntity> SelectAll(string DatabaseName = "")
        {
            return OrganizationUnitsData.SelectAll(DatabaseName: DatabaseName);
        }

        public void Update(OrganizationUnitsEntity organizationUnits, string DatabaseName = "")
        {
            OrganizationUnitsData.Update(organizationUnits, DatabaseName: DatabaseName);
        }

        public void Delete(int ID, string DatabaseName = "")
        {
            OrganizationUnitsData.Delete(ID, DatabaseName: DatabaseName);
        }
    }
}
