/*
 * Routes diagnostic text for each log category to one of two sinks, chosen by the
 * DevelopmentLog.output app setting: a named memory-mapped ring buffer or
 * System.Diagnostics.Trace. The static DevelopmentLog class builds one DevelopmentLogEntity per
 * LOG_TYPE value in its static constructor and stores it at the index equal to that value. It
 * gives each entity a level read from app settings and its own shared-memory name, and its public
 * methods only look up the entity and swallow every exception. Each entity takes a private lock,
 * filters by level, formats date, function name and message into a reused StringBuilder, and
 * writes the result out. In memory-mapped mode, SetSetting first writes a header, and OutputLog
 * then stores lines in fixed 1024-byte slots and advances the header's index.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO.MemoryMappedFiles;

namespace GaldaLix.Common
{
    static class DevelopmentLog
    {
        /// <summary>
        /// Indexed by (int)LOG_TYPE; a slot that was never filled, or an index outside the array,
        /// makes the lookups below throw, and those throws are swallowed so the message is dropped.
        /// </summary>
        private static DevelopmentLogEntity[] DevelopmentLogEntitys = null;

        static DevelopmentLog()
        {
            try
            {
                // One slot more than the enum's member count; the loop below fills slots by each
                // member's integer value, which fits only while those values lie between 0 and the
                // count.
                DevelopmentLogEntitys = new DevelopmentLogEntity[Enum.GetValues(typeof(LOG_TYPE)).Length + 1];
                if (DevelopmentLogEntitys == null)
                {
                    return;
                }

                foreach (LOG_TYPE type in Enum.GetValues(typeof(LOG_TYPE)))
                {
                    DevelopmentLogEntitys[(int)type] = new DevelopmentLogEntity();
                }

                // Each category gets a level from app settings (TRACE unless configured), a
                // distinct name that becomes the memory-mapped file name in DebugViewer mode, and
                // both the date and time flags on; a type not set here keeps the init state of
                // LOG_LEVEL_NOTIHNG with no mapped file.
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_APPLICATION].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_APP_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_VIEW].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_VIEW_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_COMMU_COMMON].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_COMMU_COMMON, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_COMMU_COMMON_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_COMMU_MODEL].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_COMMU_MODEL_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_COMMU_MB].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_COMMU_MB_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_COMMU_DATA].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_COMMU_DATALOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_COMMU_PROJECTOR_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_SCHEDULE].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_SCHEDULE_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_MAIL].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_MAIL_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_IMPORT].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_IMPORT_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_MKSC].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_MKSC, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_MKSC_LOG", true, true);
                // The database category, and the update-server category below, default to INFO
                // rather than TRACE when no setting exists.
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_DB].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO), "MIVOLIX_MON500_DATABASE_LOG", true, true);

                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE), "MIVOLIX_MON500_SCHEDULE_FWUPDATE_LOG", true, true);
                DevelopmentLogEntitys[(int)LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR].SetSetting(GetLogLevel(LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_INFO), "MIVOLIX_MON500_COMMU_UPDATESVR_LOG", true, true);

            }
            catch
            {
            }

        }

        /// <summary>
        /// デバッグトレースを出力する
        /// </summary>
        public static void DebugLog(LOG_TYPE type, LOG_LEVEL kind, string format, params object[] args)
        {
            try
            {
                // Passes an empty function name, so no function-name prefix is added; any
                // exception, such as a missing entity, is swallowed and the message is lost.
                DevelopmentLogEntitys[(int)type].DebugLog(kind, "", format, args);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Same as the overload above, except that funcName is put before the formatted text;
        /// funcName must not be null, because the entity reads its Length.
        /// </summary>
        public static void DebugLog(string funcName, LOG_TYPE type, LOG_LEVEL kind, string format, params object[] args)
        {
            try
            {
                DevelopmentLogEntitys[(int)type].DebugLog(kind, funcName, format, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes a ready-made message instead of a format string, so braces in message are written
        /// literally and are not parsed as placeholders.
        /// </summary>
        public static void DebugLog(string funcName, LOG_TYPE type, LOG_LEVEL kind, string message)
        {
            try
            {
                DevelopmentLogEntitys[(int)type].DebugLog(kind, funcName, message);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns the level configured for logType, or defaultLogLevel when the key is absent, the
        /// value is not an integer (int.Parse throws and the catch applies), or the integer is not
        /// a defined LOG_LEVEL member; example: a setting of "abc" yields defaultLogLevel.
        /// </summary>
        public static LOG_LEVEL GetLogLevel(LOG_TYPE logType, LOG_LEVEL defaultLogLevel)
        {
            LOG_LEVEL logLevel = LOG_LEVEL.LOG_LEVEL_NOTIHNG;
            try
            {
                string item = "";
                switch (logType)
                {
                    case LOG_TYPE.LOG_TYPE_APPLICATION:
                        item = "DevelopmentLogLevel.Application";
                        break;
                    case LOG_TYPE.LOG_TYPE_VIEW:
                        item = "DevelopmentLogLevel.View";
                        break;
                    case LOG_TYPE.LOG_TYPE_COMMU_COMMON:
                        item = "DevelopmentLogLevel.CommuCommon";
                        break;
                    case LOG_TYPE.LOG_TYPE_COMMU_MODEL:
                        item = "DevelopmentLogLevel.CommuModel";
                        break;
                    case LOG_TYPE.LOG_TYPE_COMMU_MB:
                        item = "DevelopmentLogLevel.CommuMB";
                        break;
                    case LOG_TYPE.LOG_TYPE_COMMU_DATA:
                        item = "DevelopmentLogLevel.CommuData";
                        break;
                    case LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR:
                        item = "DevelopmentLogLevel.CommuProjector";
                        break;
                    case LOG_TYPE.LOG_TYPE_SCHEDULE:
                        item = "DevelopmentLogLevel.Schedule";
                        break;
                    case LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE:
                        item = "DevelopmentLogLevel.ScheduleFWUpdate";
                        break;
                    case LOG_TYPE.LOG_TYPE_MAIL:
                        item = "DevelopmentLogLevel.Mail";
                        break;
                    case LOG_TYPE.LOG_TYPE_IMPORT:
                        item = "DevelopmentLogLevel.Import";
                        break;
                    case LOG_TYPE.LOG_TYPE_MKSC:
                        item = "DevelopmentLogLevel.MKSC";
                        break;
                    case LOG_TYPE.LOG_TYPE_DB:
                        item = "DevelopmentLogLevel.DB";
                        break;
                    case LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR:
                        item = "DevelopmentLogLevel.CommuUpdateWebSvr";
                        break;

                }

                // A missing key gives null, which means use the default rather than an error.
                string buff = ConfigurationManager.AppSettings[item];
                if (buff == null)
                {
                    logLevel = defaultLogLevel;
                    return logLevel;
                }

                // Casting any int to LOG_LEVEL succeeds, so the IsDefined check below is what
                // rejects numbers outside the enum.
                logLevel = (LOG_LEVEL)int.Parse(buff);
                if (Enum.IsDefined(typeof(LOG_LEVEL), logLevel) == false)
                {
                    logLevel = defaultLogLevel;
                }
            }
            catch
            {
                logLevel = defaultLogLevel;
            }
            return logLevel;
        }

        /// <summary>
        /// Exception の情報を出力する
        /// </summary>
        public static void DebugLog_Exception(LOG_TYPE type, LOG_LEVEL kind, string title, Exception e)
        {
            // Logs an exception under title through the entity for type, at level kind.
            try
            {
                // AggregateException Error!!
                AggregateException aggEx = e as AggregateException;
                // An AggregateException is flattened so that nested aggregates are unpacked, and
                // each inner exception is logged as its own block with the same title; the
                // aggregate's own text is not logged.
                if (aggEx != null)
                {
                    foreach (Exception exInfo in aggEx.Flatten().InnerExceptions)
                    {
                        DevelopmentLogEntitys[(int)type].DebugLog_Exception(kind, "", title, exInfo);
                    }
                }
                else
                {
                    DevelopmentLogEntitys[(int)type].DebugLog_Exception(kind, "", title, e);
                }
            }
            catch
            {
            }

        }
    }

    /// <summary>
    /// One log sink, holding the level filter, the output kind read once in init and, in
    /// DebugViewer mode, the memory-mapped file created by SetSetting; every write takes
    /// lockOutput, which also guards the reused logString and tempString buffers.
    /// </summary>
    class DevelopmentLogEntity
    {
        /// <summary>
        /// None makes OutputLog write nothing, DebugViewer writes into the memory-mapped ring, and
        /// Console writes through Trace.
        /// </summary>
        private enum LogOutputKind
        {
            None = 0,
            DebugViewer,
            Console,
        };

        /// <summary>
        /// Pack = 1 stores the three flag bytes and the 32-bit index without padding, so the header
        /// is 7 bytes and LogIndex sits at byte offset 3, the position OutputLog reads and writes
        /// directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct LogDataHeader
        {
            public Byte OutputEnable { get; set; }      // 出力対象は 0:表示OFF 1:表示ON
            public Byte DateOutputEnable { get; set; }  // 出力対象は 0:日付OFF 1:日付ON
            public Byte TimeOutputEnable { get; set; }  // 出力対象は 0:時刻OFF 1:時刻ON
            /// <summary>
            /// Count of lines written so far; OutputLog takes it modulo LogMaxLine to pick a slot
            /// and increments it after each write.
            /// </summary>
            public UInt32 LogIndex { get; set; }           // 出力対象
        };
        /// <summary>
        /// With 1024 slots of 1024 bytes, the data area after the header is 1,048,576 bytes, and a
        /// line longer than 1024 encoded bytes is cut off.
        /// </summary>
        private const int LogLineSize = 1024;      // LOGの内容単位のサイズ
        private const int LogMaxLine = 1024;       // LOGの内容の単位数

        private LOG_LEVEL level;            // ログのレベル
        private LogOutputKind logOutputKind;// ログ出力方法
        private string outputName = String.Empty;       // ログの出力先
        /// <summary>
        /// Only dateOutputEnable changes the formatted text; timeOutputEnable is only copied into
        /// the shared header.
        /// </summary>
        private bool dateOutputEnable = true;
        private bool timeOutputEnable = true;

        /// <summary>
        /// Created at the end of init; it serialises formatting and writing for this entity across
        /// threads.
        /// </summary>
        private object lockOutput;
        /// <summary>
        /// Set only by SetSetting in DebugViewer mode and null otherwise; OutputLog checks it
        /// before writing.
        /// </summary>
        private MemoryMappedFile mmf = null;

        private StringBuilder logString;
        private StringBuilder tempString;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DevelopmentLogEntity() { init(); }
        /// <summary>
        /// Same as the parameterless constructor followed by SetSetting; init must run first
        /// because SetSetting reads logOutputKind.
        /// </summary>
        public DevelopmentLogEntity(LOG_LEVEL logLevel, string outputLogName, bool setDateOutputEnable, bool setTimeOutputEnable)
        {
            init();

            SetSetting(logLevel, outputLogName, setDateOutputEnable, setTimeOutputEnable);
        }
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void init()
        {
            // Resets to a disabled state (LOG_LEVEL_NOTIHNG, no name, output None), then reads
            // DevelopmentLog.output: "1" selects the memory-mapped viewer, "2" selects Trace, and
            // a missing or any other value leaves None.
            try
            {
                logString = new StringBuilder();
                tempString = new StringBuilder();

                this.level = LOG_LEVEL.LOG_LEVEL_NOTIHNG;
                this.outputName = String.Empty;
                this.logOutputKind = LogOutputKind.None;

                string outputKind = ConfigurationManager.AppSettings["DevelopmentLog.output"];
                // String.Compare accepts null, so a missing setting simply fails both comparisons.
                if (String.Compare(outputKind, "1") == 0)
                {
                    this.logOutputKind = LogOutputKind.DebugViewer;
                }
                else if (String.Compare(outputKind, "2") == 0)
                {
                    this.logOutputKind = LogOutputKind.Console;
                }

                // 排他制御用オブジェクトの作製
                lockOutput = new object();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Applies the level, name and flags. In DebugViewer mode it also creates or opens the
        /// named mapped file (header plus 1024 × 1024 bytes) and rewrites its header. Because
        /// CreateOrOpen reuses an existing map with the same name, calling this again, or from
        /// another process with that name, resets the map's LogIndex to 0.
        /// </summary>
        public void SetSetting(LOG_LEVEL logLevel, string outputLogName, bool setDateOutputEnable, bool setTimeOutputEnable)
        {
            try
            {
                this.level = logLevel;
                this.outputName = outputLogName;
                this.dateOutputEnable = setDateOutputEnable;
                this.timeOutputEnable = setTimeOutputEnable;

                //MemoryMappedFile の作製
                if (this.logOutputKind == LogOutputKind.DebugViewer)
                {
                    Int32 logDataHeaderSize = Marshal.SizeOf(typeof(LogDataHeader));
                    // Example: 7 + 1024 × 1024 = 1,048,583 bytes.
                    Int64 capacity = logDataHeaderSize + (LogLineSize * LogMaxLine);
                    // The map is named after outputLogName, so each category configured in
                    // DevelopmentLog gets its own map.
                    this.mmf = MemoryMappedFile.CreateOrOpen(outputLogName, capacity, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.DelayAllocatePages, null, HandleInheritability.Inheritable);
                    if (mmf == null)
                    {
                        // ログ出力が抑止されているので何もしない
                        return;
                    }

                    //メモリ・マップ・ファイルの初期データの書き込み
                    using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor())
                    {
                        // The header starts with OutputEnable 0 and LogIndex 0; only the date and
                        // time bytes reflect the settings.
                        LogDataHeader header = new LogDataHeader();

                        header.OutputEnable = 0;
                        header.DateOutputEnable = 0;
                        header.TimeOutputEnable = 0;

                        header.LogIndex = 0;
                        if (dateOutputEnable)
                        {
                            header.DateOutputEnable = 1;
                        }

                        if (timeOutputEnable)
                        {
                            header.TimeOutputEnable = 1;
                        }

                        // One byte larger than the header; only the res bytes that StructToBytes
                        // reports are written, at offset 0.
                        byte[] buff = new byte[logDataHeaderSize + 1];
                        UInt64 index = 0;
                        int res = Tools.StructToBytes<LogDataHeader>(ref buff, ref index, ref header, true, true);
                        // On a negative result the header in the map is left unwritten, but mmf
                        // stays set, so OutputLog still writes lines.
                        if (res < 0)
                        {
                            // ログ出力が抑止されているので何もしない
                            return;
                        }
                        accessor.WriteArray(0, buff, 0, res);
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// ログを出力します
        /// </summary>
        public void DebugLog(LOG_LEVEL kind, string funcName, string format, params object[] args)
        {
            try
            {
                // The lock covers filtering, formatting into the shared logString and writing, so
                // concurrent callers cannot interleave text in logString or race on the index in
                // the map.
                lock (lockOutput)
                {
                    // A message passes only when (int)kind <= (int)level, so raising the
                    // configured level lets more kinds through.
                    if (this.level < kind)
                    {// 出力対象外の場合は出力しない
                        return;
                    }

                    // 出力文字列作製
                    CreateLogString(funcName, format, args);

                    //ログを出力
                    OutputLog();
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// ログを出力します
        /// </summary>
        public void DebugLog(LOG_LEVEL kind, string funcName, string message)
        {
            try
            {
                lock (lockOutput)
                {
                    if (this.level < kind)
                    {// 出力対象外の場合は出力しない
                        return;
                    }

                    // 出力文字列作製
                    CreateLogString(funcName, message);

                    //ログを出力
                    OutputLog();
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Builds "&lt;date&gt; &lt;funcName&gt; &lt;text&gt;" into logString, with the date only
        /// when enabled and the name only when non-empty; example: date off, funcName "Init",
        /// format "n={0}", args {5} gives "Init n=5". If format and args do not match, a
        /// FormatException is thrown and the caller's catch drops the message.
        /// </summary>
        private void CreateLogString(string funcName, string format, params object[] args)
        {
            logString.Clear();
            AddLogDate();

            AddLogFuncName(funcName);

            logString.AppendFormat(format, args);
        }
        /// <summary>
        /// Same layout as above, but message is appended verbatim, so braces in it are not parsed.
        /// </summary>
        private void CreateLogString(string funcName, string message)
        {
            logString.Clear();
            AddLogDate();

            AddLogFuncName(funcName);

            logString.Append(message);
        }

        /// <summary>
        /// DateTime.Now.ToString() uses the current culture's general format, which includes both
        /// the date and the time, although only dateOutputEnable is checked.
        /// </summary>
        private void AddLogDate()
        {
            if (dateOutputEnable)
                logString.Append(DateTime.Now.ToString() + " ");
        }

        /// <summary>
        /// A null funcName throws NullReferenceException here, and the catch in DebugLog discards
        /// the message.
        /// </summary>
        private void AddLogFuncName(string funcName)
        {
            if (funcName.Length != 0)
                logString.AppendFormat("{0} " , funcName);
        }

        /// <summary>
        /// Writes the current logString and takes no lock itself, which is why DebugLog calls it
        /// inside lockOutput.
        /// </summary>
        public void OutputLog()
        {
            if (this.logOutputKind == LogOutputKind.DebugViewer)
            {
                if(mmf == null)
                {
                    // ログ出力が抑止されているので何もしない
                    return;
                }
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor())
                {
                    // LogIndex の位置
                    Int64 position = 3;
                    // The index is read from the map rather than from a field, so every writer to
                    // the same named map shares one sequence.
                    UInt32 index = accessor.ReadUInt32(position);

                    // Slot = index mod 1024; example: index 1025 gives slot 1 and writePos 7 + 1 ×
                    // 1024 = 1031, and once 1024 lines have been written the oldest slot is
                    // overwritten.
                    Int32 writePos = (Int32)(Marshal.SizeOf(typeof(LogDataHeader)) + ((index % LogMaxLine) * LogLineSize));
                    // The text is encoded with Encoding.Default, so a reader must decode the slots
                    // with the same encoding.
                    byte[] writeByte = Encoding.Default.GetBytes(logString.ToString());

                    Int32 size = writeByte.Length;
                    // Longer text is cut at 1024 bytes, which can split a multi-byte character.
                    if (LogLineSize < size) size = LogLineSize;

                    // A fresh zero-filled buffer is written in full, so the unused tail of the
                    // slot clears any older, longer line.
                    byte[] lineByte = new byte[LogLineSize];
                    Array.Copy(writeByte, lineByte, size);
                    accessor.WriteArray(writePos, lineByte, 0, LogLineSize);
                    // The index is advanced only after the line is in place; as a UInt32 it wraps
                    // to 0 after 4,294,967,295, and the modulo keeps the slot valid.
                    accessor.Write(position, ++index);
                }
            }
            else if (this.logOutputKind == LogOutputKind.Console)
            {
                // Console mode writes through Trace, so the text appears only where a trace
                // listener is attached.
                Trace.WriteLine(logString);
            }
        }

        /// <summary>
        /// Exception の情報を出力する
        /// </summary>
        public void DebugLog_Exception(LOG_LEVEL kind, string funcName, string title, Exception e)
        {
            try
            {
                // tempString is used instead of logString because DebugLog clears and rebuilds
                // logString; the nested DebugLog call re-enters lockOutput, which Monitor allows
                // on the same thread.
                lock (lockOutput)
                {
                tempString.Clear();
                tempString.AppendFormat("----- {0} Exception -----", title);
                tempString.AppendLine();

                tempString.AppendFormat("ToString = {0}", e.ToString());
                tempString.AppendLine();

                tempString.AppendFormat("Message = {0}", e.Message);
                tempString.AppendLine();

                tempString.AppendFormat("Source = {0}", e.Source);
                tempString.AppendLine();

                tempString.AppendFormat("GetType = {0}", e.GetType());
                tempString.AppendLine();

                tempString.AppendFormat("TargetSite = {0}", e.TargetSite);
                tempString.AppendLine();
                tempString.AppendFormat("---------------------------------------");

                // The level filter runs here, after the text is built, so an exception at a
                // filtered-out level is still formatted.
                this.DebugLog(kind, funcName, tempString.ToString());
                }
            }
            catch
            {

            }

        }
    }
}
