/*
 * Stores and reads firmware-version records (PJVersionData) in one database table by building SQL
 * text from the column names held in DBTableItemFWInfo, where position 0 is the table name,
 * position 1 the index key column and position 3 the unique-ID column. Each public method checks
 * its input, opens the connection with OpenDB(true), runs one statement, and calls CloseDB in a
 * finally block, so the close runs even after a failed open, an early return or an exception.
 * Reads pass a target object and a per-row callback to RunSqlCommandReaderRecordDatas, and the
 * callback fills that object from the current row. The write uses a single MERGE keyed on the
 * index column, so one call either updates the matching row or inserts a new one.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// 데이터베이스 FW Info 처리
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {

        /// <summary>
        /// SQL 문자열 리터럴용 작은따옴표 이스케이프
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            // Doubles every single quote so the value stays inside the surrounding quoted literal:
            // A'B becomes A''B, which SQL reads back as A'B. A null value stays null, and
            // AppendFormat writes a null argument as empty text, so that column receives N''.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// 데이터베이스에 FWInfo Info를 설정
        /// </summary>
        public DBMgrRetCode WriteDBItemFWInfoItem(PJVersionData ItemFWInfo)
        {
            // Every path that returns overwrites this value, so Unknown is never returned.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBItemFWInfoItem Start.");

            try
            {
                // Check param
                if (ItemFWInfo == null)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.WriteDBItemFWInfoItem Param Error."));
                    return ret;
                }

                // Only exactly -1 is rejected here; other negative indexes pass on into the MERGE,
                // which matches rows on this index value.
                if (ItemFWInfo.ItemIndex == -1)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.WriteDDBItemFWInfoItem UniqueID Error."));
                    return ret;
                }

                // Open DB
                ret = OpenDB(true);
                // Whatever code OpenDB returns is only logged, and the caller always sees
                // DBOpenError. The finally block still calls CloseDB even though the open failed.
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.WriteDBItemFWInfo Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                // Access DB
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                int recAffected = 0;

                StringBuilder sqlCmdBuilder = new StringBuilder("");    /* SQL 쿼리문 생성기 */
                StringBuilder sqlCmdTarget = new StringBuilder("");     /* SQL 쿼리에서 테이블 부분 */
                StringBuilder sqlCmdSource = new StringBuilder("");     /* SQL 쿼리에서 소스 부분 */
                StringBuilder sqlCmdOn = new StringBuilder("");         /* SQL 쿼리에서 COND 부분 */
                StringBuilder sqlCmdWhenMatchUpdate = new StringBuilder("");   /* SQL 쿼리에서 WHEN MATCHED 부분 - Update */
                StringBuilder sqlCmdWhenNotMatchInsert = new StringBuilder(""); /* SQL 쿼리에서 WHEN NOT MATCHED 부분 - Insert */

                // The alias A names the existing table rows and is referenced by the ON clause and
                // by the implicit target of UPDATE SET.
                sqlCmdTarget.AppendFormat("{0} AS A", DBTableItemFWInfo[0]);

                // The source is a one-row SELECT of literal values aliased B, with each value
                // named after the column it feeds so the UPDATE and INSERT parts can refer to it
                // as B.column.
                sqlCmdSource.AppendFormat("(SELECT ");
                // The two numeric values are written inside plain quotes without escaping, because
                // formatting an int yields only digits and a sign. The text fields below use N''
                // so the literals are Unicode strings.
                sqlCmdSource.AppendFormat("'{0}' AS {1}, ", ItemFWInfo.ItemIndex, DBTableItemFWInfo[1]);
                sqlCmdSource.AppendFormat("'{0}' AS {1}, ", ItemFWInfo.UniqueID, DBTableItemFWInfo[3]);
                sqlCmdSource.AppendFormat("N'{0}' AS {1}, ", EscapeSqlString(ItemFWInfo.Type), DBTableItemFWInfo[5]);
                sqlCmdSource.AppendFormat("N'{0}' AS {1}, ", EscapeSqlString(ItemFWInfo.Series), DBTableItemFWInfo[7]);
                sqlCmdSource.AppendFormat("N'{0}' AS {1}, ", EscapeSqlString(ItemFWInfo.Model), DBTableItemFWInfo[9]);
                sqlCmdSource.AppendFormat("N'{0}' AS {1}, ", EscapeSqlString(ItemFWInfo.Destination), DBTableItemFWInfo[11]);
                sqlCmdSource.AppendFormat("N'{0}' AS {1}, ", EscapeSqlString(ItemFWInfo.Revision), DBTableItemFWInfo[13]);
                // The last source column has no trailing comma because ") AS B" follows it
                // directly.
                sqlCmdSource.AppendFormat("N'{0}' AS {1} ", EscapeSqlString(ItemFWInfo.EModel), DBTableItemFWInfo[15]);

                sqlCmdSource.AppendFormat(") AS B");

                // Rows match on the index column alone. For ItemIndex 7 this gives (A.col =
                // B.col), where B.col is the literal '7'.
                sqlCmdOn.AppendFormat("(A.{0} = B.{0})", DBTableItemFWInfo[1]);

                // When a row matches, every column except the index key is overwritten with the
                // incoming values, so a null field here becomes an empty string in the table.
                sqlCmdWhenMatchUpdate.AppendFormat("UPDATE SET ");
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0}, ", DBTableItemFWInfo[3]);
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0}, ", DBTableItemFWInfo[5]);
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0}, ", DBTableItemFWInfo[7]);
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0}, ", DBTableItemFWInfo[9]);
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0}, ", DBTableItemFWInfo[11]);
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0}, ", DBTableItemFWInfo[13]);
                sqlCmdWhenMatchUpdate.AppendFormat("{0} = B.{0} ", DBTableItemFWInfo[15]);

                // The insert lists the same seven columns as the update, in the same order as the
                // VALUES list below. The index column at position 1 is not among them.
                sqlCmdWhenNotMatchInsert.AppendFormat("INSERT (");
                sqlCmdWhenNotMatchInsert.AppendFormat("{0},", DBTableItemFWInfo[3]);
                sqlCmdWhenNotMatchInsert.AppendFormat("{0},", DBTableItemFWInfo[5]);
                sqlCmdWhenNotMatchInsert.AppendFormat("{0},", DBTableItemFWInfo[7]);
                sqlCmdWhenNotMatchInsert.AppendFormat("{0},", DBTableItemFWInfo[9]);
                sqlCmdWhenNotMatchInsert.AppendFormat("{0},", DBTableItemFWInfo[11]);
                sqlCmdWhenNotMatchInsert.AppendFormat("{0},", DBTableItemFWInfo[13]);
                sqlCmdWhenNotMatchInsert.AppendFormat("{0} ", DBTableItemFWInfo[15]);
                sqlCmdWhenNotMatchInsert.AppendFormat(") ");
                sqlCmdWhenNotMatchInsert.AppendFormat("VALUES ( ");
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0},", DBTableItemFWInfo[3]);
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0},", DBTableItemFWInfo[5]);
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0},", DBTableItemFWInfo[7]);
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0},", DBTableItemFWInfo[9]);
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0},", DBTableItemFWInfo[11]);
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0},", DBTableItemFWInfo[13]);
                sqlCmdWhenNotMatchInsert.AppendFormat("B.{0}", DBTableItemFWInfo[15]);
                sqlCmdWhenNotMatchInsert.AppendFormat(")");

                // The parts are joined in this order: target, source, match condition, matched
                // action, unmatched action. The trailing semicolon is required because SQL Server
                // demands that a MERGE statement be terminated.
                sqlCmdBuilder.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                    sqlCmdTarget, sqlCmdSource, sqlCmdOn, sqlCmdWhenMatchUpdate, sqlCmdWhenNotMatchInsert);

                // The whole statement is logged at trace level, including every field value.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr. WriteDBItemFWInfoItem SqlCmd[{0}]", sqlCmdBuilder));
                // recAffected is filled by the call but never checked. Success means only that the
                // command ran, whether it updated a row or inserted one.
                retAccess = RunSqlCommandNonQuery(sqlCmdBuilder.ToString(), ref recAffected);
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                            string.Format("DataBaseMgr. WriteDBItemFWInfoItem SqlCmd ret[{0}]", retAccess));
                    // Returning from inside try still runs the finally close, but it skips the End
                    // trace log after the block.
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown while building the SQL text, becomes
                // ExceptionError, and the connection is still closed by the finally block.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBItemFWInfoItem", e);
            }
            finally
            {
                // Close DB
                DBMgrRetCode retClose = CloseDB();
                // A close failure is only logged. It does not change ret, so the caller can still
                // receive Success after a failed close.
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.WriteDBItemFWInfoItem CloseMonitorDB Error. [{0}]", retClose));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBItemFWInfoItem End. ret[{0}]", ret));

            return ret;
        }

        /// <summary>
        /// 데이터베이스에서 FW Info 항목을 삭제
        /// </summary>
        public DBMgrRetCode DeleteDBItemFWInfoItem(int monitorID)
        {
            // The return value is Fail for a bad ID or a failed command, DBOpenError when the open
            // fails, ExceptionError when an exception is thrown, and Success otherwise.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBItemFWInfoItem Start. monitorID[{0}]", monitorID));

            try
            {
                // Check param
                if (monitorID <= -1)
                {
                    // Every negative ID is rejected here, while the write method rejects only -1.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.DeleteDBItemFWInfoItem Param Error."));
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                // Open DB
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                         string.Format("DataBaseMgr.DeleteDBItemFWInfoItem Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                // Access DB
                StringBuilder sqlCmdBuilder = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                int recAffected = 0;

                sqlCmdBuilder.Clear();
                // The filter is on the unique-ID column at position 3, not on the index column, so
                // every row that carries this ID is removed in one statement. For monitorID 12 the
                // text is DELETE FROM table WHERE col = 12; and because the value is an int, only
                // digits and a sign can appear.
                sqlCmdBuilder.AppendFormat("DELETE FROM {0} WHERE {1} = {2}", DBTableItemFWInfo[0], DBTableItemFWInfo[3], monitorID);
                sqlCmdBuilder.AppendFormat(";");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                         string.Format("DataBaseMgr.DeleteDBItemFWInfoItem SqlCmd[{0}]", sqlCmdBuilder));
                // A delete that matches no rows still counts as Success, because the affected
                // count is not examined.
                retAccess = RunSqlCommandNonQuery(sqlCmdBuilder.ToString(), ref recAffected);
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                             string.Format("DataBaseMgr.DeleteDBItemFWInfoItem SqlCmd ret[{0}]", retAccess));
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBItemFWInfoItem", e);
            }
            finally
            {
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.DeleteDBItemFWInfoItem CloseMonitorDB FWInfo. [{0}]", retClose));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBItemFWInfoItem End. ret[{0}]", ret));

            return ret;
        }

        /// <summary>
        /// 데이터베이스에서 FW Info 항목 인덱스 목록을 획득
        /// </summary>
        public int GetDBItemFWInfoItemIndexs(List<int> itemIndexs)
        {
            DBMgrRetCode retDB = DBMgrRetCode.Unknown;
            // -1 means failure: a failed open, a failed read, or an exception such as a null list.
            // A successful read with no rows returns 0.
            int ret = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBItemFWInfoItemIndexs Start."));

            try
            {
                StringBuilder sqlCmdBuilder = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;

                // The list is emptied before the open, so every failure path leaves it empty
                // unless the helper has already added rows.
                itemIndexs.Clear();

                // Open DB
                retDB = OpenDB(true);
                if (retDB != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                         string.Format("DataBaseMgr.GetDBItemFWInfoItemIndexs Open Error. [{0}]", retDB));
                    return -1;
                }

                // Access DB
                sqlCmdBuilder.Clear();
                // The query selects only the index column, skips rows whose unique-ID column is
                // NULL, and sorts ascending. The callers therefore receive indexes in rising
                // order.
                sqlCmdBuilder.AppendFormat("SELECT {0} FROM {1} WHERE {2} IS NOT NULL ORDER BY {0};",
                                              DBTableItemFWInfo[1], DBTableItemFWInfo[0], DBTableItemFWInfo[3]);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                         string.Format("DataBaseMgr.GetDBItemFWInfoItemIndexs SqlCmd[{0}]", sqlCmdBuilder));
                // The list itself is passed through as the callback's state object, and
                // GetDBItemFWInfoItemIDsSave appends to it one row at a time.
                retAccess = RunSqlCommandReaderRecordDatas(sqlCmdBuilder.ToString(), itemIndexs, GetDBItemFWInfoItemIDsSave);
                if (retAccess == DBAccessRetCode.Success)
                {
                    // The count is taken only after a successful read; on an unsuccessful read ret
                    // stays -1 even if some rows were added before the failure.
                    ret = itemIndexs.Count();
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                             string.Format("DataBaseMgr.GetDBItemFWInfoItemIndexs SqlCmd ret[{0}]", retAccess));
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBItemFWInfoItemIndexs", e);
            }
            finally
            {
                // Close DB
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.GetDBItemFWInfoItemIndexs CloseMonitorDB Error. [{0}]", retClose));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBItemFWInfoItemIndexs End. ret[{0}]", ret));

            return ret;
        }
        /// <summary>
        /// Row callback for the index list. obj must be the List&lt;int&gt; passed by
        /// GetDBItemFWInfoItemIndexs, and the first column must be a non-null int. A DBNull value
        /// or any other type throws an InvalidCastException, which is caught, logged and reported
        /// as false.
        /// </summary>
        protected bool GetDBItemFWInfoItemIDsSave(SqlDataReader sdr, object obj)
        {
            bool ret = false;

            try
            {
                List<int> itemIndexs = (List<int>)obj;

                itemIndexs.Add((int)sdr[0]);    // itemIndexNo

                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBItemFWInfoItemIDsSave", e);
            }

            return ret;
        }

        /// <summary>
        /// 데이터베이스에서 FW Info를 획득
        /// </summary>
        /// <param name="itemIndex">획득 한 Info의 인덱스</param>
        public DBMgrRetCode ReadDBItemFWInfoItem(int itemIndex, PJVersionData ItemFWInfo)
        {
            // On success the caller's object has been filled in place by ReadDBItemFWInfoItemSave.
            // Nothing is returned apart from the status code.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBItemFWInfoItem Start.");

            try
            {
                // Open DB
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                         string.Format("DataBaseMgr.ReadDBItemFWInfoItem Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                // Access DB
                StringBuilder sqlCmdBuilder = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;

                sqlCmdBuilder.Clear();
                // The lookup is by the index column, so at most the rows with this one index are
                // read. itemIndex is an int, so only digits and a sign enter the text.
                sqlCmdBuilder.AppendFormat("SELECT * FROM {0} WHERE {1} = {2};", DBTableItemFWInfo[0], DBTableItemFWInfo[1], itemIndex);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.ReadDBItemFWInfoItem SqlCmd[{0}]", sqlCmdBuilder));
                // The caller's PJVersionData is handed to the callback as its state and is filled
                // in place rather than replaced.
                retAccess = RunSqlCommandReaderRecordDatas(sqlCmdBuilder.ToString(), ItemFWInfo, ReadDBItemFWInfoItemSave);
                if (retAccess != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                            string.Format("DataBaseMgr.ReadDBItemFWInfoItem SqlCmd ret[{0}]", retAccess));
                    return ret;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBItemFWInfoItem", e);
            }
            finally
            {
                // Close DB
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.ReadDBItemFWInfoItem CloseMonitorDB Error. [{0}]", retClose));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBItemFWInfoItem End. ret[{0}]", ret));

            return ret;
        }
        /// <summary>
        /// Copies one row into the PJVersionData passed as obj, reading each column by name from
        /// DBTableItemFWInfo. Both the single-item read and ReadDBItemFWInfoItemsSave use it.
        /// </summary>
        protected bool ReadDBItemFWInfoItemSave(SqlDataReader sdr, object obj)
        {
            bool ret = false;

            try
            {
                int itemIndex = 0;
                PJVersionData itemFWInfo = (PJVersionData)obj;

                // ItemIndex is assigned before the unique-ID check, so a row that is then rejected
                // still changes this field on the caller's object.
                itemFWInfo.ItemIndex = (int)sdr[DBTableItemFWInfo[1]];                // itemIndex
                itemIndex = (int)sdr[DBTableItemFWInfo[3]];            // itemUniqueID
                // A negative unique ID rejects the row. The method returns false and leaves the
                // remaining fields as they were.
                if (itemIndex <= -1)
                {
                    return false;
                }
                itemFWInfo.UniqueID = itemIndex;
                // These casts throw on a DBNull column. The exception is caught and turned into
                // false, and any fields already assigned keep their new values.
                itemFWInfo.Type = (string)sdr[DBTableItemFWInfo[5]];                    // itemFWInfoType
                itemFWInfo.Series = (string)sdr[DBTableItemFWInfo[7]];                  // itemFWInfoSeries
                itemFWInfo.Model = (string)sdr[DBTableItemFWInfo[9]];                   // itemFWInfoModel
                itemFWInfo.Destination = (string)sdr[DBTableItemFWInfo[11]];            // itemFWInfoDestination
                itemFWInfo.Revision = (string)sdr[DBTableItemFWInfo[13]];               // itemFWInfoRevision
                itemFWInfo.EModel = (string)sdr[DBTableItemFWInfo[15]];                 // itemFWInfoEModel

                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBItemFWInfoItemSave", e);
            }

            return ret;
        }

        /// <summary>
        /// 데이터베이스에서 FW Info 목록을 획득
        /// </summary>
        public DBMgrRetCode ReadDBItemFWInfoItems(int itemID, ref List<PJVersionData> ItemFWInfos)
        {
            // Fills the caller's list with every record that shares one unique ID. The ref list is
            // reused rather than replaced.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBItemFWInfoItems Start.");

            try
            {
                // List 초기화
                ItemFWInfos.Clear();

                // Open DB
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                         string.Format("DataBaseMgr.ReadDBItemFWInfoItems Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                // Access DB
                StringBuilder sqlCmdBuilder = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;

                sqlCmdBuilder.Clear();
                // The filter uses the unique-ID column at position 3, so every row carrying that
                // ID is returned. For itemID 4 each matching row becomes a new PJVersionData in
                // the list.
                sqlCmdBuilder.AppendFormat("SELECT * FROM {0} WHERE {1} = {2};", DBTableItemFWInfo[0], DBTableItemFWInfo[3], itemID);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.ReadDBItemFWInfoItems SqlCmd[{0}]", sqlCmdBuilder));
                // The list is the callback state, and ReadDBItemFWInfoItemsSave appends one new
                // object for each row that converts successfully.
                retAccess = RunSqlCommandReaderRecordDatas(sqlCmdBuilder.ToString(), ItemFWInfos, ReadDBItemFWInfoItemsSave);
                if (retAccess != DBAccessRetCode.Success)
                {
                    // On this path the list is not cleared, so any rows added before the failure
                    // stay in it.
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                            string.Format("DataBaseMgr.ReadDBItemFWInfoItems SqlCmd ret[{0}]", retAccess));
                    return ret;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                // After an exception the list is emptied, so the caller never receives partial
                // results alongside ExceptionError.
                ItemFWInfos.Clear();
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBItemFWInfoItems", e);
            }
            finally
            {
                // Close DB
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.ReadDBItemFWInfoItems CloseMonitorDB Error. [{0}]", retClose));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBItemFWInfoItems End. ret[{0}]", ret));

            return ret;
        }
        /// <summary>
        /// Builds a fresh PJVersionData for the current row, fills it through
        /// ReadDBItemFWInfoItemSave, and appends it only when that conversion succeeds. A row with
        /// a negative unique ID or a null text column is therefore left out of the list.
        /// </summary>
        protected bool ReadDBItemFWInfoItemsSave(SqlDataReader sdr, object obj)
        {
            bool ret = false;

            try
            {
                List<PJVersionData> ItemFWInfos = (List<PJVersionData>)obj;

                PJVersionData itemFWInfo = new PJVersionData();
                if (itemFWInfo != null)
                {
                    ret = ReadDBItemFWInfoItemSave(sdr, itemFWInfo);
                }

                if (ret)
                {
                    ItemFWInfos.Add(itemFWInfo);
                }
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBItemFWInfoItemSave", e);
            }

            return ret;
        }
    }
}
