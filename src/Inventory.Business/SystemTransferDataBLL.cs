/*
 * Imports delimited text files into database tables described by SystemTransferItemModel entries.
 * ReadFile opens one connection and transaction and can first delete existing data for the
 * transfer's items in a date range. It then streams each item's file, line by line, into
 * InsertOfflineData. The whole import commits together or rolls back on any exception.
 * GetTableInfo is a separate read that returns a DataSet for one item between two creation dates.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class SystemTransferDataBLL
    {
        public SystemTransferDataBLL()
        {
        }


        public System.Data.DataSet GetTableInfo(SystemTransferItemModel item, string CreateFromDate, string CreateToDate, string DatabaseName = "")
        {
            return SystemTransferItemDAL.GetTableInfo(item, CreateFromDate, CreateToDate, null, null, DatabaseName);
        }

        /// <summary>
        /// The items to delete (from SelectByGSystemTransferID2) and the items to import
        /// (ListSystemTransferItem, from the caller) are separate lists, so the deletion can cover
        /// tables that are not reimported. The deletion runs first, inside the same transaction, so
        /// a failed import also restores the deleted rows.
        /// </summary>
        public void ReadFile(string FromDate,string ToDate, bool DeleteOld, SystemTransferModel CurrentSystemTransfer,
                             List<SystemTransferItemModel> ListSystemTransferItem, string Seperator, string SourceAdd, string DatabaseName = "")
        {

            System.Data.SqlClient.SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            System.Data.SqlClient.SqlTransaction SqlTran = SqlCon.BeginTransaction();

            try
            {
                if (DeleteOld)
                {
                    List<SystemTransferItemModel> ListSystemTransferItem2 = SystemTransferItemDAL.SelectByGSystemTransferID2(CurrentSystemTransfer.GSystemTransferID, SqlCon, SqlTran, DatabaseName);

                    foreach (SystemTransferItemModel SystemTransferItemRecord in ListSystemTransferItem2)
                    {
                        SystemTransferItemDAL.DeleteOldData(SystemTransferItemRecord,FromDate,ToDate ,SqlCon, SqlTran, DatabaseName);
                    }

                }

                foreach (SystemTransferItemModel SystemTransferItem in ListSystemTransferItem)
                {
                    SaveInDatabase(SystemTransferItem, SourceAdd, Seperator, SqlCon, SqlTran, DatabaseName);
                }
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

     
        /// <summary>
        /// Treats the first line of the file as a header of column names. Each later non-empty line
        /// is split with the same separator and inserted together with the header, the values and
        /// the primary-key value. An empty file returns without inserting anything.
        /// </summary>
        private void SaveInDatabase(SystemTransferItemModel SystemTransferItem, string source, string Seperator, System.Data.SqlClient.SqlConnection SqlCon, System.Data.SqlClient.SqlTransaction SqlTran, string DatabaseName = "")
        {
            string Line = "";
            string[] RecordData;
            System.IO.StreamReader MyStreamReader;

            using (MyStreamReader = new System.IO.StreamReader(System.IO.Path.Combine(source, SystemTransferItem.TableFileName)))
            {
                Line = MyStreamReader.ReadLine();
                if (Line == null)
                    return;
                char[] sep = new char[1];
                // Any separator other than "," becomes ';', so passing a tab or "|" still splits
                // on semicolons.
                sep[0] = Seperator == "," ? ',' : ';';
                RecordData = Line.Split(sep);

                int PK_I = 0;
                // Finds the header position of PKFieldName by exact, case-sensitive match. With
                // the header "Id;Name" and PKFieldName "Name", PK_I is 1. If no column matches,
                // PK_I ends equal to the column count, and the first data row throws
                // IndexOutOfRangeException, which rolls back the whole import.
                for (PK_I = 0; PK_I < RecordData.Length; PK_I++)
                {
                    if (RecordData[PK_I] == SystemTransferItem.PKFieldName)
                    {
                        break;
                    }
                }

                // Peek returns -1 at end of stream, so the loop ends after the last line. Only
                // exactly empty lines are skipped. A line of spaces is split and inserted, and a
                // line with fewer fields than the key position throws.
                while (MyStreamReader.Peek() != -1)
                {
                    Line = MyStreamReader.ReadLine();
                    if (Line == "")
                        continue;
                    string[] RecordData2 = Line.Split(sep);
                    SystemTransferItemDAL.InsertOfflineData(SystemTransferItem, RecordData, RecordData2, RecordData2[PK_I], SqlCon, SqlTran, DatabaseName);

                }
                
            }
        }
    }


}
