/*
 * Index names the DataBaseMgr pieces use to pick rows and columns out of the table arrays of
 * DataBaseMgr.TableDefinition.cs (element 0 is the table name, then a name/type pair per column, so a column's
 * name sits at an odd index) and out of the EnvironmentBasicInfo default rows of DataBaseMgr.cs.
 */
namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// DBTableEnvironmentBasicInfo: table name, Name column, Value column, Value2 column.
        /// </summary>
        private enum DBTableEnvBasicInfo
        {
            Table = 0,
            RecordCol = 1,
            DataCol = 3,
            DataCol2 = 5,
        }

        /// <summary>
        /// Column of a row of EnvironmentBasicInfoTableRecordData(2) handed to
        /// WriteEnvBasicInfoTableRecordValue(2), which takes the row's Name (element 0).
        /// </summary>
        private enum DB_COLUMN_ID
        {
            VALUE = 0,
        }

        /// <summary>
        /// Row of EnvironmentBasicInfoTableRecordData, in the order of its initial rows.
        /// </summary>
        private enum EnvBasicInfoRecodeID
        {
            PRODUCT_NAME = 0,
            DB_VERSION = 1,
            MONITOR_V4_IMPORTED_FLG = 2,
            APP_PASSWORD = 3,
            APP_LOCK = 4,
            APP_POS_X = 5,
            APP_POS_Y = 6,
            APP_SIZE_X = 7,
            APP_SIZE_Y = 8,
            APP_START_MODE = 9,
            TASKTRAY_STRAGE = 10,
            DISP_MODE = 11,
            AUTO_START = 12,
            DISP_TASKTRAY = 13,
            UPDATE_INTERVAL = 14,
            DISP_TEMP_LV = 15,
            USER_TURNON_LAMP_WARINIG_TIME = 16,
            HISTORY_USE_TIME = 17,
            HISTORY_ERROR = 18,
            SCHEDULE_FUNCTION_ENABLE = 19,
            SYNC_POWER_CANCEL_CHECKD_MSG = 20,
            SYNC_POWER_CANCEL = 21,
            DB_INTERNAL_VERSION = 22,
            DB_IDENTITY_GUID = 23,
            FW_LIST_SPLITTER_POSITION_X = 24,
            ACQUISITION_TEMP_FLAGE = 25,
            TEMPERATURE_UNIT = 26,
            FW_UDPATE_WEB_CHECK_LATEST_DATA = 27,
            FW_UDPATE_WEB_LAST_CHECK_DATE = 28,
            FW_UDPATE_WEB_CHECK_INTERVAL = 29,
            FW_UDPATE_WEB_PJLOG_NOTIFICATION = 30,
            FW_UDPATE_WEB_PJLOG_INTERVAL = 31,
            FW_UDPATE_WEB_PJLOG_LASTCHECK = 32,
        }

        /// <summary>
        /// Row of EnvironmentBasicInfoTableRecordData2 (rows kept in the Value2 column).
        /// </summary>
        private enum EnvBasicInfoRecodeID2
        {
            LAST_FILE_DIALOG_PATH = 0,
        }

        /// <summary>
        /// Column names of DBTableEnvironmentListColumnFWUpdateScheduleInfo (the *_Value members).
        /// </summary>
        private enum DBRecord_ListColumnSchedule
        {
            Table = 0,
            ID = 1,
            IsShow = 2,
            IsShow_Value = 3,
            ColumnWidth = 4,
            ColumnWidth_Value = 5,
            SortPriority = 6,
            SortPriority_Value = 7,
            SortOrder = 8,
            SortOrder_Value = 9,
            Order = 10,
            Order_Value = 11,
        }

        /// <summary>
        /// Column names of DBTableScheduleInfo.
        /// </summary>
        private enum DBTableScheduleInfoNo
        {
            TableName = 0,
            UniqueID = 1,
            UnitItemID = 3,
            UniqueItemID = 5,
            KindID = 7,
            StartDate = 9,
            EndDate = 11,
            DayOfWeekID = 13,
            Time = 15,
            ActionID = 17,
            IsDisableID = 19,
            ExceptionFlgID = 21,
            MBKindID = 23,
            FilesOrDirPath = 25,
            DirInterval = 27,
            TextColor = 29,
            BgColor = 31,
            FontsSize = 33,
            FontsAlignmentID = 35,
            AutoCorrectionID = 37,
            SlotSourceName = 39,
        }
    }
}
