/*
 * Collects the projector data chosen in a SaveLogWindowSetting into a temporary folder, zips it to
 * the chosen path and deletes the folder, and also opens, tracks and closes the main window's
 * secondary windows. SaveLog writes the engine-level CSV files first, then makes one subfolder per
 * eligible ESC/VP projector, fetches that projector's support log on a worker task and hands it to
 * SaveLogWriteFile for the text and CSV output. Cancellation is checked between stages and
 * surfaces as OperationCanceledException, which becomes return code 1. Property and
 * temperature-graph windows are modeless and kept in lists capped at 10 and 4, and their Closed
 * handlers remove them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using GaldaLix.ViewModel;
using GaldaLix.View.Control.Option;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Reflection;
using GaldaLix.Common;
using GaldaLix.Properties;
using GaldaLix.View.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Data.DataBase;
using System.Windows;
using System.Threading.Tasks;
using System.Threading;
using GaldaLix.View.Control.Main;
using GaldaLix.Model;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using System.IO;

namespace GaldaLix.View
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>投影機データ情報保存処理</summary>
        /// <param name="settingData">保存データ設定</param>
        /// <param name="projectors">保存対象の投影機リスト情報</param>
        /// <param name="cancelToken">処理の中断要求を送信します。</param>
        /// <returns></returns>
        public int SaveLog(SaveLogWindowSetting settingData, List<NodeItemData> projectors, CancellationTokenSource cancelToken)
        {
            // Result codes: 0 means the zip was written, -1 means there was nothing to do (no
            // token, or no item selected), 1 means cancelled and -2 means any other exception
            // escaped the main try block.
            int retResult = 0;

            string strTrace = "[SaveLog]";
            Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");

            // Both -1 exits happen before the temporary folder exists, so the finally block that
            // deletes it is never reached and nothing needs cleaning up.
            if (cancelToken == null)
            {
                retResult = -1;
                return retResult;
            }

            // 何も選択していない場合はスルー
            if (!settingData.ProjectorInfo 
                && !settingData.ErrorHistory 
                && !settingData.UsageHistory 
                && !settingData.ServiceInfo 
                && !settingData.ServiceLog
                && !settingData.PowerSoureLog
                && !settingData.AirTemperatureLog
                && !settingData.PjConfigData)
            {
                // 何も選択されていないので、終了
                retResult = -1;
                // Returning here means no zip file is produced at all, rather than an empty one.
                return retResult;
            }

            // guidMonitor stays empty when the running App type has no public field named
            // GuidMonitorV500.
            string guidMonitor = string.Empty;
            App app = (App)Application.Current;
            Type type = app.GetType();
            // Kept outside the try block so the finally block can delete the temporary folder on
            // success, cancellation or error alike.
            DirectoryInfo di = null;
            try
            {

                #region GuidMonitor情報の取得

                // Type.GetField with no binding flags finds only public fields, so a private field
                // of that name is not read.
                FieldInfo fieldInfo = type.GetField("GuidMonitorV500");
                if (fieldInfo != null)
                {
                    object value = fieldInfo.GetValue(app);
                    guidMonitor = value.ToString();
                }

                #endregion

                // Blocks the calling thread for 10000 ms before any file is written; a cancel
                // requested during this wait is only seen at the first IsCancellationRequested
                // check after the ProjectorInfo stage.
                Thread.Sleep(10000);

                // 作成先にランダムファイルを作る.
                string strFileTempDir = Path.GetTempPath() + Path.GetRandomFileName();
                // The folder name comes from Path.GetRandomFileName under the user's temp path, so
                // runs that happen at the same time get separate working folders.
                di = new DirectoryInfo(strFileTempDir);
                di.Create();

                #region 投影機情報
                // Each of the three engine-level stages has its own try/catch, so a failed file is
                // logged and the zip is still built without it.
                if (settingData.ProjectorInfo == true)
                {
                    string strItem = "[ProjectorInfo]";
                    try
                    {
                        Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                            strItem);
                        // This stage is passed the CancellationTokenSource itself, while the two
                        // stages below are passed only its Token.
                        MonitorEngine.Engine.LogSaveProjectorInfo(projectors, strFileTempDir + @"\ProjectorInfo.csv", cancelToken);
                    }
                    catch (Exception ex)
                    {
                        Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strItem);
                        Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                    }
                }
                #endregion

                // Cancellation is polled between stages rather than inside them, so a stage
                // already running finishes (or stops on its own token) before this throw.
                if (cancelToken.IsCancellationRequested == true)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- throw OperationCanceledException.");
                    throw new OperationCanceledException();
                }

                #region エラー履歴
                if (settingData.ErrorHistory == true)
                {
                    string strItem = "[ErrorHistory]";
                    try
                    {
                        Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                            strItem);
                        MonitorEngine.Engine.LogSaveErrorHistory(projectors, strFileTempDir + @"\StatusHistory.csv", cancelToken.Token);
                    }
                    catch (Exception ex)
                    {
                        Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strItem);
                        Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                    }
                }
                #endregion

                if (cancelToken.IsCancellationRequested == true)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- throw OperationCanceledException.");
                    throw new OperationCanceledException();
                }


                #region 使用状況
                if (settingData.UsageHistory == true)
                {
                    string strItem = "[UsageHistory]";
                    try
                    {
                        Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                            strItem);
                        MonitorEngine.Engine.LogSaveUsageHistory(projectors, strFileTempDir + @"\UseHistory.csv", cancelToken.Token);
                    }
                    catch (Exception ex)
                    {
                        Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strItem);
                        Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                    }
                }
                #endregion

                if (cancelToken.IsCancellationRequested == true)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- throw OperationCanceledException.");
                    throw new OperationCanceledException();
                }

                #region サービスログ情報
                // Per-projector work is done only when at least one of the five service-side
                // options is set; the three engine-level CSVs above do not need it.
                if (settingData.ServiceInfo == true || settingData.ServiceLog == true ||
                    settingData.PowerSoureLog == true || settingData.AirTemperatureLog == true ||
                    settingData.PjConfigData == true)
                {
                    // A single shared folder for every projector's config dump; it stays null if
                    // the option is off or its creation fails, and then the dump stage below is
                    // skipped for all projectors.
                    DirectoryInfo diPjConfigDump = null;

                    #region PjConfigDump用ディレクトリ作成
                    if (settingData.PjConfigData == true)
                    {
                        // 格納するディレクトリ情報
                        try
                        {
                            // The timestamp is taken once here, so every projector's .bin file
                            // lands in the same ServiceLog_yyyyMMddHHmmss folder.
                            string strDirName = string.Format("ServiceLog_{0}", DateTime.Now.ToString("yyyyMMddHHmmss"));
                            string argPath = string.Format("{0}\\{1}", di.FullName, strDirName);
                            diPjConfigDump = di.CreateSubdirectory(strDirName);
                        }
                        catch
                        {
                            diPjConfigDump = null;
                        }
                    }
                    #endregion

                    foreach (var item in projectors)
                    {
                        // Only ESC/VP projectors that are being watched, have no network error and
                        // are not busy with auto correction or a firmware update are queried; all
                        // others get no folder and no files.
                        if (item.Protocol == PjProtocol.EscVp
                            && item.WatchStatus != FLG_ITEM_WATCH.OFF
                            && !item.IsErrorInformationNetworkError()
                            && !item.IsProcessedItemAutoCorrection()
                            && !item.IsProcessedItemFWUpdate())
                        {
                            #region ディレクトリ作成
                            // 格納するディレクトリ情報
                            DirectoryInfo diResult = null;
                            {
                                // The folder name is the projector name, plus "(ParentName)" when
                                // its parent is a group, plus "(index)" from the second attempt
                                // on. Example: projector "PJ1" in group "Hall" first tries
                                // "PJ1(Hall)"; if that exists, it tries "PJ1(Hall)(1)", then
                                // "PJ1(Hall)(2)", and so on.
                                int index = 0;
                                int maxIndex = 9999;
                                // Despite its name, setting retryLoop to true ends the do-while
                                // loop; a continue inside the loop goes to the while test, which
                                // repeats the loop while it is still false.
                                bool retryLoop = false;
                                do
                                {
                                    string strDirName = string.Format("{0}", item.Name);
                                    if (item.Parent != null && item.Parent.Kind == MonitorItemKind.Group)
                                    {
                                        strDirName += string.Format("({0})", item.ParentName);
                                    }

                                    // Once index passes 9999 (10000 names tried), the projector
                                    // gets no folder and is skipped.
                                    if (index > maxIndex)
                                    {
                                        // 回数超過
                                        diResult = null;
                                        retryLoop = true;
                                        break;
                                    }
                                    if (index > 0)
                                    {
                                        strDirName += string.Format("({0})", index);
                                    }

                                    // An existing folder with this name, for example from another
                                    // projector with the same name and group, moves on to the next
                                    // index instead of sharing the folder.
                                    if (Directory.Exists(string.Format("{0}\\{1}", di.FullName, strDirName)))
                                    {
                                        ++index;
                                        continue;
                                    }

                                    try
                                    {
                                        // Reaching this line ends the loop with diResult set to
                                        // the new folder.
                                        diResult = di.CreateSubdirectory(strDirName);
                                        retryLoop = true;
                                    }
                                    catch (IOException)
                                    {
                                        // 何かしらの理由でディレクトリが作成できなくても、とくに処理継続すること
                                        ++index;
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any non-IO failure stops trying for this projector
                                        // instead of walking through more indices.
                                        Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                                        diResult = null;
                                        retryLoop = true;
                                        break;
                                    }
                                } while (!retryLoop);

                                if (diResult == null)
                                {
                                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- CreateSubdirectory Failed.");
                                    // This continue applies to the foreach, so a projector without
                                    // its own folder also misses the config dump below, even if
                                    // the shared dump folder exists.
                                    continue;
                                }
                                Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, " - Dir[{0}]", diResult.FullName);
                            }
                            #endregion

                            #region サービスログ取得処理
                            if (settingData.ServiceInfo == true || settingData.ServiceLog == true
                                || settingData.PowerSoureLog == true || settingData.AirTemperatureLog == true)
                            {
                                Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- ServiceInfo/ServiceLog GetInfo.");
                                ESCVPnetProjectorSupportLog retSupportLog = null;

                                // The option flags are copied into locals before the lambda is
                                // built, so the worker task reads these copies rather than
                                // settingData.
                                bool getServiceInfo = settingData.ServiceInfo;
                                bool getServiceLog = settingData.ServiceLog;
                                bool getVoltageLog = settingData.PowerSoureLog;
                                bool getIntakeTempLog = settingData.AirTemperatureLog;
                                Func<CancellationToken, ESCVPnetProjectorSupportLog> asyncFuncParam = (cancel) =>
                                {
                                    ESCVPnetProjectorSupportLog ret = MonitorEngine.Engine.Communication.GetProjectorSupportLog(item, cancel,
                                        getServiceInfo, getServiceLog, getVoltageLog, getIntakeTempLog);
                                    return ret;
                                };

                                Task<ESCVPnetProjectorSupportLog> task;
                                // The fetch runs on a thread-pool task, but Wait blocks this
                                // thread until it ends. An exception inside the task comes out of
                                // Wait as an AggregateException, not an
                                // OperationCanceledException, so it gives return code -2 rather
                                // than 1.
                                task = Task.Run(() =>
                                {
                                    return asyncFuncParam(cancelToken.Token);
                                });
                                task.Wait();
                                retSupportLog = task.Result;

                                // Cancellation is checked before the result is used, so a fetch
                                // that was cut short is never written out.
                                if (cancelToken.IsCancellationRequested == true)
                                {
                                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- throw OperationCanceledException.");
                                    throw new OperationCanceledException();
                                }
                                // On any status other than Success nothing is written for this
                                // projector, but its folder created above is left in place.
                                if (retSupportLog.ResultStatus == ESCVPnetProjectorSupportLog.Status.Success)
                                {
                                    SaveLogWriteFile(diResult.FullName, item, settingData, retSupportLog);
                                }
                                else
                                {
                                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE,
                                        "- ServiceInfo/ServiceLog GetInfo Failed.");
                                }
                            }
                            #endregion

                            #region PjConfigDump取得処理
                            if (settingData.PjConfigData == true && diPjConfigDump != null)
                            {
                                Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- PjConfigDumpData.");
                                // 機種型番-プロジェクタ名-日付
                                string strSerial = item.SerialNumber;

                                // Example name: serial "X123" and projector "PJ1" at 14:05:09 on a
                                // given day give PJSERVICEDATA_X123_PJ1_<yyyyMMdd>140509.bin, with
                                // the time taken at the moment of the call.
                                string strFileName = string.Format("PJSERVICEDATA_{0}_{1}_{2}.bin", item.SerialNumber, item.Name, DateTime.Now.ToString("yyyyMMddHHmmss"));

                                // Unlike the service-log fetch, this call is not wrapped in a
                                // try/catch, so an exception here ends the whole save with return
                                // code -2.
                                MonitorEngine.Engine.LogSaveProjectorConfigDumpData(item, diPjConfigDump.FullName + "\\" + strFileName, cancelToken.Token);

                                if (cancelToken.IsCancellationRequested == true)
                                {
                                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- throw OperationCanceledException.");
                                    throw new OperationCanceledException();
                                }
                            }
                            #endregion
                        }
                    }
                }
                #endregion

                // A last check right before zipping, so cancelling during the last projector's
                // work does not produce an archive.
                if (cancelToken.IsCancellationRequested == true)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- throw OperationCanceledException.");
                    throw new OperationCanceledException();
                }

                // Only reached when every stage above finished without cancellation; the archive
                // holds the whole temporary folder, including each projector subfolder.
                Tools.DoZip(strFileTempDir, settingData.SaveLogFilePath, System.IO.Compression.CompressionLevel.Optimal);
            }
            catch (OperationCanceledException)
            {
                // 処理中断.
                retResult = 1;
                // Cancellation needs no further cleanup here because the finally block removes the
                // partly filled temporary folder.
                Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- catch OperationCanceledException.");
            }
            catch (Exception ex)
            {
                retResult = -2;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
            }
            finally
            {
                // ディレクトリが存在していた場合は削除する.
                if (di != null && di.Exists)
                {
                    // Deletes recursively, so every CSV, text and .bin file is removed once the
                    // zip exists or the save has stopped.
                    di.Delete(true);
                }
            }

            Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");
            // The end trace is logged on every path except the two early -1 returns.
            return retResult;
        }

        /// <summary>サービスログのファイル書き出し</summary>
        /// <param name="dirPath">格納先パス</param>
        /// <param name="item">対象の投影機接続情報</param>
        /// <param name="settingData">保存データ設定.</param>
        /// <param name="supportLog">Gets the SupportLog of the projector</param>
        private void SaveLogWriteFile(string dirPath, NodeItemData item,
            SaveLogWindowSetting settingData, ESCVPnetProjectorSupportLog supportLog)
        {
            // Writes up to five files into dirPath, one per selected option. Each option has its
            // own try/catch, so a failure in one file is logged and does not stop the others.
            string strTrace = "[SaveLog]";

            // BOM付UTF8で出力する.
            Encoding sjisEnc = new UTF8Encoding(true);

            #region サービスログ情報
            if (settingData.ServiceInfo == true)
            {
                string strFileItemName = "[ServiceInfo]";
                try
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                        strFileItemName);
                    string retLogText = string.Empty;
                    // The light-source type decides how the support log is formatted;
                    // ServiceInfo.txt is written only when GetLogServiceInfo returns true, and
                    // then its text comes back through the ref parameter.
                    if (supportLog.GetLogServiceInfo((ESCVPnetLightSourceType)item.LSType, ref retLogText))
                    {
                        // The false append flag overwrites any file of the same name, and the
                        // encoder declared above puts a UTF-8 byte order mark at the start.
                        StreamWriter writer = new StreamWriter(dirPath + "\\ServiceInfo.txt", false, sjisEnc);
                        writer.Write(retLogText);
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strFileItemName);
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                }
            }
            if (settingData.ServiceLog == true)
            {
                string strFileItemName = "[ServiceLog]";
                try
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                        strFileItemName);
                    string retLogText = string.Empty;
                    // Same pattern as ServiceInfo: ServiceLog.txt is created only when the log
                    // text is available for this light-source type.
                    if (supportLog.GetLogServiceLog((ESCVPnetLightSourceType)item.LSType, ref retLogText))
                    {
                        StreamWriter writer = new StreamWriter(dirPath + "\\ServiceLog.txt", false, sjisEnc);
                        writer.Write(retLogText);
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strFileItemName);
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                }
            }
            if (settingData.PowerSoureLog == true)
            {
                string strFileItemName = "[PowerSourceLog]";
                try
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                        strFileItemName);
                    // An empty voltage log writes no VoltageWarningInfo.csv at all, instead of a
                    // file with only a header.
                    if (supportLog.LogStatusMonitorAC.Count > 0)
                    {
                        string strText = string.Format("Event,Voltage{0}", Environment.NewLine);
                        foreach (var acLog in supportLog.LogStatusMonitorAC)
                        {
                            // Each event takes one row with the event in the first column; its
                            // detail values follow on rows of their own, in the Voltage column.
                            strText += acLog.Log + "," + Environment.NewLine;
                            // LogDetail is read as two-digit hexadecimal numbers. Example: "64C8"
                            // gives rows ",100" and ",200". An odd-length or non-hex string makes
                            // Substring or Convert throw, and the catch below then skips the whole
                            // file.
                            for (int num = 0; num < acLog.LogDetail.Length; num += 2)
                            {
                                int out2 = Convert.ToInt32(acLog.LogDetail.Substring(num, 2), 16);
                                strText += "," + out2.ToString() + Environment.NewLine;
                            }
                        }
                        StreamWriter writer = new StreamWriter(dirPath + "\\VoltageWarningInfo.csv", false, sjisEnc);
                        writer.Write(strText);
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strFileItemName);
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                }
            }
            if (settingData.AirTemperatureLog == true)
            {
                string strFileItemName = "[AirTemperatureLog]";
                try
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "- {0} Write.",
                        strFileItemName);
                    // The history file and the warning file share one try block, so if the history
                    // part throws, AirTempWarningInfo.csv is not written either.
                    if (supportLog.LogStatusMonitorTempHistory.Count > 0)
                    {
                        string strText = string.Format("Date,Time,Celsius,Fahrenheit,Satus{0}", Environment.NewLine);
                        foreach (var tmpLog in supportLog.LogStatusMonitorTempHistory)
                        {
                            // Each history entry becomes one CSV row;
                            // Tools.CreateAirTemperatureLogCSV turns the raw log text into the
                            // columns named in the header.
                            strText += Tools.CreateAirTemperatureLogCSV(tmpLog.Log) + Environment.NewLine;
                        }
                        StreamWriter writer = new StreamWriter(dirPath + "\\AirTempInfo.csv", false, sjisEnc);
                        writer.Write(strText);
                        writer.Close();
                    }
                    if (supportLog.LogStatusMonitorTempErrorHistory.Count > 0)
                    {
                        string strText = string.Format("Event,Time,Celsius,Fahrenheit,Status{0}", Environment.NewLine);
                        foreach (var tmpLog in supportLog.LogStatusMonitorTempErrorHistory)
                        {
                            // Each warning uses two rows: the event text after
                            // ConvertTemperatureUnitChar, padded with four empty columns to fill
                            // the five-column header, then its detail row.
                            strText += Tools.ConvertTemperatureUnitChar(tmpLog.Log) + ",,,," + Environment.NewLine;
                            strText += Tools.CreateAirTemperatureLogCSV(tmpLog.LogDetail) + Environment.NewLine;
                        }
                        StreamWriter writer = new StreamWriter(dirPath + "\\AirTempWarningInfo.csv", false, sjisEnc);
                        writer.Write(strText);
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    Tools.DebugLog(strTrace, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "- {0} Write Failed.",
                            strFileItemName);
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, strTrace, ex);
                }
            }
            #endregion
        }

        /// <summary>リスト画面の項目の幅を更新する</summary>
        public void UpdateListColumnWidth()
        {
            // Passes the column-width refresh to the detail, error and firmware-update-schedule
            // list views.
            MainViewListDetail.UpdateListColumnWidth();
            MainViewListError.UpdateListColumnWidth();
            MainViewListFWUpdateSchedule.UpdateListColumnWidth();
        }

        /// <summary>
        /// Monitoring DB writes are paused for as long as the modal options dialog is open and
        /// restarted at the end whether the dialog was accepted or not. Stopping the timer first
        /// and then running one write flushes pending data before the settings can change.
        /// </summary>
        public void ShowOptionSettingWindow(bool bShowListItem = false, OptionListItemTab.ListType listType = OptionListItemTab.ListType.DETAIL)
        {
            // メインウィンドウのデータ更新/取得の処理関連の処理を中止させる
            MonitorDBWriteTimerEnd();
            // メインウィンドウのDB更新処理を終わらせる
            MonitorDBWriteFunc();

            // When opened from a list's column settings, the dialog shows its list-item tab with
            // listType as the list being edited.
            OptionSettingWindow op = new OptionSettingWindow();

            // アラート画面で 列の設定から来た場合
            if (bShowListItem == true)
            {
                // 列の設定を表示する
                op.ListItemTab.IsSelected = true;
                // アラートの表示リストから呼ばれた処理ということを通知
                op.ListeItem.setDefaultList(listType);
            }

            op.Owner = this;
            bool? ret = op.ShowDialog();
            // Everything below runs only when the dialog returns OK; Cancel changes nothing and
            // goes straight to restarting the timer.
            if (ret == true)
            {
                op.Close();

                // 動作設定で OKボタンを押すと 状態が変わる(Env)ので
                MonitorEngine engine = MonitorEngine.engine;

                // リストの
                MainViewListDetail.UpdateListColumn(MainListViewMode.ListViewDetail);
                // All three list views rebuild their columns, because the options dialog can
                // change the column set of any of them.
                MainViewListError.UpdateListColumn(MainListViewMode.ListViewError);
                MainViewListFWUpdateSchedule.UpdateListColumn(MainListViewMode.ListViewFWUpdateSchedule);


                // 環境情報セーブ
                engine.SaveEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.AllEnvInfo);

                // スタートアップ レジストリの登録/削除の処理
                bool bStartMonitor = engine.DataMgr.EnvironmentInfo.BasicInfo.OsStartApplicationAutomaticStart;
                // The startup shortcut is named after the product name plus ".lnk"; the saved
                // auto-start flag decides whether CreateStartUp is asked to create it or remove
                // it.
                string startAppName = string.Format("{0}.lnk", App.ApplicationProductName);
                if (bStartMonitor == true)
                {
                    engine.CreateStartUp(startAppName, true);
                }
                else
                {
                    engine.CreateStartUp(startAppName, false);
                }

                // タスクトレイ常駐
                if (engine.DataMgr.EnvironmentInfo.BasicInfo.TasktrayDispFlag == true)
                {
                    // The tray icon follows the saved TasktrayDispFlag each time the options are
                    // accepted.
                    NotifyIcon.SetVisible(true);
                }
                else
                {
                    NotifyIcon.SetVisible(false);
                }

                // 環境情報の温度レベルの表示が変わった可能性があるので、プロジェクタ一覧のプロジェクタのアイコンの表示を更新させる
                foreach (var item in MonitorEngine.Engine.NodeRootItem.NodesProjector.ToList())
                {
                    // Each projector node is given the current value of the temperature-level icon
                    // option, so the group view reflects the new setting without waiting for the
                    // next poll.
                    item.IsVisibleGroupViewIconTemperature = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.MainUIDispTempLvIconDisp;
                }

                // 監視タイマー終了からの、もう一回監視処理を直接
                MonitorEngine.Engine.MonitorPollingUpdate();
            }

            //コールバックの開始 常時監視の移行
            MonitorDBWriteTimerStart();
        }

        public void ShowScheduleSettingWindow()
        {
            // The dialog receives the engine's monitored node items; the schedule tabs of open
            // property windows are refreshed afterwards whatever the dialog returned.
            ScheduleSettingWindow scheduleSetting = new ScheduleSettingWindow(MonitorEngine.Engine.MonitorNodeItems);
            scheduleSetting.Owner = this;
            bool? ret = scheduleSetting.ShowDialog();

            UpdateSchedule();
        }

        public void UpdateSchedule()
        {
            // Refreshes the schedule tab of each open property window so that it shows the current
            // schedule of its selected projector.
            for ( int i = 0 ; i < PJPropertyWindowShowList.Count ; i++ )
            {
                PJPropertyWindowShowList[i].tabSchedule.UpdateSelectItemSchedule();
            }
        }

        /// <summary>
        /// Shows at most one modeless property window per projector ID and at most 10 in total; a
        /// null item is ignored.
        /// </summary>
        public void ShowPJPropertyWindow(NodeItemData item)
        {
            if ( item == null )
            {
                return;
            }

            // 表示していたら、アクティブにさせる
            foreach (var window in PJPropertyWindowShowList)
            {
                if ( item.ID == window.SelectNodeItem.ID)
                {
                    window.Activate();
                    return;
                }
            }
            
            // This limit counts only windows still in PJPropertyWindowShowList, which the Closed
            // handler below keeps up to date.
            if ( PJPropertyWindowShowList.Count >= 10 )
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_PJPROPERTY_SHOW_MAX, MSG_BUTTON.OK, null, null); 
                return;
            }

            PJPropertyWindow PJPropertyWindow = new PJPropertyWindow(this, MonitorEngine.Engine.NodeRootItem.Nodes, item);
            // The Closed subscription is what takes the window off PJPropertyWindowShowList again,
            // so the open count goes down when the user closes it.
            PJPropertyWindow.Closed += new EventHandler(PJPropertyWindow_Closed);
            PJPropertyWindow.Owner = this;
            PJPropertyWindow.Show();

            // The window is added to the list only after Show, so a window whose constructor or
            // Show throws is never counted.
            PJPropertyWindowShowList.Add(PJPropertyWindow);
        }
        
        /// <summary>
        /// Removes the closed window from the tracking list, redraws the group view lines and
        /// brings the main window back to the front; any exception raised there is caught and
        /// dropped.
        /// </summary>
        private void PJPropertyWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                PJPropertyWindow window = sender as PJPropertyWindow;
                this.PJPropertyWindowShowList.Remove(window);

                MainViewListGroup.GroupViewUpdateLines();
                this.Activate(); 
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

        }

        /// <summary>
        /// Asks each open property window to refresh its data from its node item.
        /// </summary>
        private void PJPropertyWindow_UpdateNodeItemData()
        {
            for (int i = 0; i < PJPropertyWindowShowList.Count; i++)
            {
                PJPropertyWindowShowList[i].NodeItemDataUpdate();
            }
        }

        /// <summary>
        /// Leaving the loop right after Close matters: Close raises Closed at once, and the handler
        /// removes this window from PJPropertyWindowShowList while the list is still being
        /// enumerated.
        /// </summary>
        private void PJPropertyWindow_Close(int id)
        {
            foreach (var item in PJPropertyWindowShowList)
            {
                if( id == item.SelectNodeItem.ID)
                {
                    item.Close();
                    break;
                }
            }
        }

        /// <summary>
        /// The multi-projector dialog is modal; the group view lines are redrawn only when it
        /// returns true.
        /// </summary>
        public void ShowMultiPJPropertyWindow(List<NodeItemData> items)
        {
            MultiPJPropertyWindow multiPJPropertyWindow = new MultiPJPropertyWindow(this, items);
            multiPJPropertyWindow.Owner = this;
            bool? ret = multiPJPropertyWindow.ShowDialog();
            if (ret == true)
            {
                MainViewListGroup.GroupViewUpdateLines();
            }
        }

        /// <summary>
        /// Shows at most one temperature-graph window per projector and at most 4 in total. A
        /// window opens only if the database holds at least one temperature-history record for that
        /// projector.
        /// </summary>
        public void ShowEnvTempGraphWindow(NodeItemData item)
        {
            if (item == null)
            {
                return;
            }

            // 表示していたら、アクティブにさせる
            foreach (var window in TempGraphWindowShowList)
            {
                if (item.ID == window.item.ID)
                {
                    window.Activate();
                    return;
                }
            }

            // The same number 4 is passed into the message text, so the limit and the message must
            // be changed together.
            if (TempGraphWindowShowList.Count >= 4)
            {
                string strMessage = string.Format(Properties.Resources.LOC_MSG_TEMPERATURE_HISTORY_SHOW_MAX, 4);
                CustomMessage.Show(MSG_TYPE.INFORMATION, strMessage, MSG_BUTTON.OK, null, null);
                return;
            }

            int nDataCount = 0;
            // A failed count lookup and a count of zero both lead to the same "no data" message.
            if ((!MonitorEngine.engine.DataMgr.GetTemperatureHistoryCount(item.ID, ref nDataCount))
                || (nDataCount <= 0))
            {
                CustomMessage.Show(MSG_TYPE.INFORMATION, Properties.Resources.LOC_MSG_TEMPERATURE_HISTORY_DATA_NONE, MSG_BUTTON.OK, null, null);
                return;
            }
            TemperatureGraphWindow TempWindow = new TemperatureGraphWindow(this, item);
            // As with property windows, the Closed handler takes the window off
            // TempGraphWindowShowList so that the limit of 4 counts only windows still open.
            TempWindow.Closed += new EventHandler(TemperatureGraphWindow_Closed);
            TempWindow.Owner = this;
            TempWindow.Show();

            TempGraphWindowShowList.Add(TempWindow);
            return;
        }

        /// <summary>
        /// Removes the closed graph window from the tracking list and reactivates the main window;
        /// exceptions are caught and dropped.
        /// </summary>
        private void TemperatureGraphWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                TemperatureGraphWindow window = sender as TemperatureGraphWindow;
                this.TempGraphWindowShowList.Remove(window);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

        }

        /// <summary>
        /// Closes the graph window for the given projector ID; the break stops enumeration before
        /// the Closed handler's removal from TempGraphWindowShowList can affect the loop.
        /// </summary>
        private void TemperatureGraphWindow_Close(int id)
        {
            foreach (var item in TempGraphWindowShowList)
            {
                if (id == item.item.ID)
                {
                    item.Close();
                    break;
                }
            }
        }
    }
}
