/*
 * Displays a temperature history chart for one monitored node and lets the user zoom, switch the
 * temperature unit and save the data as CSV. The constructor wires the window events and creates a
 * TemperatureGraphViewModel for the node. It then seeds the model's unit from the shared
 * environment setting and installs the plot model and controller that the view model builds.
 * Button and combo box handlers forward to the view model, and the unit combo box also writes the
 * choice back to the shared setting. On closing, the view model is uninitialized under a wait
 * cursor, and a window-procedure hook closes the window on Escape.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

using GaldaLix.Common;
using GaldaLix.Model;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

using RP = GaldaLix.Properties.Resources;


namespace GaldaLix.View
{
    public partial class TemperatureGraphWindow : Window
    {
        TemperatureGraphViewModel viewModel;
        /// <summary>
        /// The node whose history is shown; the save handler builds the default file name from its
        /// name and parent.
        /// </summary>
        public NodeItemData item;
        
        public TemperatureGraphWindow(Window main, NodeItemData item)
        {
            this.InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            // Windowイベント購読
            this.SourceInitialized += this.Window_SourceInitialized;
            this.Closing += this.TemperatureGraphWindow_Closing;
            this.Closed += this.Window_Close;
            this.item = item;

            viewModel = new TemperatureGraphViewModel(item);
            // The unit is seeded before the DataContext is set, so the first binding already shows
            // the stored unit.
            viewModel.TemperatureUnitInt = (int)Engine.DataMgr.EnvironmentInfo.BasicInfo.TemperatureUnit;
            this.DataContext = viewModel;
            // The plot's model and controller both come from the view model, which owns the chart
            // data and interaction.
            this.plot.Model = viewModel.InitPlotModel();
            this.plot.Controller = viewModel.InitPlotController();
        }

        #region Windowイベント

        /// <summary>
        /// The window handle first exists at this point, which both hiding the minimize button and
        /// attaching the hook need.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            WindowBase.HideSystemButtonMinimize(this);
            AttachWndProc();
        }

        private void TemperatureGraphWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Exceptions from UnInit are swallowed so that closing goes on, and the finally
                // block always restores the cursor.
                viewModel.UnInit();
            }
            catch
            {
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void Window_Close(object sender, EventArgs e)
        {
            
        }
        #endregion

        #region ユーザー操作動作

        private void ClickSaveButton(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = string.Empty;
                string folderName = item.Name;
                // The parent name is appended only for group parents. For example, node "PJ-1" in
                // group "Hall" gives "PJ-1(Hall)_TempHistory.csv".
                if (item.Parent != null && item.Parent.Kind == Model.Data.info.MonitorItemKind.Group)
                {
                    folderName += string.Format("({0})", item.ParentName);
                }

                string name = string.Format("{0}_TempHistory.csv", folderName);

                // Passes the file name as the suggested default. On confirmation, path is filled
                // through ref and the save runs.
                if (DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.TemperatureInfo, ref path, name))
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        // A save failure is swallowed here, and the outer catch logs only errors
                        // from building the name or showing the dialog.
                        this.viewModel.SaveData(path);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", ex.ToString()));
            }
        }

        private void ClickDecreaseButton(object sender, RoutedEventArgs e)
        {
            this.viewModel.Shrinking();
        }

        private void ClickIncreaseButton(object sender, RoutedEventArgs e)
        {
            this.viewModel.Expanding();
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores selection changes raised before the window has loaded, so only the user's
            // later choices are written to the shared setting.
            if (!this.IsLoaded)
                return;

            // The combo box is bound to an int, which is cast back to the unit enum before it is
            // stored.
            Engine.DataMgr.EnvironmentInfo.BasicInfo.TemperatureUnit = (TemperatureGraphViewModel.TemperatureUnit)this.viewModel.TemperatureUnitInt;
            this.viewModel.TemperatureModeChange();
        }
        #endregion

        #region WndProc

        private void AttachWndProc()
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            // Runs from SourceInitialized, where FromHwnd can find the source for the handle.
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // ESC
            if (msg == 0x0100 && wParam.ToInt32() == 0x1B) // WM_KEYDOWN  VK_ESCAPE
            {
                // Marking Escape handled keeps default processing from seeing it, and the window
                // closes itself, which runs the Closing cleanup.
                handled = true;
                this.Close();
            }

            return IntPtr.Zero;
        }

        #endregion

        /// <summary>
        /// The fields follow the order of the Win32 WINDOWPOS structure, and a C# struct keeps that
        /// order by default.
        /// </summary>
        internal struct WINDOWPOSPARAMS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int flags;
        }
    }
}
