/*
 * Passes KalaUnitEntity operations straight to KalaUnitData, together with DatabaseName; rows are
 * keyed by a long ID.
 */
using Inventory.Data;
using Inventory.Entity;
using System.Collections.Generic;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class KalaUnit
    {
        public long Insert(KalaUnitEntity kalaUnit, string DatabaseName = "")
        {
            return KalaUnitData.Insert(kalaUnit, DatabaseName: DatabaseName);
        }

        public List<KalaUnitEntity> SelectAll(string DatabaseName = "")
        {
            return KalaUnitData.SelectAll(DatabaseName: DatabaseName);
        }

        public void Update(KalaUnitEntity kalaUnit, string DatabaseName = "")
        {
            KalaUnitData.Update(kalaUnit, DatabaseName: DatabaseName);
        }

        /// <summary>
        /// Only the long ID is needed, the same kind of value Insert returns.
        /// </summary>
        public void Delete(long ID, string DatabaseName = "")
        {
            KalaUnitData.Delete(ID, DatabaseName: DatabaseName);
        }
    }
}
