/*
 * The latest-firmware list (table FWLatestInfo of DataBaseMgr.TableDefinition.cs): one row per firmware the
 * update web server reported, keyed by the IDENTITY ItemIndex that FWLatestInfo.UniqueID carries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Inserts the entry (UniqueID -1: the new ItemIndex is set into UniqueID) or updates the row
        /// UniqueID names.
        /// </summary>
        public DBMgrRetCode WriteDBFWLatestInfoItem(ref FWLatestInfo fwLatestInfo)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBFWLatestInfoItem Start.");
            try
            {
                if (fwLatestInfo == null)
                {
                    return DBMgrRetCode.Fail;
                }
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBFWLatestInfoItem Open Error. [" + ret + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                try
                {
                    object[] values =
                    {
                        fwLatestInfo.HeaderCode, fwLatestInfo.CustomCode, fwLatestInfo.Response_FileName, fwLatestInfo.Response_FileURL,
                        fwLatestInfo.Response_FileSize, fwLatestInfo.Response_HistoryURL, fwLatestInfo.Response_CustomCode,
                        fwLatestInfo.Response_PackageNumber.ToString(), fwLatestInfo.Response_UpdateTime, fwLatestInfo.Response_HashType,
                        fwLatestInfo.Response_HashValue,
                    };
                    List<SqlParameter> sqlParams = new List<SqlParameter>();
                    List<string> columns = new List<string>();
                    List<string> names = new List<string>();
                    List<string> sets = new List<string>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        string column = DBTableFWLatestInfo[3 + i * 2];
                        sqlParams.Add(new SqlParameter("@p" + i, values[i] ?? (object)DBNull.Value));
                        columns.Add(column);
                        names.Add("@p" + i);
                        sets.Add(column + " = @p" + i);
                    }
                    string sqlCmd;
                    int result = 0;
                    DBAccessRetCode retAccess;
                    if (fwLatestInfo.UniqueID == FWLatestInfo.NothingUniqueID)
                    {
                        sqlCmd = string.Format("INSERT INTO {0} ({1}) VALUES ({2}); SELECT SCOPE_IDENTITY();",
                            DBTableFWLatestInfo[0], string.Join(", ", columns), string.Join(", ", names));
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBFWLatestInfoItem SqlCmd[" + sqlCmd + "]");
                        retAccess = RunSqlCommandExecuteScalar(sqlCmd, ref result, sqlParams.ToArray());
                        if (retAccess == DBAccessRetCode.Success)
                        {
                            fwLatestInfo.UniqueID = result;
                        }
                    }
                    else
                    {
                        sqlParams.Add(new SqlParameter("@itemIndex", (int)fwLatestInfo.UniqueID));
                        sqlCmd = string.Format("UPDATE {0} SET {1} WHERE {2} = @itemIndex;",
                            DBTableFWLatestInfo[0], string.Join(", ", sets), DBTableFWLatestInfo[1]);
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBFWLatestInfoItem SqlCmd[" + sqlCmd + "]");
                        retAccess = RunSqlCommandNonQuery(sqlCmd, ref result, sqlParams.ToArray());
                    }
                    ret = (retAccess == DBAccessRetCode.Success) ? DBMgrRetCode.Success : DBMgrRetCode.Fail;
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBFWLatestInfoItem", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBFWLatestInfoItem End. ret[" + ret + "]");
            return ret;
        }

        public DBMgrRetCode DeleteDBFWLatestInfoItem(long uniqueID)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            try
            {
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBFWLatestInfoItem Open Error. [" + ret + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                try
                {
                    string sqlCmd = string.Format("DELETE FROM {0} WHERE {1} = @itemIndex;", DBTableFWLatestInfo[0], DBTableFWLatestInfo[1]);
                    int rows = 0;
                    ret = (RunSqlCommandNonQuery(sqlCmd, ref rows, new SqlParameter("@itemIndex", (int)uniqueID)) == DBAccessRetCode.Success) ? DBMgrRetCode.Success : DBMgrRetCode.Fail;
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBFWLatestInfoItem", e);
            }
            return ret;
        }

        public DBMgrRetCode ReadDBFWLatestInfoList(ref List<FWLatestInfo> fwLatestInfos)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            try
            {
                fwLatestInfos.Clear();
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBFWLatestInfoList Open Error. [" + ret + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                try
                {
                    string sqlCmd = string.Format("SELECT * FROM {0} ORDER BY {1};", DBTableFWLatestInfo[0], DBTableFWLatestInfo[1]);
                    ret = (RunSqlCommandReaderRecordDatas(sqlCmd, fwLatestInfos, ReadDBFWLatestInfoRecordSave) == DBAccessRetCode.Success) ? DBMgrRetCode.Success : DBMgrRetCode.Fail;
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBFWLatestInfoList", e);
            }
            return ret;
        }

        private bool ReadDBFWLatestInfoRecordSave(SqlDataReader sdr, object obj)
        {
            try
            {
                FWLatestInfo item = new FWLatestInfo();
                item.UniqueID = (int)sdr[DBTableFWLatestInfo[1]];
                item.HeaderCode = sdr[DBTableFWLatestInfo[3]].ToString();
                item.CustomCode = sdr[DBTableFWLatestInfo[5]].ToString();
                item.Response_FileName = sdr[DBTableFWLatestInfo[7]].ToString();
                item.Response_FileURL = sdr[DBTableFWLatestInfo[9]].ToString();
                item.Response_FileSize = sdr.IsDBNull(sdr.GetOrdinal(DBTableFWLatestInfo[11])) ? 0 : (int)sdr[DBTableFWLatestInfo[11]];
                item.Response_HistoryURL = sdr[DBTableFWLatestInfo[13]].ToString();
                item.Response_CustomCode = sdr[DBTableFWLatestInfo[15]].ToString();
                int packageNumber;
                item.Response_PackageNumber = int.TryParse(sdr[DBTableFWLatestInfo[17]].ToString(), out packageNumber) ? packageNumber : 0;
                item.Response_UpdateTime = sdr.IsDBNull(sdr.GetOrdinal(DBTableFWLatestInfo[19])) ? 0 : (int)sdr[DBTableFWLatestInfo[19]];
                item.Response_HashType = sdr[DBTableFWLatestInfo[21]].ToString();
                item.Response_HashValue = sdr[DBTableFWLatestInfo[23]].ToString();
                ((List<FWLatestInfo>)obj).Add(item);
                return true;
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBFWLatestInfoRecordSave", e);
                return false;
            }
        }
    }
}
