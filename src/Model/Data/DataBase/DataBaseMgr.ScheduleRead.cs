/*
 * Reads and prunes the schedule table through the base class's open, command and close helpers,
 * building each SQL statement from the DBTableScheduleInfo name array. Every public method follows
 * the same order: open the connection, run one statement, then close it in a finally block,
 * logging the start, the statement and the end. Row results come back through callbacks.
 * GetDBScheduleItemIDsSave appends one integer per row to a list, and ReadDBScheduleItemSave
 * validates each column and copies it into the ScheduleInfo passed in. Failures are reported as
 * DBMgrRetCode values or as -1, and exceptions are caught and logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Reflection;
using GaldaLix.Common;
using System.Windows.Threading;
using GaldaLix.Model.Data.info;


namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// [GaldaLixDB}Accessクラス
    /// </summary>
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region フィールド
        #endregion

        #region 静的フィールド
        #endregion

        #region 列挙型定義
        #endregion


        #region コンストラクタ・デストラクタ
        #endregion

        #region publicプロパティ
        #endregion

        #region privateプロパティ
        #endregion

        #region メソッド

        /// <summary>
        /// スケジュールDB古いレコード削除
        /// </summary>
        /// <param name="methodParam">処理制御用パラメータ</param>
        /// <param name="deleteOldScheduleDays">削除する経過日数</param>
        /// <returns>実行結果コード</returns>
        new public DBMgrRetCode DeleteDBOldScheduleItem(DBMgrMethodParam methodParam, int deleteOldScheduleDays)
        {
            // The new modifier hides any inherited member with this signature, if the base
            // declares one, so a call made through an AbstractDataBaseAccess reference does not
            // reach this version. The result starts as Unknown and is overwritten on every path
            // that reaches the end.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.DeleteDBOldScheduleItem Start. deleteOldScheduleDays[" + deleteOldScheduleDays + "]"
                , MethodBase.GetCurrentMethod().Name);

            try
            {
                // methodParam is read as a DBMgrTableAccess flag set. Without the
                // ScheduleItemRemove bit the delete is skipped and Success is returned without
                // opening the database. The return sits inside try, so the finally block still
                // calls CloseDB on this path and on the open-failure path below.
                if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.ScheduleItemRemove))
                {
                    ret = DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, "DataBaseMgr.DeleteDBOldScheduleItem methodParam Chk. [" + methodParam + "]"
                        , MethodBase.GetCurrentMethod().Name);
                    return ret;
                }

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBOldScheduleItem Open Error. [" + ret + "]"
                        , MethodBase.GetCurrentMethod().Name);
                    // The open result is logged but replaced with DBOpenError, so callers see one
                    // code for every open failure.
                    return DBMgrRetCode.DBOpenError;
                }

                // スケジュールDB古いレコード削除
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retA = DBAccessRetCode.Unknown;
                int commandResult = 0;

                // DELETE文
                sqlCmd.Clear();
                // The cutoff is today minus deleteOldScheduleDays, with the time removed by
                // CONVERT(date, ...), and the comparison is strict. With 30, a schedule that ended
                // 31 days ago is deleted and one that ended exactly 30 days ago is kept. A value
                // of 0 removes every schedule whose end date is before today, and a negative value
                // moves the cutoff into the future. The day count is negated here and written into
                // the text as a number.
                sqlCmd.AppendFormat("DELETE FROM {0} WHERE {1} < CONVERT(date, DATEADD(day, {2}, GETDATE()));",
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.TableName],
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.EndDate],
                    -deleteOldScheduleDays);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.DeleteDBOldScheduleItem SqlCmd[" + sqlCmd + "]"
                    , MethodBase.GetCurrentMethod().Name);
                retA = RunSqlCommandNonQuery(sqlCmd.ToString(), ref commandResult
                    );
                // Success depends only on the access return code, not on commandResult, so a
                // delete that matches no rows still reports Success.
                if (retA != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.DeleteDBOldScheduleItem SqlCmd ret[" + retA + "]"
                        , MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // An exception from any step, including the flag cast or the command, becomes
                // ExceptionError, and the connection is still closed in finally.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr." + MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                // A close failure is only logged and never changes ret, so a successful delete
                // stays Success even if closing fails.
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBOldScheduleItem CloseMonitorDB Error. [" + retClose + "]"
                        , MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.DeleteDBOldScheduleItem End. ret[" + ret + "]"
                , MethodBase.GetCurrentMethod().Name);

            return ret;

        }



        /// <summary>
        /// DBに存在するスケジュール番号を取得する
        /// </summary>
        /// <param name="itemIndexs">DBに存在する有効なスケジュール番号の配列</param>
        /// <returns>取得したリストの数 エラー時：-1</returns>
        public int GetDBScheduleItemIndexs(List<int> itemIndexs)
        {
            // ret holds only the open result. The count returned is retIdx, which stays -1 unless
            // the query succeeds.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            int retIdx = -1;

            // The log text and exception tag use the name GetDBScheduleItemIDs, not this method's
            // own name, so search the logs for that string.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBScheduleItemIDs Start."
                , MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retA = DBAccessRetCode.Unknown;

                // The list is emptied before anything else. On every failure path the caller gets
                // -1 together with either an empty list or the rows added before the reader
                // failed. A null list throws here and also ends in -1 through the catch.
                itemIndexs.Clear();

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBScheduleItemIDs Open Error. [" + ret + "]"
                        , MethodBase.GetCurrentMethod().Name);
                    return -1;
                }

                // スケジュール番号一覧取得処理
                // SELECT文
                sqlCmd.Clear();
                // Only rows whose UnitItemID is set are listed, and their UniqueID column is
                // returned in ascending order. GetDBUnusedScheduleItemIndexs runs the same query
                // with the opposite NULL test, so between them the two lists cover every row
                // exactly once.
                sqlCmd.AppendFormat("SELECT {0} FROM {1} WHERE {2} IS NOT NULL ORDER BY {0};",
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UniqueID],
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.TableName],
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UnitItemID]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBScheduleItemIDs SqlCmd[" + sqlCmd + "]"
                    , MethodBase.GetCurrentMethod().Name);
                // Each row is handed to GetDBScheduleItemIDsSave with itemIndexs as its object
                // argument, and that callback appends the row's first column.
                retA = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), itemIndexs, GetDBScheduleItemIDsSave
                    );
                if (retA == DBAccessRetCode.Success)
                {
                    // The count is taken from the list after the query, so an empty result returns
                    // 0, which stays distinct from the -1 error value.
                    retIdx = itemIndexs.Count();
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBScheduleItemIDs SqlCmd ret[" + retA + "]"
                        , MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBScheduleItemIDs", e);
            }
            finally
            {
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBScheduleItemIDs CloseMonitorDB Error. [" + retClose + "]"
                        , MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBScheduleItemIDs End. ret[" + retIdx + "]"
                , MethodBase.GetCurrentMethod().Name);

            return retIdx;
        }

        /// <summary>
        /// DBに存在するスケジュールUniqueIDの内、UnitItemIDが使用されていない(NULL)のUniqueIDを取得する
        /// </summary>
        /// <param name="itemIndexs">DBに存在するUnitItemIDが使用されていない(NULL)・UniqueIDの配列</param>
        /// <returns>取得したリストの数 エラー時：-1</returns>
        public int GetDBUnusedScheduleItemIndexs(List<int> itemIndexs)
        {
            // Same flow and return rules as GetDBScheduleItemIndexs: -1 on open failure, query
            // failure or exception, otherwise the number of IDs collected.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            int retIdx = -1;

            // Logs and the exception tag use the name GetDBUnusedScheduleItemIDs rather than this
            // method's name.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBUnusedScheduleItemIDs Start."
                , MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retA = DBAccessRetCode.Unknown;

                itemIndexs.Clear();

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBUnusedScheduleItemIDs Open Error. [" + ret + "]"
                        , MethodBase.GetCurrentMethod().Name);
                    return -1;
                }

                // スケジュール番号一覧取得処理
                // SELECT文
                sqlCmd.Clear();
                // Selects the UniqueIDs whose UnitItemID is NULL. Such a row cannot be loaded by
                // ReadDBScheduleItemSave, which unboxes UnitItemID as int, so the cast throws and
                // that callback returns false.
                sqlCmd.AppendFormat("SELECT {0} FROM {1} WHERE {2} IS NULL ORDER BY {0};",
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UniqueID],
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.TableName],
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UnitItemID]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBUnusedScheduleItemIDs SqlCmd[" + sqlCmd + "]"
                    , MethodBase.GetCurrentMethod().Name);
                // The callback is the same one the used-ID query passes, so both lists hold the
                // UniqueID column as int.
                retA = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), itemIndexs, GetDBScheduleItemIDsSave
                    );
                if (retA == DBAccessRetCode.Success)
                {
                    retIdx = itemIndexs.Count();
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBUnusedScheduleItemIDs SqlCmd ret[" + retA + "]"
                        , MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBUnusedScheduleItemIDs", e);
            }
            finally
            {
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBUnusedScheduleItemIDs CloseMonitorDB Error. [" + retClose + "]"
                        , MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBUnusedScheduleItemIDs End. ret[" + retIdx + "]"
                , MethodBase.GetCurrentMethod().Name);

            return retIdx;
        }

        /// <summary>
        /// DBに存在する有効なスケジュール番号を取得する　取得したデータの保存処理
        /// </summary>
        /// <param name="sdr">[in] DB取得データ</param>
        /// <param name="obj">[out] Object型</param>
        /// <returns>処理結果(true:正常、false:異常)</returns>
        protected bool GetDBScheduleItemIDsSave(SqlDataReader sdr, object obj)
        {
            var retImagePath = false;

            // This method is the row callback for both ID queries, with the list as obj. Column 0
            // must come back as a boxed int. A NULL or a value of another SQL type, such as
            // bigint, fails the unbox, is logged, and makes this return false. An obj that is not
            // a List<int> fails the same way.
            try
            {
                ((List<int>)obj).Add((int)sdr[0]);
                retImagePath = true;
            }
            catch (Exception e)
            {
                retImagePath = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr." + MethodBase.GetCurrentMethod().Name, e);
            }

            return retImagePath;
        }

        /// <summary>
        /// スケジュールDBの内容を読み込む
        /// </summary>
        /// <param name="itemIndex">[in] 読み込むUniqueID</param>
        /// <param name="scheduleInfo">[out] 実行結果格納用エリア</param>
        /// <returns>実行結果コード</returns>
        public DBMgrRetCode ReadDBScheduleItem(int itemIndex, ScheduleInfo scheduleInfo
            )
        {
            // scheduleInfo is filled in place by ReadDBScheduleItemSave and is not cleared first,
            // so any field the callback does not reach keeps the value it had before the call.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBScheduleItem Start."
                , MethodBase.GetCurrentMethod().Name);

            try
            {
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBScheduleItem Open Error. [" + ret + "]"
                        , MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.DBOpenError;
                }

                // スケジュールDBの指定ユニットの設定を取得する
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retA = DBAccessRetCode.Unknown;

                // SELECT文
                sqlCmd.Clear();
                // itemIndex is matched against the UniqueID column. SELECT * fits because the
                // callback reads columns by name from DBTableScheduleInfo, not by position.
                sqlCmd.AppendFormat("SELECT * FROM {0} WHERE {1} = {2};",
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.TableName],
                    DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UniqueID],
                    itemIndex);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBScheduleItem SqlCmd[" + sqlCmd + "]"
                    , MethodBase.GetCurrentMethod().Name);
                // Any access code other than Success becomes Fail.
                retA = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), scheduleInfo, ReadDBScheduleItemSave
                    );
                if (retA != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBScheduleItem SqlCmd ret[" + retA + "]"
                        , MethodBase.GetCurrentMethod().Name);

                    // This return still passes through finally, so the connection is closed.
                    return ret;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr." + MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBScheduleItem CloseMonitorDB Error. [" + retClose + "]"
                        , MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBScheduleItem End. ret[" + ret + "]"
                , MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        /// <summary>
        /// スケジュールDB読込処理　取得したデータの保存処理
        /// </summary>
        /// <param name="sdr">[in] DB取得データ</param>
        /// <param name="obj">[in/out] Object型</param>
        /// <returns>処理結果(true:正常、false:異常)</returns>
        protected bool ReadDBScheduleItemSave(SqlDataReader sdr, object obj)
        {
            // Validates one schedule row and copies it into the ScheduleInfo passed as obj. Checks
            // run in field order, and the first one that fails returns false at once, leaving the
            // fields set before it already written. A NULL in any column read with a direct cast
            // throws and is caught, which also gives false.
            bool ret = false;

            try
            {
                int retIntData = 0;
                double retDoubleData = 0.0;
                DateTime retDateTimeData;
                String retStringData = "";

                // The next line gives the object's UniqueID the UnitItemID column. The boxed value
                // must be unboxed as int before converting, because unboxing straight to uint
                // throws. In the default unchecked context a negative value wraps, so -1 becomes
                // 4294967295.
                ScheduleInfo retData = (ScheduleInfo)obj;

                // UnitIDを更新
                retData.UniqueID = (uint)(int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UnitItemID]];

                // 個体識別番号(UniqueItemIDフィールド)
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.UniqueItemID]];
                // Zero and negative UniqueItemID values are rejected, so 1 is the smallest
                // accepted.
                if (retIntData <= 0)
                {
                    return false;
                }
                retData.UniqueItemID = retIntData;

                // スケジュールの種類の取得
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.KindID]];
                // Only values that equal a named TimerKind member pass, because Enum.IsDefined
                // does not accept combinations of members.
                if (!Enum.IsDefined(typeof(TimerKind), retIntData))
                {
                    return false;
                }
                retData.Kind = (TimerKind)retIntData;
                // 開始日を時分秒をゼロに変換したものを取得
                retDateTimeData = Convert.ToDateTime(sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.StartDate]]);
                retData.StartDate = ConvertDateTimeDataMonitorDate(retDateTimeData);
                // 終了日を時分秒をゼロに変換したものを取得
                retDateTimeData = Convert.ToDateTime(sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.EndDate]]);
                retData.EndDate = ConvertDateTimeDataMonitorDate(retDateTimeData);

                // 曜日フラグの下位ビット7個から上位1ビット無視した値を日月火水木金土の実装とみなして取得
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.DayOfWeekID]];
                // The day-of-week value must fit in the low seven bits, 0 to 0x7f (127). Any mix
                // of the seven flags passes, including 0 with no day set. 0x80 (128) or any
                // negative value rejects the row rather than being masked.
                if ((retIntData < 0) || (0x7f < retIntData))
                {
                    return false;
                }
                retData.DayOfWeek = (ScheduleInfo.DayOfWeekFlag)retIntData;
                // 設定日時の時間部を年月日をゼロに変換したものを取得
                retDateTimeData = Convert.ToDateTime(sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.Time]]);
                retData.Time = ConvertDateTimeDataMonitorTime(retDateTimeData);

                // Both outputs need a starting value because they are passed by ref. They are
                // overwritten only when ConvertDBActionSourceToPjSource succeeds, and an action
                // code it cannot map rejects the row. This runs in the reverse direction of
                // ConvertPjSourceToDBActionSource, which folds a source and a run status into one
                // code.
                PjSource retPjSource = PjSource.PowerOn;
                MBRunStatus retMBRunStatus = MBRunStatus.Start;
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.ActionID]];
                if (!ConvertDBActionSourceToPjSource(retIntData, ref retPjSource, ref retMBRunStatus))
                {
                    return false;
                }
                retData.ActionSource = retPjSource;
                retData.MBInfo.RunStatus = retMBRunStatus;

                // スケジュールの有効フラグの取得
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.IsDisableID]];
                // Any nonzero value in the IsDisableID column sets EnableFlg to true and 0 sets it
                // to false. For example, 2 gives true.
                retData.EnableFlg = retIntData == 0 ? false : true;

                // スケジュールの例外フラグの取得
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.ExceptionFlgID]];
                // Same rule for exceptionFlg: 0 is false, any other integer is true.
                retData.exceptionFlg = retIntData == 0 ? false : true;

                //マルチブロードキャスト種類(MBKindIDフィールド)
                retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.MBKindID]];
                // The kind must be a named MBKind member. Kinds other than File, Dir and Text pass
                // this check but read no content columns in the switch below, so the image fields
                // keep whatever the object already held.
                if (!Enum.IsDefined(typeof(MBKind), retIntData))
                {
                    return false;
                }
                retData.MBInfo.ImageInfo.Kind = (MBKind)retIntData;

                switch (retData.MBInfo.ImageInfo.Kind)
                {
                    // For File only the path is read. A NULL path cannot be cast to String and
                    // throws into the catch, while an empty string is accepted.
                    case MBKind.File:

                        // PDFファイルのファイル名を取得
                        retStringData = (String)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.FilesOrDirPath]];
                        retData.MBInfo.ImageInfo.String = retStringData;

                        break;
                    case MBKind.Dir:

                        // PDFファイルのファイル名を取得
                        retStringData = (String)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.FilesOrDirPath]];
                        retData.MBInfo.ImageInfo.String = retStringData;

                        // PDF表示間隔
                        retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.DirInterval]];
                        // The interval must be 1 to 30 inclusive, so 0 or 31 rejects the row.
                        if ((retIntData < 1) || (30 < retIntData))
                        {
                            return false;
                        }
                        retData.MBInfo.ImageInfo.FilesInterval = retIntData;

                        break;
                    case MBKind.Text:

                        //表示テキスト
                        retStringData = (String)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.FilesOrDirPath]];
                        // Text longer than 1024 characters is rejected, and exactly 1024 is
                        // accepted.
                        if (1024 < retStringData.Length)
                        {
                            return false;
                        }
                        retData.MBInfo.ImageInfo.String = retStringData;

                        //テキスト色
                        retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.TextColor]];
                        // Text colour and background colour must each equal a named ColorInfoID
                        // member.
                        if (!Enum.IsDefined(typeof(ColorInfoID), retIntData))
                        {
                            return false;
                        }
                        retData.MBInfo.ImageInfo.textInfo.CharColor = (ColorInfoID)retIntData;

                        //テキスト背景色
                        retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.BgColor]];
                        if (!Enum.IsDefined(typeof(ColorInfoID), retIntData))
                        {
                            return false;
                        }
                        retData.MBInfo.ImageInfo.textInfo.BackColor = (ColorInfoID)retIntData;

                        // PDF表示文字サイズ
                        retDoubleData = (double)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.FontsSize]];
                        // The font size column must arrive as a double, the type SqlClient returns
                        // for SQL float, so a real or decimal column fails the unbox above. Only
                        // the truncated whole part is checked against MBFontsCharSize, but the
                        // full value is stored. For example, 12.5 is checked as 12 and kept as
                        // 12.5 if 12 is a member.
                        retIntData = (int)retDoubleData;
                        if (!Enum.IsDefined(typeof(MBFontsCharSize), retIntData))
                        {
                            return false;
                        }
                        retData.MBInfo.ImageInfo.textInfo.CharSize = (float)retDoubleData;

                        //テキスト位置
                        retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.FontsAlignmentID]];
                        // System.Drawing.StringAlignment defines Near, Center and Far as 0, 1 and
                        // 2, so only those three stored values pass.
                        if (!Enum.IsDefined(typeof(StringAlignment), retIntData))
                        {
                            return false;
                        }
                        retData.MBInfo.ImageInfo.textInfo.StringAlignment = (StringAlignment)retIntData;

                        break;
                    default:

                        break;
                }

                // The column is read once to test for DBNull, because a direct int cast would
                // throw on NULL.
                var retACType = sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.AutoCorrectionID]];
                if (retACType != DBNull.Value)
                {
                    // 自動補正オプション
                    retIntData = (int)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.AutoCorrectionID]];
                    // Values outside 0 to 63, the low six bits, are only logged at trace level.
                    // The value is still cast and stored, so the row is not rejected for it.
                    if ((retIntData < 0) || (63 < retIntData))
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBScheduleItemSave "
                            + "AutoCorrectionType OutRange[" + retIntData + "]"
                            , "ReadDBScheduleItemSave");
                    }
                    retData.AutoCorrection = (AutoCorrectionType)retIntData;
                }
                else
                {
                    // NULLの場合は、機能：無しにする
                    retData.AutoCorrection = AutoCorrectionType.NoFunction;
                }

                // SlotSourceName is optional in the same way, and NULL becomes an empty string, so
                // this path never stores null there.
                var retSlotTitle = sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.SlotSourceName]];
                if (retSlotTitle != DBNull.Value)
                {
                    //マルチブロードキャスト スロットタイトル(SlotSourceNameフィールド
                    retData.SlotSourceName = (string)sdr[DBTableScheduleInfo[(int)DBTableScheduleInfoNo.SlotSourceName]];
                }
                else
                {
                    // NULLの場合は空文字を代入
                    retData.SlotSourceName = String.Empty;
                }
                // True is reached only after every check passed and every field was written.
                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr." + MethodBase.GetCurrentMethod().Name, e);
            }
            return ret;
        }

        private bool ConvertPjSourceToDBActionSource(PjSource pjSource, MBRunStatus mbRunStatus, ref DBActionSource resultDBActionSource)
        {
            // Maps an in-memory source to its stored action code one-to-one by name, except for
            // MB, where the run status picks the code. An unmapped source returns false and leaves
            // resultDBActionSource as the caller passed it, because the default branch never
            // assigns it.
            bool retCnv = true;

            switch (pjSource)
            {
                case PjSource.PowerOn:
                    resultDBActionSource = DBActionSource.PowerOn;
                    break;
                case PjSource.PowerOff:
                    resultDBActionSource = DBActionSource.PowerOff;
                    break;
                case PjSource.PC1:
                    resultDBActionSource = DBActionSource.PC1;
                    break;
                case PjSource.PC2:
                    resultDBActionSource = DBActionSource.PC2;
                    break;
                case PjSource.BNC:
                    resultDBActionSource = DBActionSource.BNC;
                    break;
                case PjSource.VideoRCA:
                    resultDBActionSource = DBActionSource.VideoRCA;
                    break;
                case PjSource.SVideo:
                    resultDBActionSource = DBActionSource.SVideo;
                    break;
                case PjSource.HDMI1:
                    resultDBActionSource = DBActionSource.HDMI1;
                    break;
                case PjSource.DVideo:
                    resultDBActionSource = DBActionSource.DVideo;
                    break;
                case PjSource.EasyMP:
                    resultDBActionSource = DBActionSource.EasyMP;
                    break;
                case PjSource.VideoBNC:
                    resultDBActionSource = DBActionSource.VideoBNC;
                    break;
                case PjSource.USBDisplay:
                    resultDBActionSource = DBActionSource.USBDisplay;
                    break;
                case PjSource.USB1:
                    resultDBActionSource = DBActionSource.USB1;
                    break;
                case PjSource.LAN:
                    resultDBActionSource = DBActionSource.LAN;
                    break;
                case PjSource.HDMI2:
                    resultDBActionSource = DBActionSource.HDMI2;
                    break;
                case PjSource.USB2:
                    resultDBActionSource = DBActionSource.USB2;
                    break;
                case PjSource.SDI:
                    resultDBActionSource = DBActionSource.SDI;
                    break;
                case PjSource.DisplayPort:
                    resultDBActionSource = DBActionSource.DisplayPort;
                    break;
                case PjSource.HDBaseT:
                    resultDBActionSource = DBActionSource.HDBaseT;
                    break;
                case PjSource.Whiteboard:
                    resultDBActionSource = DBActionSource.Whiteboard;
                    break;
                case PjSource.Mirroring1:
                    resultDBActionSource = DBActionSource.Mirroring1;
                    break;
                case PjSource.Mirroring2:
                    resultDBActionSource = DBActionSource.Mirroring2;
                    break;
                case PjSource.HDMI3:
                    resultDBActionSource = DBActionSource.HDMI3;
                    break;
                case PjSource.AVMuteOn:
                    resultDBActionSource = DBActionSource.AVMuteOn;
                    break;
                case PjSource.AVMuteOff:
                    resultDBActionSource = DBActionSource.AVMuteOff;
                    break;
                case PjSource.MB:
                    // Only MBRunStatus.End gives MBEnd. Start and any other status give MBStart.
                    if (mbRunStatus == MBRunStatus.End)
                    {
                        resultDBActionSource = DBActionSource.MBEnd;
                    }
                    else
                    {
                        resultDBActionSource = DBActionSource.MBStart;
                    }
                    break;
                case PjSource.AutoCorrection:
                    resultDBActionSource = DBActionSource.AutoCorrection;
                    break;
                case PjSource.Spotlight:
                    resultDBActionSource = DBActionSource.Spotlight;
                    break;
                case PjSource.SDPlayer:
                    resultDBActionSource = DBActionSource.SDPlayer;
                    break;
                case PjSource.Slot:
                    resultDBActionSource = DBActionSource.Slot;
                    break;
                default:
                    retCnv = false;
                    break;
            }

            return retCnv;
        }


        #endregion

        #region スタティックメソッド
        #endregion
    }
}
