/*
 * Recomputes the enabled and checked states of the main window's menu items whenever a submenu
 * opens, applies and lifts the application lock, places nodes on the group view grid, and drives
 * the firmware update schedule actions (registration, editing, removal and cancellation). Most
 * decisions read shared state on NodeMgr.Engine, such as the lock flag in DataMgr's environment
 * info and the monitor schedule setting, and write the results into ViewModel properties that the
 * menus use. A schedule action first filters the selected items, then gathers confirmation or
 * input through modal dialogs and calls the engine once per item. It then reports failures through
 * CustomMessage and refreshes the schedule list view. Lock changes go through ApplicationLock,
 * which updates the flag and the floating windows before ControlLock toggles the main window's own
 * controls.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.HTTP;
using GaldaLix.Model.Data.info;
using GaldaLix.Model;
using NodeMgr = GaldaLix.Model.MonitorEngine;
using GaldaLix.Properties;
using GaldaLix.View.Common;
using GaldaLix.View.Control.Main;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace GaldaLix.View
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// MainWindow menubar submenu opened
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindowMenubarSubmenuOpened(object sender, RoutedEventArgs e)
        {
            // app check
            bool app_lock = IsApplicationLock();

            // Each block below runs only when the opened menu is its own item. Every block first
            // sets its items to the enabled default and then switches some off for the lock or for
            // the current selection, so states from an earlier opening never carry over.
            if (e.Source.Equals(menuItemFile))
            {
                // file
                this.ViewModel.MenuItemSaveLogEnabled = true;
                this.ViewModel.MenuItemExportEnabled = true;
                this.ViewModel.MenuItemVersionInfoEnabled = true;
                // While the lock is on, every File item is disabled; otherwise only log saving
                // depends on whether any projector node exists.
                if (app_lock)
                {
                    this.ViewModel.MenuItemSaveLogEnabled = false;
                    this.ViewModel.MenuItemExportEnabled = false;
                    this.ViewModel.MenuItemVersionInfoEnabled = false;
                }
                else
                {
                    int cntPJItem = (int)NodeMgr.Engine.NodeRootItem.NodesProjector.Count;
                    // A projector count of zero or less disables log saving alone; export and
                    // version info stay enabled.
                    if (0 >= cntPJItem)
                    {
                        this.ViewModel.MenuItemSaveLogEnabled = false;
                    }
                }
            }

            // Profile export is enabled by default and disabled only while the lock is on.
            if (e.Source.Equals(menuItemExport))
            {
                // Export
                this.ViewModel.MenuItemiProProfileEnabled = true;
                if (app_lock)
                {
                    this.ViewModel.MenuItemiProProfileEnabled = false;
                }
            }

            if (e.Source.Equals(menuItemProjector))
            {
                // projector
                this.ViewModel.MenuItemGroupRegisterEnabled = true;
                this.ViewModel.MenuItemPJSearchRegisterEnabled = true;
                if (app_lock)
                {
                    this.ViewModel.MenuItemGroupRegisterEnabled = false;
                    this.ViewModel.MenuItemPJSearchRegisterEnabled = false;
                }
                else
                {
                    List<NodeItemData> SelectedItemsEquiptment = GetMainViewListSelectedItem(true);
                    // Selecting more than one item in the list fetched with true disables both
                    // registration entries; zero or one selected item leaves them enabled.
                    if (1 < SelectedItemsEquiptment.Count)
                    {
                        this.ViewModel.MenuItemGroupRegisterEnabled = false;
                        this.ViewModel.MenuItemPJSearchRegisterEnabled = false;
                    }
                }
            }

            if (e.Source.Equals(menuItemEdit))
            {
                // edit
                this.ViewModel.MenuItemPropertyEnabled = true;
                this.ViewModel.MenuItemWatchOnEnabled = true;
                this.ViewModel.MenuItemWatchOffEnabled = true;
                this.ViewModel.MenuItemDeleteEnabled = true;
                // Both watch check marks are cleared up front so that only the selection scan
                // below can set one of them.
                this.ViewModel.MenuItemWatchOnChecked = false;
                this.ViewModel.MenuItemWatchOffChecked = false;
                if (app_lock)
                {
                    this.ViewModel.MenuItemPropertyEnabled = false;
                    this.ViewModel.MenuItemWatchOnEnabled = false;
                    this.ViewModel.MenuItemWatchOffEnabled = false;
                    this.ViewModel.MenuItemDeleteEnabled = false;
                    this.ViewModel.MenuItemWatchOnChecked = false;
                    this.ViewModel.MenuItemWatchOffChecked = false;
                }
                else
                {
                    List<NodeItemData> SelectedItemsEquiptment_Site = GetMainViewListSelectedItem(true);

                    // Get the number of items in the supervisory department
                    if (SelectedItemsEquiptment_Site.Count == 0)
                    {
                        // With nothing in the list fetched with true, only the property item is
                        // disabled; the watch and delete items are still decided below from the
                        // other list.
                        this.ViewModel.MenuItemPropertyEnabled = false;
                    }

                    // The supervisory department is Projector. Only one item is selected
                    if (1 < SelectedItemsEquiptment_Site.Count)
                    {
                        // For a multiple selection the property item stays enabled only if every
                        // node is a projector; the first non-projector disables it and ends the
                        // scan. A single selection of any kind keeps it enabled.
                        foreach (NodeItemData node in SelectedItemsEquiptment_Site)
                        {
                            if (node.Kind != MonitorItemKind.Projector)
                            {
                                // Only Projector can be used
                                this.ViewModel.MenuItemPropertyEnabled = false;
                                break;
                            }
                        }
                    }

                    // The watch and delete decisions use the list returned with false, which is
                    // fetched separately from the list used for the property item.
                    List<NodeItemData> SelectedItemsEquiptment_Projector = GetMainViewListSelectedItem(false);
                    if (1 <= SelectedItemsEquiptment_Projector.Count)
                    {
                        bool bCheckON_Item = false;
                        bool bCheckOFF_Item = false;
                        // Looks for at least one node in each watch state. A status that is
                        // neither ON nor OFF sets neither flag, and the loop stops early once both
                        // flags are found.
                        foreach (NodeItemData pjObject in SelectedItemsEquiptment_Projector)
                        {
                            if (FLG_ITEM_WATCH.ON == pjObject.WatchStatus)
                            {
                                bCheckON_Item = true;
                            }
                            else if (FLG_ITEM_WATCH.OFF == pjObject.WatchStatus)
                            {
                                bCheckOFF_Item = true;
                            }

                            if (bCheckON_Item && bCheckOFF_Item)
                            {
                                break;
                            }
                        }

                        // Enable / disable
                        if (!bCheckON_Item)
                        {
                            // None of the selected equipment is in "Monitor ON" state,
                            // So disable the process of "Monitor OFF"
                            this.ViewModel.MenuItemWatchOffEnabled = false;
                        }
                        // Each watch item is offered only when at least one node would change. For
                        // example, nodes ON, ON, OFF set both flags, so Watch On and Watch Off
                        // both stay enabled, while ON, ON disables Watch On and leaves Watch Off
                        // enabled.
                        if (!bCheckOFF_Item)
                        {
                            // None of the selected equipment is in "Monitor OFF" state,
                            // So disable the process of "Monitor ON"
                            this.ViewModel.MenuItemWatchOnEnabled = false;
                        }


                        // Check
                        if ( (bCheckON_Item && bCheckOFF_Item) ||
                            (!bCheckON_Item && !bCheckOFF_Item))
                        {
                            // A check mark shows only a uniform state. A mixed selection, or one
                            // with no ON or OFF node, leaves both unchecked. All-ON, ignoring
                            // other statuses, checks Watch On, and all-OFF checks Watch Off.
                            this.ViewModel.MenuItemWatchOnChecked = false;
                            this.ViewModel.MenuItemWatchOffChecked = false;
                        }
                        else if (bCheckON_Item)
                        {
                            this.ViewModel.MenuItemWatchOnChecked = true;
                        }
                        else if (bCheckOFF_Item)
                        {
                            this.ViewModel.MenuItemWatchOffChecked = true;
                        }

                        // items are selected, so allow to remove unless a firmware update target is among them
                        this.ViewModel.MenuItemDeleteEnabled = true;
                        // When isSelectItemFWUpdate reports true, Watch Off and Delete are
                        // disabled whatever the scan above found; Watch On keeps the state the
                        // scan gave it.
                        if (this.isSelectItemFWUpdate())
                        {
                            // if there is a firmware update device then disable delete it
                            this.ViewModel.MenuItemWatchOffEnabled = false;
                            this.ViewModel.MenuItemDeleteEnabled = false;
                        }
                    }
                    else
                    {
                        // Since the equipment to be monitored is not selected, disable it.
                        this.ViewModel.MenuItemWatchOnEnabled = false;
                        // With no monitored equipment selected, both watch items are off. Delete
                        // stays enabled only if the list fetched with true still has items.
                        this.ViewModel.MenuItemWatchOffEnabled = false;

                        if (0 >= SelectedItemsEquiptment_Site.Count)
                        {
                            // Disable since the monitored equipment is not selected and the monitored site is not selected
                            this.ViewModel.MenuItemDeleteEnabled = false;
                        }
                    }
                }
            }

            // The lock and unlock items work as a pair: exactly one is checked and the other is
            // the one that can be chosen. When unlocked, the option, broadcast and schedule items
            // keep their enabled default.
            if (e.Source.Equals(menuItemTool))
            {
                // tool
                this.ViewModel.MenuItemOptionSettingEnabled = true;
                this.ViewModel.MenuItemMessageBroadcastingEnabled = true;
                this.ViewModel.MenuItemScheduleEnabled = true;
                if (app_lock)
                {
                    this.ViewModel.MenuItemApplicationLockChecked = true;
                    this.ViewModel.MenuItemApplicationUnLockChecked = false;
                    this.ViewModel.MenuItemApplicationLockEnabled = false;
                    this.ViewModel.MenuItemApplicationUnLockEnabled = true;
                    this.ViewModel.MenuItemOptionSettingEnabled = false;
                    this.ViewModel.MenuItemMessageBroadcastingEnabled = false;
                    this.ViewModel.MenuItemScheduleEnabled = false;
                }
                else
                {
                    this.ViewModel.MenuItemApplicationLockChecked = false;
                    this.ViewModel.MenuItemApplicationUnLockChecked = true;
                    this.ViewModel.MenuItemApplicationLockEnabled = true;
                    this.ViewModel.MenuItemApplicationUnLockEnabled = false;
                }
            }

            // schedule
            if (e.Source.Equals(menuItemSchedule))
            {
                // Schedule On and Off behave like radio items: the one matching the current
                // DataMgr setting is disabled and the other is enabled, unless the lock disables
                // all three.
                this.ViewModel.MenuItemScheduleSettingEnabled = true;
                this.ViewModel.MenuItemScheduleOnEnabled = true;
                this.ViewModel.MenuItemScheduleOffEnabled = true;

                // Is Applicationlocked?
                if (app_lock)
                {
                    this.ViewModel.MenuItemScheduleSettingEnabled = false;
                    this.ViewModel.MenuItemScheduleOnEnabled = false;
                    this.ViewModel.MenuItemScheduleOffEnabled = false;
                }
                else
                {
                    // Get schedule function settings
                    if (NodeMgr.Engine.DataMgr.IsEnableMonitorSchedule())
                    {
                        this.ViewModel.MenuItemScheduleOnEnabled = false;
                        this.ViewModel.MenuItemScheduleOffEnabled = true;
                    }
                    else
                    {
                        this.ViewModel.MenuItemScheduleOnEnabled = true;
                        this.ViewModel.MenuItemScheduleOffEnabled = false;
                    }
                }

                // Get schedule function settings
                if (NodeMgr.Engine.DataMgr.IsEnableMonitorSchedule())
                {
                    // The check marks follow the stored schedule setting even while the lock is
                    // on, so a locked menu still shows which state is active.
                    this.ViewModel.MenuItemScheduleOnChecked = true;
                    this.ViewModel.MenuItemScheduleOffChecked = false;
                }
                else
                {
                    this.ViewModel.MenuItemScheduleOnChecked = false;
                    this.ViewModel.MenuItemScheduleOffChecked = true;
                }
            }
        }

        /// <summary>
        /// Check if application lock is on
        /// </summary>
        /// <returns>true: locked false: unlocked</returns>
        public bool IsApplicationLock()
        {
            // Reads the flag from the engine's environment info on each call, so it reflects the
            // latest ApplicationLock change.
            return NodeMgr.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationLockFlag;
        }

        /// <summary>
        /// Controls application lock
        /// </summary>
        /// <param name="isLock">true: lock false :unlock</param>
        public void ApplicationLock(bool isLock)
        {
            if (isLock)
            {
                // Locking sets the flag before any window is touched, so IsApplicationLock reports
                // the lock from this point on.
                NodeMgr.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationLockFlag = true;

                // close already opened property window
                if (this.PJPropertyWindowShowList.Count > 0)
                {
                    // Windows are disabled and hidden but kept in their lists, which lets the
                    // unlock branch show the same instances again. Both loops run from the end of
                    // each list.
                    for (int lp = PJPropertyWindowShowList.Count - 1; lp >= 0; --lp)
                    {
                        PJPropertyWindowShowList[lp].IsEnabled = false;
                        PJPropertyWindowShowList[lp].Hide();
                    }
                }
                // close already opened graph window
                if (this.TempGraphWindowShowList.Count > 0)
                {
                    for (int lp = TempGraphWindowShowList.Count - 1; lp >= 0; --lp)
                    {
                        TempGraphWindowShowList[lp].IsEnabled = false;
                        TempGraphWindowShowList[lp].Hide();
                    }
                }
            }
            else
            {
                // Unlocking requires the password dialog to return true. A false or null result
                // returns before anything changes, so ControlLock is not called and the lock stays
                // in force.
                AppPasswordUnlockWindow apw = new AppPasswordUnlockWindow(AppPasswordUnlockWindow.WindowMode.ApplicationNormal);
                apw.Owner = this;
                bool? reslt=apw.ShowDialog();
                if( !reslt.HasValue || reslt.Value==false )
                {
                    return;
                }

                // open already opened property window
                if (this.PJPropertyWindowShowList.Count > 0)
                {
                    // Each window is shown before it is re-enabled, the reverse of the order used
                    // when locking.
                    for (int lp = PJPropertyWindowShowList.Count - 1; lp >= 0; --lp)
                    {
                        PJPropertyWindowShowList[lp].Show();
                        PJPropertyWindowShowList[lp].IsEnabled = true;
                    }
                }
                // open already opened graph window
                if (this.TempGraphWindowShowList.Count > 0)
                {
                    for (int lp = TempGraphWindowShowList.Count - 1; lp >= 0; --lp)
                    {
                        TempGraphWindowShowList[lp].Show();
                        TempGraphWindowShowList[lp].IsEnabled = true;
                    }
                }

                // The flag is cleared only after the hidden windows are back, so the lock is still
                // reported while they are being restored.
                NodeMgr.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationLockFlag = false;
            }

            // Reached after locking or after a successful unlock, and applies the matching state
            // to the main window's own controls.
            ControlLock(isLock);
        }

        /// <summary>
        /// control lock
        /// </summary>
        /// <param name="isLock">if set to <c>true</c> [is lock].</param>
        public void ControlLock(bool isLock)
        {
            // Controls are enabled exactly when the window is not locked; every assignment below
            // uses this one inverted value.
            bool bLockControls = !isLock;

            // group area
            groupArea.IsEnabled = bLockControls;

            // splitter
            splitter.IsEnabled = bLockControls;
            btnTreeHide.IsEnabled = bLockControls;
            btnTreeShow.IsEnabled = bLockControls;

            // list area
            pjListFrame.IsEnabled = bLockControls;

            // The view mode buttons, including the firmware update button, follow the same lock
            // value as the list frame.
            group_btn.IsEnabled = bLockControls;
            error_btn.IsEnabled = bLockControls;
            detail_btn.IsEnabled = bLockControls;
            // Selection handling runs right after these buttons are set, so whatever it assigns to
            // them is not overwritten later in this method.
            fwUpdate_btn.IsEnabled = bLockControls;

            // selection changed handling
            this.NodeItemSelectionChanged();

            // zoom slider
            zooming.IsEnabled = bLockControls;

            // toolbar area
            listViewToolGrid.IsEnabled = bLockControls;

            // layout splitter
            splitterListGrid.IsEnabled = bLockControls;

            // schedule area
            fwUpdateScListGrid.IsEnabled = bLockControls;
        }


        /// <summary>
        /// Monitor schedule settings
        /// </summary>
        /// <param name="isEnable">if you want to switch the monitor schedule to go ON? true :Monitor Schedule On false:off</param>
        public void SetMonitorSchedule( bool isEnable )
        {
            // Stores the setting in DataMgr, where the schedule submenu reads it back through
            // IsEnableMonitorSchedule the next time it opens.
            NodeMgr.Engine.DataMgr.SetEnableMonitorSchedule(isEnable);
        }

        // group view control
        /// <summary>
        /// Aligns positions
        /// </summary>
        public void NodeItemRestructure()
        {
            // Snaps every node in the group view to the nearest grid point by adding half an
            // interval before integer division. With an interval of 100, a Left of 149 gives
            // (int)199 / 100 = 1 and moves to 100, while 150 gives 200 / 100 = 2 and moves to 200.
            foreach (NodeItemData node in this.MainViewListGroup.GetAllItemList())
            {
                // grid
                int w = (int)(node.Left + this.GroupViewGridIntervalW / 2)
                    / (int)this.GroupViewGridIntervalW;
                // The vertical axis uses the same rounding with the height interval; a value
                // exactly halfway between two grid lines goes to the larger one.
                int h = (int)(node.Top + this.GroupViewGridIntervalH / 2)
                    / (int)this.GroupViewGridIntervalH;
                // Both indices come from the node's old position before it is moved, and the
                // connecting lines are redrawn once after all nodes have moved.
                node.Left = w * this.GroupViewGridIntervalW;
                node.Top = h * this.GroupViewGridIntervalH;
            }

            // line update
            this.MainViewListGroup.GroupViewUpdateLines();
        }

        /// <summary>
        /// Decide the display position display
        /// </summary>
        public System.Windows.Point GetViewInfoPosition()
        {
            // When there is no root item the origin is returned, so callers always receive a
            // position.
            System.Windows.Point ret_val = new System.Windows.Point(0, 0); // initial value

            if (NodeMgr.Engine.NodeRootItem == null)
            {
                return ret_val;
            }

            // Get information on all displayed nodes
            System.Collections.ObjectModel.ObservableCollection<NodeItemData> allViewNodes =
                NodeMgr.Engine.NodeRootItem.NodesItemGroupView;

            // Loop out vertically
            for (int lp_h = 0; ; ++lp_h)
            {
                // Searches a grid eight cells wide, row by row from the top and left to right
                // within a row, and returns the first cell that no displayed node overlaps. The
                // outer loop has no bound and ends only by returning a free cell.
                for (int lp_combo = 0; lp_combo < 8; ++lp_combo)
                {
                    double grid_pos_x = lp_combo * this.GroupViewGridIntervalW;
                    double grid_pos_y = lp_h * this.GroupViewGridIntervalH;
                    bool bFound = false; // initial value

                    // Each node is treated as a box one cell wide and one cell high from its Left
                    // and Top. The comparisons are strict, so a node that only touches a cell edge
                    // does not block it. With intervals 100 by 80 and a single node at Left 50,
                    // Top 0, cells x=0 and x=100 of row 0 overlap it, so the result is (200, 0).
                    foreach (NodeItemData viewNode in allViewNodes)
                    {
                        // Overlapping area (adjacent positions are OK)
                        if ((grid_pos_x + this.GroupViewGridIntervalW > viewNode.Left) &&
                            (grid_pos_x < viewNode.Left + this.GroupViewGridIntervalW) &&
                            (grid_pos_y + this.GroupViewGridIntervalH > viewNode.Top) &&
                            (grid_pos_y < viewNode.Top + this.GroupViewGridIntervalH))
                        {
                            bFound = true;
                            break;
                        }
                    }

                    // If the position is free, use it
                    if (!bFound)
                    {
                        ret_val.X = lp_combo * this.GroupViewGridIntervalW;
                        ret_val.Y = lp_h * this.GroupViewGridIntervalH;
                        return ret_val;
                    }
                }
            }
        }

        /// <summary>
        /// Status bar items Update list item count
        /// </summary>
        /// <param name="selected">number of selected items</param>
        /// <param name="total">total item count</param>
        public void StatusbarItemCountUpdate(int selected, int total)
        {
            // Displays the selected item count and total item count in the status bar
            labelSelect.Content = selected.ToString();
            // Both counts are shown as plain numbers with no formatting or range check.
            labelAll.Content = total.ToString();
        }

        /// <summary>
        /// Firmware update schedule to register projector configuration
        /// </summary>
        /// <param name="items"></param>
        public void FWUpdateScRegistGetPJConfigData(List<NodeItemData> items)
        {
            // An empty list returns at once, before any dialog is shown.
            if (0 >= items.Count)
            {
                return;
            }

            try
            {
                // Acquisition of target firmware update schedule target device
                List<NodeItemData> UseItems = new List<NodeItemData>();
                // Keeps only non-null nodes that use the EscVp protocol and whose ESCVPnetIMType
                // passes HttpFWUpdateClient.IsFWUpdateSupportGetConfig. If none remain, the method
                // returns without any message.
                foreach (NodeItemData node in items)
                {
                    if (node == null)
                    {
                        continue;
                    }
                    if (node.Protocol == PjProtocol.EscVp && HttpFWUpdateClient.IsFWUpdateSupportGetConfig(node.ESCVPnetIMType))
                    {
                        UseItems.Add(node);
                    }
                    else
                    {
                        // Not a target device. skip.
                    }
                }
                if (0 >= UseItems.Count)
                {
                    return;
                }

                // More than 500 eligible nodes are refused before any dialog, with the same
                // message that the engine's result code 1 produces; exactly 500 nodes proceed.
                if (500 < UseItems.Count)
                {
                    string msg = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED_REGISTERED_MAX, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_REMOVE_SCHEDULE_TRY_EXECUTE_AGAIN);
                    CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
                    return;
                }

                // Choose a save location
                string selectedPath = string.Empty;
                bool b_existPath = false;
                // The folder dialog repeats until the engine accepts the path for this schedule
                // kind or the user cancels. selectedPath is passed by ref, so each retry hands the
                // dialog the path that was rejected last time.
                do
                {
                    if (!DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.ConfigFile, ref selectedPath))
                    {
                        // Interrupted because the save folder was canceled
                        return;
                    }

                    // Determine folder settings
                    b_existPath = NodeMgr.Engine.FWUpdateScCheckFolderPath(FWUpdateScheduleKind.Kind.GetPJConfigFile, selectedPath);
                    if (!b_existPath)
                    {
                        string msg = "The folder path is too long. Please change the save location.";
                        CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
                        // Selection is not possible unless it is a short path
                    }
                } while (!b_existPath);

                // The edit window opened without items supplies only the start date and time.
                // Closing it with anything other than true abandons the registration, even though
                // a folder was already chosen.
                FWUpdateScheduleEditWindow editWindow = new FWUpdateScheduleEditWindow();
                editWindow.Owner = this;
                bool? reslt = editWindow.ShowDialog();
                if (!reslt.HasValue || reslt.Value == false)
                {
                    return;
                }

                // The registration combines the schedule kind, the start time and an FWInfo that
                // carries the chosen folder as its file path, tagged with the PJ config file kind.
                FWUpdateScheduleKind.Kind registKind = FWUpdateScheduleKind.Kind.GetPJConfigFile;
                DateTime registDateTime = editWindow.GetStartDateTime();
                FWInfo useFileInfo = new FWInfo();
                useFileInfo.FileKind = FWFileKind.PJConfigFile;
                useFileInfo.FilePath = selectedPath;
                // Starts at -1 and is filled by the engine through ref. The list scrolls only when
                // the value comes back greater than zero, so 0 or -1 leaves the scroll position
                // unchanged.
                long iBaseOffsetScheduleIndexNumber = -1;

                // Result codes handled here are 0 for success, -1 for failure, -2 for partial
                // failure and 1 for the schedule limit being reached. Any other value shows
                // nothing and leaves the list unrefreshed.
                int regist_check = NodeMgr.Engine.FWUpdateScRegist(UseItems, registKind, registDateTime, useFileInfo, ref iBaseOffsetScheduleIndexNumber);
                // Only the success branch touches the schedule view; each failure branch just
                // shows a message built from resource strings.
                if (0 == regist_check)
                {
                    // The registration was successful. Update Schedule Selection scroll to the displayed registered item position
                    if (0 < iBaseOffsetScheduleIndexNumber)
                    {
                        MainViewListFWUpdateSchedule.FWUpdateScheduleItemSelectOffsetScrollPos(iBaseOffsetScheduleIndexNumber);
                    }
                    // Detail item reflection
                    MainViewListFWUpdateSchedule.UpdateItemSelection();
                    // List item reflection
                    MainViewListFWUpdateSchedule.RefreshItemFilter();
                }
                else if (-1 == regist_check)
                {
                    string sTextMessage = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                    // Registration Error
                    CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
                }
                else if (-2 == regist_check)
                {
                    string sTextMessage = string.Format("{0}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_SOME_FAILED);
                    // Partial registration error
                    CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
                }
                else if (1 == regist_check)
                {
                    string sTextMessage = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED_REGISTERED_MAX, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_REMOVE_SCHEDULE_TRY_EXECUTE_AGAIN);
                    // Registration Error
                    CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
                }
            }
            catch (Exception e)
            {
                // Any exception from filtering, dialogs or registration goes only to the debug
                // log, and the user sees no message.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", e));
            }
        }

        /// <summary>
        /// Firmware Update Schedule To get and upload debug file
        /// </summary>
        /// <param name="items"></param>
        public void FWUpdateScRegistGetAndroidLog(List<NodeItemData> items)
        {
            // Follows the same sequence as FWUpdateScRegistGetPJConfigData. It differs in the
            // device filter, the folder dialog mode, the schedule kind and the file kind.
            if (0 >= items.Count)
            {
                return;
            }

            try
            {
                // Acquisition of target firmware update schedule target device
                List<NodeItemData> UseItems = new List<NodeItemData>();
                foreach (NodeItemData node in items)
                {
                    if (node == null)
                    {
                        continue;
                    }
                    // Eligibility here is the EscVp protocol plus the node's IsSupportSMFDevice
                    // flag, rather than a check on the IM type.
                    if (node.Protocol == PjProtocol.EscVp && node.IsSupportSMFDevice)
                    {
                        UseItems.Add(node);
                    }
                    else
                    {
                        // Not a target device. skip.
                    }
                }
                if (0 >= UseItems.Count)
                {
                    return;
                }

                // The same 500-node limit as configuration retrieval applies, and it is checked
                // before any dialog opens.
                if (500 < UseItems.Count)
                {
                    string msg = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED_REGISTERED_MAX, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_REMOVE_SCHEDULE_TRY_EXECUTE_AGAIN);
                    CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
                    return;
                }

                // Choose a save location
                string selectedPath = string.Empty;
                bool b_existPath = false;
                do
                {
                    // The folder is opened in AndroidLog mode and validated against the
                    // GetAndroidLog kind, the same kind that is registered below.
                    if (!DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.AndroidLog, ref selectedPath))
                    {
                        // Interrupted because the save folder was canceled
                        return;
                    }

                    // Determine folder settings
                    b_existPath = NodeMgr.Engine.FWUpdateScCheckFolderPath(FWUpdateScheduleKind.Kind.GetAndroidLog, selectedPath);
                    if (!b_existPath)
                    {
                        string msg = "The folder path is too long. Please change the save location.";
                        CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
                        // Selection is not possible unless it is a short path
                    }
                } while (!b_existPath);

                FWUpdateScheduleEditWindow editWindow = new FWUpdateScheduleEditWindow();
                editWindow.Owner = this;
                bool? reslt = editWindow.ShowDialog();
                if (!reslt.HasValue || reslt.Value == false)
                {
                    return;
                }

                FWUpdateScheduleKind.Kind registKind = FWUpdateScheduleKind.Kind.GetAndroidLog;
                DateTime registDateTime = editWindow.GetStartDateTime();
                FWInfo useFileInfo = new FWInfo();
                // The chosen folder is passed as the file path and tagged as an Android log
                // target.
                useFileInfo.FileKind = FWFileKind.AndroidLog;
                useFileInfo.FilePath = selectedPath;
                long iBaseOffsetScheduleIndexNumber = -1;

                // Result codes and the scroll offset are handled exactly as in configuration
                // retrieval.
                int regist_check = NodeMgr.Engine.FWUpdateScRegist(UseItems, registKind, registDateTime, useFileInfo, ref iBaseOffsetScheduleIndexNumber);
                if (0 == regist_check)
                {
                    // The registration was successful. Update Schedule Selection scroll to the displayed registered item position
                    if (0 < iBaseOffsetScheduleIndexNumber)
                    {
                        MainViewListFWUpdateSchedule.FWUpdateScheduleItemSelectOffsetScrollPos(iBaseOffsetScheduleIndexNumber);
                    }
                    // Detail item reflection
                    MainViewListFWUpdateSchedule.UpdateItemSelection();
                    // List item reflection
                    MainViewListFWUpdateSchedule.RefreshItemFilter();
                }
                else if (-1 == regist_check)
                {
                    string sTextMessage = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                    // Registration Error
                    CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
                }
                else if (-2 == regist_check)
                {
                    string sTextMessage = string.Format("{0}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_SOME_FAILED);
                    // Partial registration error
                    CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
                }
                else if (1 == regist_check)
                {
                    string sTextMessage = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED_REGISTERED_MAX, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_REMOVE_SCHEDULE_TRY_EXECUTE_AGAIN);
                    // Registration Error
                    CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged only, as in configuration retrieval.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", e));
            }
        }

        /// <summary>
        /// Firmware Update Schedule To Edit
        /// </summary>
        /// <param name="items"></param>
        public void FWUpdateScEdit(List<FWUpdateScheduleItemData> items)
        {
            // Nothing happens for an empty list. Otherwise the edit window opens with the selected
            // schedules and must return true before anything is changed.
            if (0 >= items.Count)
            {
                return;
            }

            FWUpdateScheduleEditWindow editWindow = new FWUpdateScheduleEditWindow(items);
            editWindow.Owner = this;
            bool? reslt = editWindow.ShowDialog();
            if (!reslt.HasValue || reslt.Value == false)
            {
                return;
            }

            // One start time from the window is applied to every selected schedule.
            DateTime registDateTime = editWindow.GetStartDateTime();
            bool b_Error = false;
            bool problem_captured = false;

            // Every item is attempted even after an earlier one fails. b_Error records whether any
            // item failed, and problem_captured records whether a failed item is of the
            // FWUpdateWeb kind.
            foreach (FWUpdateScheduleItemData scheduleItem in items)
            {
                if (!NodeMgr.Engine.FWUpdateScEdit(scheduleItem, registDateTime))
                {
                    b_Error = true;
                    if (scheduleItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdateWeb)
                    {
                        problem_captured = true;
                    }
                }
            }

            // estimate time refresh
            NodeMgr.Engine.FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();

            // End estimates are recalculated before this check whether or not an edit failed. The
            // generic failure text is then replaced by the partial failure text when any failed
            // item was an FWUpdateWeb schedule.
            if (b_Error)
            {
                // edit error
                string sTextMessage = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_EDIT_FAILED, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                // cannot be edited
                if (problem_captured)
                {
                    sTextMessage = string.Format("{0}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_EDIT_SOME_FAILED);
                }
                CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
            }

            // List item reflection
            MainViewListFWUpdateSchedule.RefreshItemFilter();
        }

        /// <summary>
        /// Schedule List of firmware update schedule To Remove
        /// </summary>
        public void FWUpdateScListRemove(NodeItemData node)
        {
            // Collects the schedules the engine ties to this node and removes them with isshow
            // false, so there is neither a confirmation nor an error message. An empty result
            // returns early inside FWUpdateScRemove.
            List<FWUpdateScheduleItemData> removeSchedules = NodeMgr.engine.FWUpdateScRemoveList(node);
            FWUpdateScRemove(removeSchedules, false);
        }

        /// <summary>
        /// Firmware Update Schedule To Remove
        /// </summary>
        /// <param name="items"></param>
        public void FWUpdateScRemove(List<FWUpdateScheduleItemData> items, bool isshow = true)
        {
            // isshow defaults to true. False skips the yes/no question and suppresses the failure
            // message, but removal, estimate recalculation and the list refresh still happen.
            if (0 >= items.Count)
            {
                return;
            }
            if (isshow)
            {
                MSG_RESULT msg_result =
                    CustomMessage.Show(MSG_TYPE.QUESTION, GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_ENQUIRY_REMOVE, MSG_BUTTON.YES_NO);

                if (MSG_RESULT.YES != msg_result)
                {
                    // End of processing because cancel was selected
                    return;
                }
            }

            bool b_Error = false;
            // Every item is attempted; one failure does not stop the rest, and at most one
            // combined message is shown afterwards.
            foreach (FWUpdateScheduleItemData scheduleItem in items)
            {
                if (!NodeMgr.Engine.FWUpdateScRemove(scheduleItem))
                {
                    b_Error = true;
                }
            }

            // estimate time refresh
            NodeMgr.Engine.FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();

            // The message needs both a failure and isshow; the non-short-circuit & gives the same
            // result here as && would.
            if (b_Error & isshow)
            {
                // remove error
                string sTextMessage = string.Format("{0}\r\n{1}", GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_REMOVE_FAILED, GaldaLix.Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                // cannot be removed
                CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
            }

            // List item reflection
            MainViewListFWUpdateSchedule.RefreshItemFilter();
        }

        /// <summary>
        /// Firmware Update Schedule Delete old one
        /// </summary>
        public void FWUpdateScRemoveOldItems()
        {
            // Asks for confirmation and then lets the engine decide which schedules count as old,
            // since no items are passed to it.
            MSG_RESULT msg_result =
                CustomMessage.Show(MSG_TYPE.QUESTION, GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_ENQUIRY_REMOVE_OLD_SCHEDULE, MSG_BUTTON.YES_NO);

            if (MSG_RESULT.YES != msg_result)
            {
                // End of processing because cancel was selected
                return;
            }

            NodeMgr.Engine.FWUpdateScRemoveOldItems();

            // List item reflection
            MainViewListFWUpdateSchedule.RefreshItemFilter();
        }

        /// <summary>
        /// Firmware Update Schedule To Cancel
        /// </summary>
        /// <param name="items"></param>
        public void FWUpdateScCancel(List<FWUpdateScheduleItemData> items)
        {
            // An empty list returns before the confirmation question is asked.
            if (0 >= items.Count)
            {
                return;
            }

            MSG_RESULT msg_result =
                CustomMessage.Show(MSG_TYPE.QUESTION, GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_ENQUIRY_CANCEL, MSG_BUTTON.YES_NO);

            if (MSG_RESULT.YES != msg_result)
            {
                // End of processing because cancel was selected
                return;
            }

            bool b_Error = false;
            // Each selected schedule is cancelled in turn. Any failure produces one message, shown
            // after the estimates are recalculated.
            foreach (FWUpdateScheduleItemData scheduleItem in items)
            {
                if (!NodeMgr.Engine.FWUpdateScCancel(scheduleItem))
                {
                    b_Error = true;
                }
            }

            // estimate time refresh
            NodeMgr.Engine.FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();

            if (b_Error)
            {
                // cancel error
                string sTextMessage = GaldaLix.Properties.Resources.LOC_MSG_SCHEDULE_CANCEL_FAILED;
                // cannot be canceled
                CustomMessage.Show(MSG_TYPE.ERROR, sTextMessage, MSG_BUTTON.OK);
            }
        }


        /// <summary>
        /// MainWindow list view detail filter
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private bool MainViewListDetailItemFilter(Object item)
        {
            // Decides for each item whether it is shown for the selected firmware file. With no
            // file selected every item passes. Non-node items and nodes without the new update
            // method are excluded, and the rest pass only if their version data matches the file.
            // An exception while checking lets the item pass instead of hiding it.
            try
            {
                if (FWUpdateSelectedFWFile == null)
                {
                    // If no file is specified, all targets will be applied.
                    return true;
                }

                // Get node object
                NodeItemData node = (item as NodeItemData);
                if (node == null)
                {
                    // Since it is not the node's object, exclude it.
                    return false;
                }

                // Good if it is a new communication method
                if (!HttpFWUpdateClient.IsFWUpdateNewMethod(node.ESCVPnetIMType))
                {
                    // Since it does not support the new method, it is excluded.
                    return false;
                }

                // The version data for the check is built from the node's FW and SMF version
                // lists. An SMF firmware file is compared with CompareSMFVersionData, and any
                // other file kind with ComparePJVersionData, which also takes the node's IM type.
                HTTPProjectorInfo hTTPProjectorInfo = new HTTPProjectorInfo(node.FWVersionInfos, node.SmfFWVersionInfos);
                bool bApplyTarget = false;
                if (FWUpdateSelectedFWFile.FileKind == FWFileKind.SmfFwFile)
                {
                    // For SMF.
                    bApplyTarget = HTTPSMFDeviceInfo.CompareSMFVersionData(hTTPProjectorInfo, FWUpdateSelectedFWFile);
                }
                else
                {
                    // For PJ.
                    bApplyTarget = HTTPProjectorInfo.ComparePJVersionData(node.ESCVPnetIMType, hTTPProjectorInfo, FWUpdateSelectedFWFile);
                }

                // Check if the version is the target version.
                if (bApplyTarget)
                {
                    // Since it is the target version, it is a target
                    return true;
                }
                // A node whose version does not match the selected file is hidden.
                return false;
            }
            catch
            {
                // Treated as not excluded if exception error occurs
            }

            // If an exception error occurs, it will be applied
            return true;
        }
    }
}
