/*
 * Opens the file or folder picker that suits the calling screen and returns the chosen path
 * through a ref parameter. ShowFileFolderDialog first turns the incoming path into a start
 * directory, falling back to the remembered last dialog path. It then sends file callers to
 * ShowFileDialog and folder callers to ShowFolderDialog. Each helper builds its dialog from the
 * caller value, shows it modally and writes the selection back into path only on success. After a
 * successful pick, the shared LastFileDialogPath in the engine's environment data is updated, so
 * the next dialog opens where the last one ended.
 */
using GaldaLix.Common;
using GaldaLix.Model;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.Properties;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

namespace GaldaLix.View.Common
{
    class DispFileFolderDialog
    {
        /// <summary>
        /// The caller value alone decides both the dialog kind (open, save or folder) and the file
        /// filter. A new caller needs a case here and in the matching helper, or it falls into a
        /// default branch and gets false.
        /// </summary>
        public enum CallerWindow
        {
            PJPropertyUsageTab = 0,
            PJPropertyErrorTab = 1,
            SaveLogWindow = 2,
            MessageBroadcastFile = 3,
            MessageBroadcastFolder = 4,
            OptionCommonTab = 5,
            FWFile = 6,
            ConfigFile = 7,
            TemperatureInfo = 8,
            iProProfile = 9,
            AndroidLog = 10,
        }

        /// <summary>
        /// Returns true only when the user confirms a selection. The path is normalised before any
        /// dialog opens, so the caller's variable may change even when false comes back. An
        /// existing file path becomes its parent folder, and a path that is neither a file nor a
        /// folder becomes the last dialog path.
        /// </summary>
        public static bool ShowFileFolderDialog(CallerWindow caller, ref string path, string defaultFileName = "")
        {
            bool status = false;

            try
            {
                // Set the current directory to the target.
                if (File.Exists(path))
                {
                    // Example: an existing Logs\run.csv becomes Logs, so the dialog starts in the
                    // file's own folder.
                    path = Directory.GetParent(path).FullName;
                }
                else if (!Directory.Exists(path))
                {
                    // The remembered path may no longer exist either; the helpers test it again
                    // and then fall back to the Documents folder.
                    path = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.LastFileDialogPath;
                }

                switch (caller)
                {
                    // File
                    case CallerWindow.PJPropertyUsageTab:
                    case CallerWindow.PJPropertyErrorTab:
                    case CallerWindow.SaveLogWindow:
                    case CallerWindow.MessageBroadcastFile:
                    case CallerWindow.OptionCommonTab:
                    case CallerWindow.FWFile:
                    case CallerWindow.TemperatureInfo:
                    case CallerWindow.iProProfile:
                        // For file dialogs the remembered path is the directory of the chosen
                        // file, while the folder branch below remembers the chosen folder itself.
                        status = ShowFileDialog(caller, ref path, defaultFileName);
                        if(status)
                        {
                            MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.LastFileDialogPath = Path.GetDirectoryName(path);
                        }
                        break;
                    // Folder
                    case CallerWindow.MessageBroadcastFolder:
                    case CallerWindow.ConfigFile:
                    case CallerWindow.AndroidLog:
                        status = ShowFolderDialog(caller, ref path);
                        if (status)
                        {
                            MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.LastFileDialogPath = path;
                        }
                        break;
                    // An enum value without a case, including a cast integer outside the defined
                    // range, is logged and rejected before any dialog opens.
                    default:
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "Caller window is unexpected!", "ShowFileFolderDialog");
                        return false;
                }
            }
            catch (Exception e)
            {
                // Errors from the file system checks, the engine data access or the helpers end
                // here. The method then reports false, and path keeps whatever normalisation
                // already did to it.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "ShowFileFolderDialog", e);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Show the file dialog.
        /// </summary>
        /// <param name="caller">
        /// Window class the call comes from.
        /// </param>
        private static bool ShowFileDialog(CallerWindow caller, ref string path, string defaultFileName = "")
        {
            bool status = false;

            try
            {
                // The switch creates exactly one of these two dialogs: a Microsoft.Win32 open
                // dialog for picking an existing file, or a Windows Forms save dialog for naming a
                // target. Each later step tests both for null and acts on whichever one exists.
                string fileFilter = string.Empty;
                Microsoft.Win32.FileDialog msOpenFileDlg = null;
                Forms.FileDialog msSaveFileDlg = null;

                // Settings
                switch (caller)
                {
                    // CSV file
                    case CallerWindow.PJPropertyUsageTab:
                    case CallerWindow.PJPropertyErrorTab:
                        // Filter strings are label|pattern pairs; the list then shows only files
                        // matching the pattern of the selected entry.
                        fileFilter = "CSV|*.csv";
                        msSaveFileDlg = new Forms.SaveFileDialog
                        {
                            Filter = fileFilter,
                        };
                        msSaveFileDlg.FileName = defaultFileName;
                        break;
                    // ZIP file
                    case CallerWindow.SaveLogWindow:
                        fileFilter = "ZIP|*.zip";
                        msSaveFileDlg = new Forms.SaveFileDialog
                        {
                            Filter = fileFilter,
                        };
                        msSaveFileDlg.FileName = defaultFileName;
                        break;
                    // Jpeg file
                    case CallerWindow.MessageBroadcastFile:
                        // Semicolons join several patterns in one entry, so both .JPG and .JPEG
                        // files are listed.
                        fileFilter = "Jpeg|*.JPG;*.JPEG";
                        msOpenFileDlg = new OpenFileDialog
                        {
                            Filter = fileFilter,
                        };
                        break;
                    // ZIP file
                    case CallerWindow.OptionCommonTab:
                        fileFilter = "ZIP|*.zip";
                        msSaveFileDlg = new Forms.SaveFileDialog
                        {
                            Filter = fileFilter,
                        };
                        // With DefaultExt set, a name typed without an extension gets .zip
                        // appended when the dialog closes.
                        msSaveFileDlg.DefaultExt = ".zip";
                        msSaveFileDlg.FileName = defaultFileName;
                        break;
                    // FW file
                    case CallerWindow.FWFile:
                        // Two entries with localized labels, so the user switches between listing
                        // .bin and .zip files with the file type selector.
                        fileFilter = Resources.LOC_PROJECTOR_FIRMWARE_AND_CONFIGURATION_DATA + "|*.bin|"
                                     + Resources.LOC_SMARTDEVICE_FIRMWARE + "|*.zip";
                        msOpenFileDlg = new OpenFileDialog
                        {
                            Filter = fileFilter,
                        };
                        break;
                    // BIN File
                    case CallerWindow.ConfigFile:
                        fileFilter = "BIN|*.bin";
                        msSaveFileDlg = new Forms.SaveFileDialog
                        {
                            Filter = fileFilter,
                        };
                        msSaveFileDlg.DefaultExt = ".bin";
                        msSaveFileDlg.FileName = defaultFileName;
                        break;
                    case CallerWindow.TemperatureInfo:
                        fileFilter = "CSV|*.csv";
                        msSaveFileDlg = new Forms.SaveFileDialog
                        {
                            Filter = fileFilter,
                        };
                        msSaveFileDlg.DefaultExt = ".csv";
                        msSaveFileDlg.FileName = defaultFileName;
                        break;
                    case CallerWindow.iProProfile:
                        fileFilter = "Mivolix iProjection Profile|*.mplist";
                        msSaveFileDlg = new Forms.SaveFileDialog
                        {
                            Filter = fileFilter,
                        };
                        msSaveFileDlg.FileName = defaultFileName;
                        break;
                    default:
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "Caller window is unexpected!", "ShowFileDialog");
                        return false;
                }

                // Set initial settings
                if (Directory.Exists(path))
                {
                    if (msSaveFileDlg != null)
                    {
                        msSaveFileDlg.InitialDirectory = path;
                    }

                    if (msOpenFileDlg != null)
                    {
                        msOpenFileDlg.InitialDirectory = path;
                    }
                }
                else
                {
                    if (msSaveFileDlg != null)
                    {
                        msSaveFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }

                    if (msOpenFileDlg != null)
                    {
                        msOpenFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }

                // Open file dialog.
                if (msOpenFileDlg != null)
                {
                    // The WPF dialog returns a nullable bool, and Value is true only when the user
                    // pressed Open.
                    status = msOpenFileDlg.ShowDialog().Value;
                }

                // Save file dialog.
                if (msSaveFileDlg != null)
                {
                    Forms.DialogResult result = msSaveFileDlg.ShowDialog();

                    // Both OK and Yes count as a confirmed save; any other result, such as Cancel,
                    // gives false.
                    if (result == Forms.DialogResult.OK || result == Forms.DialogResult.Yes)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }

                // Return pathname of selected file.
                if (status)
                {
                    if (msSaveFileDlg != null)
                    {
                        path = msSaveFileDlg.FileName;
                    }

                    if (msOpenFileDlg != null)
                    {
                        path = msOpenFileDlg.FileName;
                    }
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "ShowFileDialog", e);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Show the folder dialog.
        /// </summary>
        /// <param name="caller">
        /// Window class the call comes from.
        /// (only MessageBroadcastFolder, ConfigFile or AndroidLog)
        /// </param>
        private static bool ShowFolderDialog(CallerWindow caller, ref string path)
        {
            bool status = false;

            try
            {
                // Starts with the desktop as root and Documents preselected, and offers no button
                // for creating new folders.
                Forms.FolderBrowserDialog msFolderDlg = null;
                switch (caller)
                {
                    case CallerWindow.MessageBroadcastFolder:
                    case CallerWindow.ConfigFile:
                    case CallerWindow.AndroidLog:
                        // Folder
                        msFolderDlg = new Forms.FolderBrowserDialog
                        {
                            RootFolder = Environment.SpecialFolder.Desktop,
                            SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                            ShowNewFolderButton = false,
                        };
                        break;
                    default:
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "Caller window is unexpected!", "ShowFolderDialog");
                        return false;
                }

                // Set initial settings
                if (Directory.Exists(path))
                {
                    // An existing incoming path replaces the Documents default as the preselected
                    // folder.
                    msFolderDlg.SelectedPath = path;
                }

                // Open folder dialog.
                if (msFolderDlg.ShowDialog() == Forms.DialogResult.OK)
                {
                    // Only OK is accepted here, unlike the save dialog, which also accepts Yes. On
                    // cancel, path keeps the start directory it came in with.
                    path = msFolderDlg.SelectedPath;
                    status = true;
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "ShowFoloderDialog", e);
                status = false;
            }

            return status;
        }
    }
}
