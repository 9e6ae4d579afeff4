/*
 * Runs the application's startup sequence and holds process-wide settings that other code reads
 * through the App object. Startup parses the debug command-line options into flags first. It then
 * sets the interface culture from the installer's registry value, and claims a global named mutex
 * so only one copy runs. Next it refuses to start while the updater's mutex or the older version's
 * mutex exists, and verifies that the bundled assemblies sit beside the executable before building
 * the main window. The mutex handles live in static fields so that the Exit handler can release
 * them on every shutdown path.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data;
using GaldaLix.View;
using GaldaLix.View.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace GaldaLix
{
	/// <summary>
	/// App.xaml の相互作用ロジック
	/// </summary>
	public partial class App : System.Windows.Application
	{
        /// <summary>
        /// アプリケーション製品名
        /// </summary>
        public const String ApplicationProductName = "Mivolix Projector Management";

        /// <summary>
        /// アプリケーション製品コード
        /// </summary>
        public const String ApplicationProductCode = "EPM";

        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public const String ApplicationProductVersion = "552";

        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public const String ApplicationVer = "Ver.5.52";

        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public const String ApplicationVersion = "Version 5.52";

        /// <summary>
        /// アプリケーションデータベース製品名
        /// </summary>
        public const String ApplicationDataBaseProductName = "Mivolix Projector Management Ver.5.52";

        /// <summary>
        /// アプリケーションデータベースバージョン
        /// </summary>
        public const Int32 ApplicationDataBaseVersion = 1;

        /// <summary>
        /// アプリケーションデータフォルダ名
        /// </summary>
        private const String ApplicationDataMIVOLIXFolder = "IXVOMEX MIVOLIX CORPORATION";

        /// <summary>
        /// アプリケーションデータフォルダ名
        /// </summary>
        private const String ApplicationDataMon5Folder = "Mivolix Projector Management";

        /// <summary>
        /// ファームウェアファイルフォルダ名
        /// </summary>
        private const String FirmwareFileFolder = "Projector Firmware";

        /// <summary>
        /// OxyPlot.dllファイル名
        /// </summary>
        private const String OxyPlotDllFileName = "OxyPlot.dll";

        /// <summary>
        /// OxyPlot.Wpf.dllファイル名
        /// </summary>
        private const String OxyPlotWpfDllFileName = "OxyPlot.Wpf.dll";

        /// <summary>
        /// Xceed.Wpf.Toolkit.dllファイル名
        /// </summary>
        private const String XceedWpfToolkitName = "Xceed.Wpf.Toolkit.dll";

        /// <summary>
        /// アプリケーション名
        /// </summary>
        public const String ApplicationName = "EPRJ_Management";

        /// <summary>
        /// アプリケーションファイル名
        /// </summary>
        private const String ApplicationFileName = "EPRJ_Management.exe";

        /// <summary>
        /// 設定ファイル名
        /// </summary>
        private const String ConfigFileName = "EPRJ_Management.exe.config";

        /// <summary>
        /// コマンドラインオプション：ローカライズメッセージ表示
        /// </summary>
        private const String CommandShowLocalizeMessage = "/DebugMsg";

        /// <summary>
        /// コマンドラインオプション：デバッグログ出力
        /// </summary>
        private const String CommandOutputLog = "/DebugLog";

        /// <summary>
        /// コマンドラインオプション：SQL Server最大メモリ値設定
        /// </summary>
        private const String CommandSqlSvrMaxMem = "/SetSqlSvrMaxMem";

        /// <summary>
        /// コマンドラインオプション：ファームウェア更新時接続Webサーバ
        /// </summary>
        private const String CommandFwUpdateWebServer = "/FwUpdateWebServer";

        /// <summary>
        /// アプリケーションパスワード入力最大文字数
        /// </summary>
        public const int Def_ApplicationPassword_Input_MaxCount = 16;

        /// <summary>
        /// Called with SW_SHOWNORMAL to restore and show the window of an already running copy
        /// before it is brought to the foreground.
        /// </summary>
        [DllImport("User32.dll")]
        static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        /// <summary>
        /// フォアグラウンド変更ロックのタイムアウト時間を取得
        /// </summary>
        public const int SPI_GETFOREGROUNDLOCKTIMEOUT = 0x00002000;

        /// <summary>
        /// フォアグラウンド変更ロックのタイムアウト時間を設定
        /// </summary>
        public const int SPI_SETFOREGROUNDLOCKTIMEOUT = 0x00002001;

        /// <summary>
        /// Win32 show command that activates the window and restores it from a minimized or
        /// maximized state.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// 言語
        /// </summary>
        public static GaldaLix.Common.Localize.LanguageID LanguageID = GaldaLix.Common.Localize.LanguageID.English;

        /// <summary>
        /// ローカライズメッセージID
        /// </summary>
        public String LocalizeMessageID = String.Empty;

        /// <summary>
        /// ローカライズメッセージを表示する/しないフラグ
        /// </summary>
        public Boolean LocalizeMessageShowFlg = false;

        /// <summary>
        /// デバッグログを出力する/しないフラグ
        /// </summary>
        public Boolean DebugLogOutputFlg = false;

        /// <summary>
        /// SQL Server最大メモリ値設定する/しないフラグ
        /// </summary>
        public Boolean SQLServerMaxMemorySizeSetFlg = false;

        /// <summary>
        /// SQL Server最大メモリ値
        /// </summary>
        public Int32 SQLServerMaxMemorySize = 0;

        /// <summary>
        /// Static so the Mutex object is not garbage collected while the app runs; the handle, and
        /// this process's ownership of the single-instance mutex, last until Application_Exit.
        /// </summary>
        private static Mutex mutexV500 = null;

        /// <summary>
        /// Holding this handle open keeps the older version's mutex name in existence until exit or
        /// an early shutdown closes it.
        /// </summary>
        private static Mutex mutexV400 = null;

        /// <summary>
        /// Updaterプロセス間相互共有オブジェクト
        /// </summary>
        private static Mutex mutexUpdater = null;

        /// <summary>
        /// アプリケーションGUID
        /// </summary>
        public const String GuidMonitorV500 = "{0E022D9D-9E22-4044-94E0-4DC38239B564}";

        /// <summary>
        /// アプリケーション起動Mutex名
        /// </summary>
        private const String MutexMonitorV500 = "Global\\MIVOLIX_MODULE_SINGLE" + GuidMonitorV500;

        /// <summary>
        /// アプリケーション起動Mutex名
        /// </summary>
        private const String ModuleNameMonitorV400 = "EMPMonitor";

        /// <summary>
        /// UpdaterモジュールMutex
        /// </summary>
        private const String MutexUpdater = "Global\\MIVOLIX_MODULE_SINGLE{D920EB1D-3FA8-4a9a-B393-75A7FE65A9EE}";

        /// <summary>
        /// フォントファミリ
        /// </summary>
        private String uiFontFamilyName = null;

        /// <summary>
        /// アプリケーションデータフォルダ名
        /// </summary>
        private String monitor5AppDataFolder = null;

        /// <summary>
        /// フォントファミリ
        /// </summary>
        public String UIFontFamilyName
        {
            get
            {
                return uiFontFamilyName;
            }
            set
            {
                uiFontFamilyName = value;
            }
        }


        /// <summary>
        /// アプリケーションデータフォルダ名
        /// </summary>
        public String Monitor5AppDataFolder
        {
            // Lazily built and cached, so only the first successful call does the path work; later
            // calls return the stored string.
            get
            {
                try
                {
                    if (String.IsNullOrEmpty(monitor5AppDataFolder))
                    {
                        // Gives "<CommonApplicationData>\<company folder>\<product folder>", which
                        // on a usual Windows install sits under the ProgramData folder and is
                        // shared by all users.
                        monitor5AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                              + "\\" + ApplicationDataMIVOLIXFolder
                                              + "\\" + ApplicationDataMon5Folder;
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
                return monitor5AppDataFolder;
            }
        }

        /// <summary>
        /// ファームウェアファイルフォルダ名
        /// </summary>
        private String fwFileFolder = null;

        /// <summary>
        /// ファームウェアファイルフォルダ名
        /// </summary>
        public String FWFileFolder
        {
            // Same lazy caching as Monitor5AppDataFolder, but it points at a firmware folder that
            // sits beside the product folder under the same company folder.
            get
            {
                try
                {
                    if (String.IsNullOrEmpty(fwFileFolder))
                    {
                        fwFileFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                     + "\\" + ApplicationDataMIVOLIXFolder
                                     + "\\" + FirmwareFileFolder;
                    }
                }
                catch (Exception)
                {
                }
                return fwFileFolder;
            }
        }

        /// <summary>
        /// ファームウェアファイルフォルダ作成
        /// </summary>
        public void CreateFWFileFolder()
        {
            // Every failure, such as missing rights, is swallowed, so callers cannot assume the
            // folder exists after this returns.
            try
            {
                String fwFileFolder = FWFileFolder;
                if (!Directory.Exists(fwFileFolder))
                {
                    // CreateDirectory also creates any missing parent folders, so the company
                    // folder need not exist beforehand.
                    Directory.CreateDirectory(fwFileFolder);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ファームウェアファイル更新時接続Webサーバ
        /// </summary>
        public static int FWUpdateWebConnectServer = -1;

        public static String GetExeFolderPath()
        {
            // The location of the executing assembly is this executable, so the result is the
            // install folder in which the required modules are looked up.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// インストールモジュールリスト
        /// </summary>
        private static List<String> moduleNameList = null;

        private static void InitModuleNameList()
        {
            // Rebuilt from scratch on every call, so repeated checks never collect duplicate
            // entries.
            moduleNameList = new List<string>();

            moduleNameList.Add(GaldaLix.Model.MonitorLibraryCommon.CommonDllFileName);
            moduleNameList.Add(GaldaLix.Model.MonitorEngine.MkSCModuleName);
            moduleNameList.Add(OxyPlotDllFileName);
            moduleNameList.Add(OxyPlotWpfDllFileName);
            moduleNameList.Add(XceedWpfToolkitName);
        }

        private static Boolean CheckInstallModule()
        {
            try
            {
                String folderPath = GetExeFolderPath();

                InitModuleNameList();

                foreach(String fileName in moduleNameList)
                {
                    // For example, an install folder of "C:\App" gives "C:\App\OxyPlot.dll"; the
                    // first missing file ends the check with false.
                    if(!File.Exists(folderPath + "\\" + fileName))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any error while reading the path or probing files counts as a failed check, so
                // startup shows the reinstall message and shuts down.
                return false;
            }
        }

        /// <summary>
        /// アプリケーション起動時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            GaldaLix.Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_INFO,
                                                "Application Starting...", "Application_Startup");

            try
            {
                #region コマンドラインオプションチェック
                // Options are matched case-insensitively, and those that take a value consume the
                // next argument by advancing i. For example, "/DebugMsg 123 /debuglog" sets
                // LocalizeMessageID to "123", skips "123", and then turns on DebugLogOutputFlg.
                // Arguments that match no option are ignored.
                for (Int32 i = 0; i < e.Args.Count(); i++)
                {
                    String arg = e.Args[i];
                    if (arg.Equals(App.CommandShowLocalizeMessage, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            LocalizeMessageShowFlg = true;
                            // When "/DebugMsg" is the last argument, reading i + 1 throws
                            // IndexOutOfRangeException, and the catch below clears both the flag
                            // and the ID.
                            LocalizeMessageID = e.Args[i + 1];
                            i++;
                        }
                        catch
                        {
                            LocalizeMessageShowFlg = false;
                            LocalizeMessageID = String.Empty;
                        }
                    }
                    else if (arg.Equals(App.CommandOutputLog, StringComparison.OrdinalIgnoreCase))
                    {
                        DebugLogOutputFlg = true;
                    }
                    else if (arg.Equals(App.CommandSqlSvrMaxMem, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            SQLServerMaxMemorySizeSetFlg = true;
                            String size = e.Args[i + 1];
                            // For "/SetSqlSvrMaxMem abc", Parse throws, so the flag and size are
                            // reset to false and 0. Because i is not advanced, "abc" is then
                            // tested as an option of its own and matches nothing.
                            SQLServerMaxMemorySize = Int32.Parse(size);
                            i++;
                        }
                        catch
                        {
                            SQLServerMaxMemorySizeSetFlg = false;
                            SQLServerMaxMemorySize = 0;
                        }
                    }
                    else if (arg.Equals(App.CommandFwUpdateWebServer, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // -1 stays the "not given" value. It remains -1 when the value is
                            // missing or is not an integer, and i is then not advanced.
                            FWUpdateWebConnectServer = int.Parse(e.Args[i + 1]);
                            i++;
                        }
                        catch
                        {
                            FWUpdateWebConnectServer = -1;
                        }
                    }
                }
                #endregion

                #region 言語ID取得
                RegistryMgr regMgr = null;
                // 64bitアプリケーションから実行されているとき
                // 32bitアプリケーションの情報を取得する場合は32bit側からアクセスしなければならない
                if (System.Environment.Is64BitProcess == true)
                {
                    regMgr = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Registry32);
                }
                else
                {
                    regMgr = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Default);
                }

                // Reads the "Language" DWORD from the uninstall key and falls back to 0 when the
                // value is absent. The result replaces the English default held in LanguageID.
                LanguageID = GaldaLix.Common.Localize.ParseUnInstallLanguID(regMgr.GetIntValue( RegistryMgr.MonitorUninstallInfoKey, "Language", 0));

                // Must run before any CustomMessage below, because those error texts are taken
                // from Resources and would otherwise appear in the default culture.
                GaldaLix.Properties.Resources.Culture = System.Globalization.CultureInfo.GetCultureInfo( GaldaLix.Common.Localize.LanguageIdentifier( LanguageID));
                #endregion

                #region アプリケーション二重起動チェック
                // アプリケーションミューテックスチェック
                bool isCreated;
                // The "Global\" prefix makes the name visible across all logon sessions. isCreated
                // is false when another process already created it, which means a copy is running.
                mutexV500 = new Mutex(false, MutexMonitorV500, out isCreated);
                bool isAccessEnabled = false;
                if (isCreated == true)
                {
                    // Timeout 0 takes ownership at once without blocking. Ownership belongs to the
                    // UI thread, which is why Application_Exit, on the same thread, can call
                    // ReleaseMutex.
                    isAccessEnabled = mutexV500.WaitOne(0,false);   // アクセス可能状態にして制御を戻す
                }
                if (!isAccessEnabled || !isCreated)
                {
                    GaldaLix.Common.Tools.DebugLog( LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_INFO,
                                                        "Application Mutex Error!!!", "Application_Startup");

                    // Every other process with this executable's name is brought to the front, so
                    // launching a second copy surfaces the first instead of silently exiting.
                    Process cur = Process.GetCurrentProcess();
                    foreach( Process p in Process.GetProcessesByName( cur.ProcessName))
                    {
                        if( p.Id != cur.Id)
                        {
                            //
                            // 前面に出す
                            //
                            ShowWindow(p.MainWindowHandle, SW_SHOWNORMAL);
                            SetForegroundWindow(p.MainWindowHandle);
                        }
                    }
                    if (isAccessEnabled)
                    {
                        mutexV500.ReleaseMutex();
                    }
                    mutexV500.Close();
                    // Set to null so that the Exit event raised by Shutdown does not release a
                    // mutex this process never owned.
                    mutexV500 = null;
                    Shutdown();
                    return;
                }

                #region V400アプリチェック

                bool confV400Check = false;
                // Only null is tested, so any value for this key in the .config appSettings, even
                // an empty one, turns off the older-version check.
                String v400Check = System.Configuration.ConfigurationManager.AppSettings["Debug.V400MutexCheck.Disabled"];
                if (v400Check == null)
                {
                    isCreated = false;
                    // The older version's name has no "Global\" prefix, so only an instance in the
                    // same session is detected. If the name already exists, isCreated is false and
                    // the refusal waits until after the updater check.
                    mutexV400 = new Mutex(false, ModuleNameMonitorV400, out isCreated);
                    if (!isCreated)
                    {
                        confV400Check = true;
                    }
                }
                #endregion

                #region Updaterチェック
                bool isOpenedUpdater = false;
                try
                {
                    // アプリケーションが起動していたら取得できます。
                    // アプリケーションが起動してなかった場合や、フォルダを置くだけでは取得できません。
                    if (Mutex.TryOpenExisting(MutexUpdater, out mutexUpdater))
                    {
                        // アプリケーションが起動していました。
                        isOpenedUpdater = true;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // アクセス権がない
                    // Updaterが別のユーザで動いている可能性があるので、このままにしておく
                    isOpenedUpdater = true;
                }
                // The updater check comes before the older-version check, so when both are running
                // only the updater message appears.
                if(isOpenedUpdater == true)
                {
                    // アプリケーションが起動していました。
                    CustomMessage.Show( MSG_TYPE.ERROR, GaldaLix.Properties.Resources.LOC_MSG_APP_RUNNING_ENWU, MSG_BUTTON.OK, null, null);

                    // Non-null only when TryOpenExisting succeeded; after
                    // UnauthorizedAccessException the handle stays null and nothing is closed.
                    if (mutexUpdater != null)
                    {
                        mutexUpdater.Close();
                        mutexUpdater = null;
                    }
                    if (mutexV400 != null)
                    {
                        mutexV400.Close();
                        mutexV400 = null;
                    }
                    // mutexV500 is left set here, so the Exit handler raised by Shutdown releases
                    // and closes it.
                    Shutdown();
                    return;
                }
                #endregion

                // EasyMP Monitor Ver4実行チェック
                if (confV400Check)
                {
                    // EasyMP Monitor Ver4が実行中
                    CustomMessage.Show( MSG_TYPE.ERROR, GaldaLix.Properties.Resources.LOC_MSG_APP_RUNNING_OLD_MONITOR, MSG_BUTTON.OK, null, null);

                    // confV400Check is only set after mutexV400 was created, so the handle is
                    // never null on this path.
                    mutexV400.Close();
                    mutexV400 = null;
                    Shutdown();
                    return;
                }

                if (mutexUpdater != null)
                {
                    mutexUpdater.Close();
                    mutexUpdater = null;
                }
                #endregion

                #region モジュールチェック
                // Runs after all instance checks, so a broken install is reported only by the copy
                // that actually owns the single-instance mutex.
                if (!CheckInstallModule())
                {
                    CustomMessage.Show( MSG_TYPE.ERROR, GaldaLix.Properties.Resources.LOC_MSG_APP_NEEDEDFILE_NOTFOUND_REINSTALL, MSG_BUTTON.OK, null, null);

                    if (mutexV500 != null)
                    {
                        // This copy owns the mutex at this point. Releasing it before closing lets
                        // the next launch acquire it, and the null assignment keeps Exit from
                        // releasing it twice.
                        mutexV500.ReleaseMutex();
                        mutexV500.Close();
                        mutexV500 = null;
                    }
                    if (mutexV400 != null)
                    {
                        mutexV400.Close();
                        mutexV400 = null;
                    }
                    if (mutexUpdater != null)
                    {
                        mutexUpdater.Close();
                        mutexUpdater = null;
                    }
                    Shutdown();
                    return;
                }
                #endregion

                #region メインウィンドウ起動
                // The window is constructed even when it will not be shown. It is shown only if
                // its ApplicationExitFlag is still false after construction.
                MainWindow mainWindow = new MainWindow();
                GaldaLix.Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_INFO,
                                                    "Application Start Success!", "Application_Startup");
                if (!mainWindow.ApplicationExitFlag)
                {
                    mainWindow.Show();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is logged here, and the three mutex handles are
                // then closed and cleared.
                GaldaLix.Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR,
                                                        "Exception Error!!(" + ex.ToString() + "))", "Application_Startup");

                if (mutexV400 != null)
                {
                    mutexV400.Close();
                    mutexV400 = null;
                }
                if (mutexV500 != null)
                {
                    mutexV500.ReleaseMutex();
                    mutexV500.Close();
                    mutexV500 = null;
                }
                if (mutexUpdater != null)
                {
                    mutexUpdater.Close();
                    mutexUpdater = null;
                }
                Shutdown();
            }
        }

        /// <summary>
        /// アプリケーションアクティブ変更イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Activated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// アプリケーション終了時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Runs for a normal close and for every Shutdown call made during startup. Fields
            // already set to null on an early-exit path are skipped, so each handle is released
            // and closed only once.
            if (mutexV500 != null)
            {
                mutexV500.ReleaseMutex();
                mutexV500.Close();
            }
            if (mutexV400 != null)
            {
                mutexV400.Close();
            }
            GaldaLix.Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_INFO,
                                                "Application End Success!", "Application_Exit");
        }
    }
}
