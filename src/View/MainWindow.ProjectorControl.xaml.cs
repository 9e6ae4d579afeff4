/*
 * Holds the main window's projector-control logic: it works out which monitored items are selected
 * in the current list, enables or disables the toolbar buttons to match, and turns button and menu
 * clicks into ESC/VP or PJLink commands sent through the monitoring engine. Every item lookup goes
 * through GetPresentMonitorItemView, so the detail, firmware-update, group and error lists each
 * answer for themselves and any other view yields an empty list. The send paths apply the same
 * gate to each item: watching on, not already acquiring, no auto-correction and no firmware update
 * running. The file also opens a projector's web pages, starts auto-correction and refresh cancel,
 * shows or hides the tree pane, and maps the zoom slider onto the group canvas scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.View.Control.Main;
using GaldaLix.View.Control.Schedule;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Main ViewList SelectedItems
        /// <summary>
        /// 表示している一覧の選択しているアイテムリスト取得
        /// </summary>
        /// <param name="groupViewSelectAll">グループビューの場合、trueで選択無しでも全アイテム取得</param>
        /// <returns>選択しているアイテムリスト</returns>
        private List<NodeItemData> GetMainViewListSelectedItem(bool groupViewSelectAll = false)
        {
            // 選択しているアイテム
            List<NodeItemData> selectedItems = null;
            // 一覧の種別
            MonitorItemViewKind kind = GetPresentMonitorItemView();

            // The firmware-update view has no list of its own here, so it reads its selection from
            // the detail list.
            if (kind == MonitorItemViewKind.DetailListView || kind == MonitorItemViewKind.FwUpdateListView)
            {
                // 詳細一覧
                selectedItems = MainViewListDetail.GetSelectedItemList();
            }
            else if (kind == MonitorItemViewKind.GroupView)
            {
                // グループ一覧
                //  Main ProjectorControl
                if (groupViewSelectAll == true)
                {
                    // With groupViewSelectAll true, both flags go to the group list as false. The
                    // call just below is the default path and passes both as true.
                    selectedItems = MainViewListGroup.GetSelectedItemList(false, false);
                } else
                {
                    selectedItems = MainViewListGroup.GetSelectedItemList(true, true);
                }
            }
            else if (kind == MonitorItemViewKind.ErrorListView)
            {
                // エラー一覧
                selectedItems = MainViewListError.GetSelectedItemList();
            }
            else
            {
                // Any other view kind gives an empty list rather than null, so callers can read
                // Count without a null check.
                selectedItems = new List<NodeItemData>();
            }

            return selectedItems;
        }

        /// <summary>
        /// 表示している一覧の全アイテムリスト取得
        /// </summary>
        /// <returns>選択しているアイテムリスト</returns>
        private List<NodeItemData> GetMainViewListAllItem()
        {
            // 選択しているアイテム
            List<NodeItemData> selectedItems = null;
            // 一覧の種別
            MonitorItemViewKind kind = GetPresentMonitorItemView();

            // The branches mirror GetMainViewListSelectedItem, but each list returns every item it
            // holds, whatever the selection.
            if (kind == MonitorItemViewKind.DetailListView || kind == MonitorItemViewKind.FwUpdateListView)
            {
                // 詳細一覧
                selectedItems = MainViewListDetail.GetAllItemList();
            }
            else if (kind == MonitorItemViewKind.GroupView)
            {
                // グループ一覧
                selectedItems = MainViewListGroup.GetAllItemList();
            }
            else if (kind == MonitorItemViewKind.ErrorListView)
            {
                // エラー一覧
                selectedItems = MainViewListError.GetAllItemList();
            }
            else
            {
                selectedItems = new List<NodeItemData>();
            }

            return selectedItems;
        }

        /// <summary>
        /// 表示している一覧で選択しているアイテムにFW実行中アイテムが含まれているかをチェック
        /// </summary>
        /// <returns>含まれている場合はtrue、それ以外はfalse</returns>
        private bool isSelectItemFWUpdate()
        {
            // 戻り値
            bool ret = false;
            // 現在表示している一覧
            MonitorItemViewKind kind = GetPresentMonitorItemView();

            // Asks only the list that is on screen. A view kind not handled below keeps ret false.
            if (kind == MonitorItemViewKind.DetailListView || kind == MonitorItemViewKind.FwUpdateListView)
            {
                ret = MainViewListDetail.isSelectItemFWUpdate();
            }
            else if (kind == MonitorItemViewKind.GroupView)
            {
                // The group list takes an argument here, unlike the other two lists, and null is
                // passed for it.
                ret = MainViewListGroup.isSelectItemFWUpdate(null);
            }
            else if (kind == MonitorItemViewKind.ErrorListView)
            {
                ret = MainViewListError.isSelectItemFWUpdate();
            }

            return ret;
        }
        #endregion

        #region FW Schedule SelectionChanged
        /// <summary>
        /// Keeps the firmware-schedule edit button in step with the schedule selection. The button
        /// is enabled only when the application is unlocked, at least one schedule item is
        /// selected, and not every selected item is running. For example, with two items selected
        /// and only one running, the button is enabled.
        /// </summary>
        public void FWNodeItemSelectionChanged()
        {
            // FwScheduleのアイテム選択
            List<FWUpdateScheduleItemData> selectedItems = MainViewListFWUpdateSchedule.FWUpdateScGetSelectedItemList();

            // アプリロック判断
            if (IsApplicationLock() == true)
            {
                // アプリロック
                ViewModel.IsEnableButtonFWEdit = false;
            }
            else
            {
                // 選択アイテム 判断
                if (0 >= selectedItems.Count)
                {
                    // 未選択
                    ViewModel.IsEnableButtonFWEdit = false;
                }
                else
                {
                    // 複数選択 判断
                    if (true == MainViewListFWUpdateSchedule.IsFWItemsAllRunning(selectedItems))
                    {
                        // 全アイテムが実行中状態
                        ViewModel.IsEnableButtonFWEdit = false;
                    }
                    else
                    {
                        // FwScheduleのアイテム選択
                        ViewModel.IsEnableButtonFWEdit = true;
                    }
                }
            }

        }
        #endregion

        #region Target Selection Change
        /// <summary>
        /// MainListView ItemSelect Change : Item選択の有無に応じて、ボタン類のEnable設定
        /// </summary>
        public void NodeItemSelectionChanged()
        {
            // 現在表示している一覧で選択しているアイテムリスト
            // ・選択アイテムが無いときはGroup選択時のみ全アイテムを戻す
            List<NodeItemData> selectedItems = GetMainViewListSelectedItem(true);
            // 現在表示している一覧の全アイテムリスト
            List<NodeItemData> allItems = GetMainViewListAllItem();

            // ステータスバー更新
            StatusbarItemCountUpdate(selectedItems.Count, allItems.Count);

            // A locked application turns off every control button, including reload. It also
            // clears the input tooltip flag, then stops before any item is inspected.
            if (IsApplicationLock() == true)
            {
                ViewModel.IsEnableButtonReload = false;
                ViewModel.IsEnableButtonPower = false;
                ViewModel.IsEnableButtonAVMute = false;
                ViewModel.IsEnableButtonInput = false;
                ViewModel.IsEnableButtonSc = false;
                ViewModel.IsEnableButtonInputTooltipOnDisabled = false;
                return;
            }

            // The same all-off result applies when nothing is selected, and the count shown in the
            // status bar above is still updated.
            int selectItemCount = selectedItems.Count;
            if (0 >= selectItemCount)
            {
                ViewModel.IsEnableButtonReload = false;
                ViewModel.IsEnableButtonPower = false;
                ViewModel.IsEnableButtonAVMute = false;
                ViewModel.IsEnableButtonInput = false;
                ViewModel.IsEnableButtonSc = false;
                ViewModel.IsEnableButtonInputTooltipOnDisabled = false;
                return;
            }

            // Reload, power and AV mute start enabled here. The last loop of this method may still
            // turn power and AV mute off.
            ViewModel.IsEnableButtonReload = true;
            ViewModel.IsEnableButtonPower = true;
            ViewModel.IsEnableButtonAVMute = true;

            // With a firmware file chosen, the schedule button is enabled whatever the items
            // report. Otherwise every selected item must report IsNotifyLatestFirmware, and one
            // false disables it.
            if (ViewModel.IsSelectFWFile == true)
            {
                ViewModel.IsEnableButtonSc = true;
            }
            else
            {
                bool isEnableSc = true;
                foreach (NodeItemData item in selectedItems)
                {
                    if (false == item.IsNotifyLatestFirmware())
                    {
                        isEnableSc = false;
                        break;
                    }
                }
                ViewModel.IsEnableButtonSc = isEnableSc;
            }

            // Input change is enabled as soon as a group or an ESC/VP projector turns up. The
            // break at that point also clears the PJLink flag, so the disabled-input tooltip only
            // shows when the selection holds PJLink projectors and no group or ESC/VP item.
            // Example: [PJLink, ESC/VP] ends with input on and the tooltip off, while [PJLink]
            // alone ends with input off and the tooltip on.
            bool isIncludeGroup = false;
            bool isIncludePJLink = false;
            foreach (NodeItemData item in selectedItems)
            {
                if (item.Kind == MonitorItemKind.Group)
                {
                    isIncludeGroup = true;
                    isIncludePJLink = false;
                    break;
                }
                else if (item.Kind == MonitorItemKind.Projector)
                {
                    if (item.Protocol == PjProtocol.EscVp)
                    {
                        isIncludeGroup = true;
                        isIncludePJLink = false;
                        break;
                    }
                    else if (item.Protocol == PjProtocol.PJLink)
                    {
                        isIncludePJLink = true;
                    }
                }
            }
            ViewModel.IsEnableButtonInput = isIncludeGroup;
            ViewModel.IsEnableButtonInputTooltipOnDisabled = isIncludePJLink;

            // One item that cannot take control commands is enough to disable power, AV mute and
            // input for the whole selection. Reload and the schedule button are left as set above.
            foreach (NodeItemData item in selectedItems)
            {
                if (false == IsEnableProjectorControl(item))
                {
                    ViewModel.IsEnableButtonPower = false;
                    ViewModel.IsEnableButtonAVMute = false;
                    ViewModel.IsEnableButtonInput = false;
                    return;
                }
            }
        }
        /// <summary>
        /// 選択しているアイテムを更新する
        /// ・一覧は頻繁なポーリングアクセスで更新されるため、一定時間で選択しているアイテムを更新する
        /// </summary>
        public void ListViewUpdateItemSelection()
        {
            // Only the detail and error lists are refreshed here. The group list is not touched.
            MainViewListDetail.UpdateItemSelection();
            MainViewListError.UpdateItemSelection();
        }
        #endregion

        #region Projector Control eneble判定
        /// <summary>
        /// Returns true for any item that is not a projector or a group. A projector is blocked
        /// while auto-correction, a firmware update or message broadcasting is running.
        /// </summary>
        private bool IsEnableProjectorControl(NodeItemData item)
        {
            bool isEnable = true;

            if (item.Kind == MonitorItemKind.Projector)
            {
                if (true == item.IsProcessedItemAutoCorrection())
                {
                    // 自動補正実行中
                    isEnable = false;
                }
                else if (true == item.IsProcessedItemFWUpdate())
                {
                    // FW実行中
                    isEnable = false;
                }
                else if (item.ProcessedItem == NodeItemData.ProcessItem.MessageBroadcasting)
                {
                    isEnable = false;
                }
            }
            else if (item.Kind == MonitorItemKind.Group)
            {
                // Recurses through the child nodes and stops at the first blocked one, so a group
                // is enabled only if every descendant projector is. An empty group stays true.
                for (int i = 0; i < item.Nodes.Count; i++)
                {
                    isEnable = IsEnableProjectorControl(item.Nodes[i]);
                    if (false == isEnable) { break; }
                }
            }

            return isEnable;
        }
        #endregion

        #region Button ClickEvent
        // Power/AV Mute 有効判定は各アイテムから判断する

        /// <summary>
        /// Main ProectorControl ボタンイベント
        /// </summary>
        private void ClickEventProjectorControl(object sender, RoutedEventArgs e)
        {
            // Main ProjectorControl
            List<NodeItemData> lstItem = null;
            // GroupViewは選択アイテム優先し、未選択の場合のみ全アイテム
            lstItem = GetMainViewListSelectedItem(false);

            // Nothing selected means nothing to send.
            if (lstItem == null || lstItem.Count <= 0) { return; }

            // ESCVP command event
            ESCVPnetCommandControlEvent.EventKind escvpCommand = ESCVPnetCommandControlEvent.EventKind.Null;
            // PJLink command event
            PJLinkCommand.PJLINK_COMMAND_ID pjlinkCommand = PJLinkCommand.PJLINK_COMMAND_ID.UNKOWN;
            // Check source
            if (this.btnReload.Equals(e.Source) == true)
            {
                // Reload is handled apart from the commands below. It polls the selected items and
                // returns without touching AcquiringFlg.
                PollingAllProjector(lstItem);
                return;
            }
            else if (this.menuItemPowerOn.Equals(e.Source) == true)
            {
                // Power and AV mute set both an ESC/VP event and a PJLink command id. The
                // input-source items below set only the ESC/VP event, so pjlinkCommand stays
                // UNKOWN for them.
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.IMPowerOn;
                pjlinkCommand = PJLinkCommand.PJLINK_COMMAND_ID.POWER_ON;
            }
            else if (this.menuItemPowerOff.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.IMPowerOff;
                pjlinkCommand = PJLinkCommand.PJLINK_COMMAND_ID.POWER_OFF;
            }
            else if (this.menuItemAVMuteOn.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.AVMuteOn;
                pjlinkCommand = PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_ON;
            }
            else if (this.menuItemAVMuteOff.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.AVMuteOff;
                pjlinkCommand = PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_OFF;
            }
            else if (this.menuItemInputHDMI1.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI1;
            }
            else if (this.menuItemInputHDMI2.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI2;
            }
            else if (this.menuItemInputHDMI3.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI3;
            }
            else if (this.menuItemInputComputer1.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceComputer1;
            }
            else if (this.menuItemInputComputer2.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceComputer2;
            }
            else if (this.menuItemInputHDBaseT.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceHDBaseT;
            }
            else if (this.menuItemInputSDI.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceSDI;
            }
            else if (this.menuItemInputBNC.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceBNC;
            }
            else if (this.menuItemInputUSB1.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceUSB1;
            }
            else if (this.menuItemInputUSB2.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceUSB2;
            }
            else if (this.menuItemInputUSBDisplay.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceUSBDisplay;
            }
            else if (this.menuItemInputLAN.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceLAN;
            }
            else if (this.menuItemInputScreenMirroring1.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring1;
            }
            else if (this.menuItemInputScreenMirroring2.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring2;
            }
            else if (this.menuItemInputWhiteBoard.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceWhiteBoard;
            }
            else if (this.menuItemInputDisplayPort.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceDisplayPort;
            }
            else if (this.menuItemInputVideoBNC.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceVideoBNC;
            }
            else if (this.menuItemInputVideoRCA.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceVideoRCA;
            }
            else if (this.menuItemInputSVideo.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceSVideo;
            }
            else if (this.menuItemInputSDPlayer.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceSDPlayer;
            }
            else if (this.menuItemInputSpotlight.Equals(e.Source) == true)
            {
                escvpCommand = ESCVPnetCommandControlEvent.EventKind.SourceSpotlight;
            }
            // Leaves when the click came from a control not matched above, because then neither
            // command was set.
            if (escvpCommand == ESCVPnetCommandControlEvent.EventKind.Null
                && pjlinkCommand == PJLinkCommand.PJLINK_COMMAND_ID.UNKOWN)
            {
                return;
            }

            // Each item is sent a command only if it is being watched, is not already acquiring,
            // and has no auto-correction or firmware update running.
            foreach (NodeItemData item in lstItem)
            {
                // アイテムが監視状態かつ取得権利がある場合のみ
                if (item.WatchStatus == FLG_ITEM_WATCH.ON)
                {
                    // acquiring flagのチェック
                    if (item.AcquiringFlg != AcquiringFlg.On)
                    {
                        // 自動補正実行中
                        if (false == item.IsProcessedItemAutoCorrection())
                        {
                            // FW実行中
                            if (false == item.IsProcessedItemFWUpdate())
                            {
                                // コマンドイベント発行
                                item.AcquiringFlg = AcquiringFlg.On;

                                // AcquiringFlg is set to On before the send, so a later click
                                // skips this item through the check above while the flag stays On.
                                // The item's protocol then picks which of the two prepared
                                // commands is sent, and an item with any other protocol is
                                // skipped.
                                if (item.Protocol == PjProtocol.EscVp)
                                {
                                    MonitorEngine.engine.Communication.SendCommand(item, escvpCommand);
                                }
                                else if (item.Protocol == PjProtocol.PJLink)
                                {
                                    // PJLink commands are wrapped with the item's PJLinkClass and
                                    // an empty parameter string.
                                    MonitorEngine.engine.Communication.SendCommand(item, new PJLinkCommandControlEvent(item.PJLinkClass, pjlinkCommand, ""));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the slot-source submenu each time it opens, so it reflects the engine's current
        /// slot list.
        /// </summary>
        private void menuItemInputSlot_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (sender.Equals(menuItemInputSlot) == true)
            {
                /* InputSlot情報の更新を開始 */
                menuItemInputSlot.Items.Clear();
                // Entries are keyed by display Name, so a name that repeats keeps the first
                // OrgName seen. The empty catch skips an entry whose Name cannot be used as a key,
                // such as null, which makes the Dictionary throw.
                Dictionary<string, string> LightList = new Dictionary<string, string>();
                foreach (var item in MonitorEngine.Engine.SlotSourceGetList())
                {
                    try
                    {
                        if (false == LightList.ContainsKey(item.Name))
                        {
                            LightList.Add(item.Name, item.OrgName);
                        }
                    }
                    catch { }
                }

                foreach (KeyValuePair<string, string> kvp in LightList)
                {
                    // The menu shows Name, while Tag carries OrgName, which
                    // menuItemInputSlot_Click later reads and sends.
                    MenuItem item = new MenuItem();
                    item.Header = kvp.Key;
                    item.Tag = kvp.Value;
                    item.Click += new RoutedEventHandler(menuItemInputSlot_Click);
                    menuItemInputSlot.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Input Change/Slot N
        /// </summary>
        private void menuItemInputSlot_Click(object sender, RoutedEventArgs e)
        {
            // sender
            MenuItem baseitem = sender as MenuItem;
            // Tag is read without a null check and is expected to be set when the submenu is
            // built.
            if (baseitem == null) { return; }
            string name = baseitem.Tag.ToString();

            // Main ProjectorControl
            List<NodeItemData> lstItem = null;
            // GroupViewは選択アイテム優先し、未選択の場合のみ全アイテム
            lstItem = GetMainViewListSelectedItem(false);

            if (lstItem == null || lstItem.Count <= 0) { return; }

            // Uses the same per-item gate as ClickEventProjectorControl but does not set
            // AcquiringFlg. Only ESC/VP projectors are sent the slot command, and any other
            // protocol is skipped.
            foreach (NodeItemData item in lstItem)
            {
                // アイテムが監視状態かつ取得権利がある場合のみ
                if (item.WatchStatus == FLG_ITEM_WATCH.ON)
                {
                    // acquiring flagのチェック
                    if (item.AcquiringFlg != AcquiringFlg.On)
                    {
                        // 自動補正実行中
                        if (false == item.IsProcessedItemAutoCorrection())
                        {
                            // FW実行中
                            if (false == item.IsProcessedItemFWUpdate())
                            {
                                // ESCVPのコマンドイベント発行
                                if (item.Protocol == PjProtocol.EscVp)
                                {
                                    MonitorEngine.engine.SlotSourceSendCommand(item, name);
                                }
                            }
                        }
                    }
                }
            }
        }
        #region Projector Web
        /// <summary>
        /// ProjectorControl web 接続
        /// </summary>
        /// <param name="items">対象アイテム</param>
        public void ProjectorControlWeb(List<NodeItemData> items)
        {
            // Opens the projector's web page over plain HTTP at its IP address.
            string protocol = "http://";

            // Only a selection of exactly one item goes on. An empty selection or more than one
            // item returns without doing anything.
            if (items.Count <= 0) { return; }
            if (items.Count != 1) { return; }

            NodeItemData target = items[0];
            string ipAddress = string.Empty;
            // IPアドレスから接続
            ipAddress = target.IpAddress;

            // A launch failure is only written to the log, and no message is shown to the user.
            if (false == MonitorEngine.ProcessExecute(protocol + ipAddress))
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "Faild to ProjectorControlWeb.", MethodBase.GetCurrentMethod().Name);
            }

        }
        #endregion
        #region Projector Release note
        /// <summary>
        /// プロジェクターのリリースノート起動
        /// </summary>
        /// <param name="LatestFWUniqueID">最新FWのID</param>
        public void ProjectorReleaseNote(long LatestFWUniqueID)
        {
            // The engine looks up the release note by the firmware's unique id. A false return
            // shows an error dialog.
            if (false == Model.MonitorEngine.Engine.FWUpdateShowLatestFWInfoReleaseNote(LatestFWUniqueID))
            {
                Common.CustomMessage.Show(Common.MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_RELEASENOTE_SHOW_FAILED, GaldaLix.View.Common.MSG_BUTTON.OK);
            }

        }
        #endregion
        #region FW License
        /// <summary>
        /// FW License
        /// </summary>
        public void FWFWLicense()
        {
            // Passes straight through to the engine, which displays the firmware license.
            Model.MonitorEngine.Engine.FWUpdateShowFWLicense();
        }
        #endregion
        #region Projector Auto Correction
        /// <summary>
        /// プロジェクターの自動補正
        /// </summary>
        /// <param name="items">対象アイテム</param>
        /// <param name="type">自動補正</param>
        public void ProjectorAutoCorrect(List<NodeItemData> items, AutoCorrectionType type)
        {
            // Exactly one item is required. An empty or multiple selection returns silently with
            // no message.
            if (items.Count <= 0) { return; }
            if (items.Count > 1) { return; }    // 複数選択は禁止

            NodeItemData target = items[0];

            // Only ESC/VP projectors go on. Any other protocol returns without a message.
            if (target.Protocol == PjProtocol.EscVp)
            {
                // 対象アイテム
                bool isSelect = false;
                // Only color and screen correction are started here. Light-source correction and
                // any other type return silently.
                switch (type)
                {
                    case AutoCorrectionType.Color:
                    case AutoCorrectionType.Screen:
                        break;
                    case AutoCorrectionType.LightSource:
                    default:
                        return;
                }

                // プロジェクターのカラー調整(EscVp)
                if (type == AutoCorrectionType.Color)
                {
                    // カラー調整実行可能判断(NG割り込み)
                    if (target.IsAutoCorrectionType(AutoCorrectionType.Color) == true
                        && target.IsEnableAutoCorrectionType(AutoCorrectionType.Color) == true
                        && target.ProcessedItem == NodeItemData.ProcessItem.Non)
                    {
                        // The command is sent only if the projector supports color correction, has
                        // it enabled, and is running nothing else (ProcessedItem is Non). A send
                        // that returns false leaves isSelect false, the same as failing any of
                        // these checks.
                        if (MonitorEngine.engine.Communication.RunAutoCorrection(target, AutoCorrectionType.Color) == true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MainWindow ProjectorAutoCorrect Color Calibration command sended.", MethodBase.GetCurrentMethod().Name);
                            isSelect = true;
                        }
                    }
                    // Any failure, whether a check or the send, gives the same "not accepted"
                    // error.
                    if (false == isSelect)
                    {
                        Common.CustomMessage.Show(Common.MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_COLOR_CALIBRATION_EXECUTION_NOT_ACCEPT, GaldaLix.View.Common.MSG_BUTTON.OK);
                        return;
                    }
                }
                // プロジェクターの画面位置合わせ(EscVp)
                else if (type == AutoCorrectionType.Screen)
                {
                    // Screen matching uses the same three checks and the same send result as color
                    // correction, with its own error message.
                    if (target.IsAutoCorrectionType(AutoCorrectionType.Screen) == true
                        && target.IsEnableAutoCorrectionType(AutoCorrectionType.Screen) == true
                        && target.ProcessedItem == NodeItemData.ProcessItem.Non)
                    {
                        if (MonitorEngine.engine.Communication.RunAutoCorrection(target, AutoCorrectionType.Screen) == true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MainWindow ProjectorAutoCorrect Screen Matching command sended.", MethodBase.GetCurrentMethod().Name);
                            isSelect = true;
                        }
                    }
                    if (false == isSelect)
                    {
                        Common.CustomMessage.Show(Common.MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_SCREEN_MATCH_EXECUTION_NOT_ACCEPT, GaldaLix.View.Common.MSG_BUTTON.OK);
                    }
                }
            }
        }

        /// <summary>
        /// プロジェクターのリフレッシュ取消
        /// </summary>
        /// <param name="items">対象アイテム</param>
        public void ProjectorAutoCorrectRefreshCancel(List<NodeItemData> items)
        {
            // An empty list returns before the confirmation dialog is shown. Anything but Yes
            // cancels.
            if (items.Count <= 0) { return; }

            // MessageDialog
            Common.MSG_RESULT result = Common.CustomMessage.Show(Common.MSG_TYPE.QUESTION, Properties.Resources.LOC_MSG_REFRESH_MODE_CANCEL_ENQUIRY, GaldaLix.View.Common.MSG_BUTTON.YES_NO);
            if (result != Common.MSG_RESULT.YES) { return; }

            bool isSelect = true;
            // Only ESC/VP projectors that support refresh mode and are running it now get the
            // cancel command. Other items are skipped silently.
            foreach (NodeItemData target in items)
            {
                if ((target.Protocol == PjProtocol.EscVp)
                    && (target.IsAutoCorrectionType(AutoCorrectionType.RefreshMode) == true)
                    && (target.ProcessedItem == NodeItemData.ProcessItem.AutoCorrectionRefreshMode))
                {
                    // A failed send does not stop the loop, so the remaining items are still
                    // tried.
                    if (MonitorEngine.engine.Communication.RunAutoCorrectionRefreshCancel(target) == false)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MainWindow ProjectorAutoCorrect RefreshCancel command send Failed.", MethodBase.GetCurrentMethod().Name);
                        isSelect = false;
                    }
                }
            }

            // One combined error, asking the user to try again, is shown if any send failed. If no
            // item qualified, no message appears.
            if (false == isSelect)
            {
                string msg = string.Format("{0}\r\n{1}", Properties.Resources.LOC_MSG_REFRESH_MODE_CANCEL_EXECUTION_NOT_ACCEPT, Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                Common.CustomMessage.Show(Common.MSG_TYPE.ERROR, msg, GaldaLix.View.Common.MSG_BUTTON.OK);
            }
        }
        #endregion
        #endregion
        #region Projector Web remoteCameraDirect.html Access
        /// <summary>
        /// ProjectorControl web remoteCameraDirect page Access
        /// </summary>
        /// <param name="items">対象アイテム</param>
        public void ProjectorControlRemoteCameraAccess(List<NodeItemData> items)
        {
            // A format string and not a bare scheme: {0} is filled with the IP address to give an
            // HTTPS URL for the projector's remoteCameraDirect page.
            string protocol = "https://{0}/webconf/remoteCameraDirect.html";

            // As with ProjectorControlWeb, only a single selected item is acted on.
            if (items.Count <= 0) { return; }
            if (items.Count > 1) { return; }

            NodeItemData target = items[0];
            string ipAddress = string.Empty;
            // IPアドレスから接続
            ipAddress = target.IpAddress;

            // A launch failure is only logged.
            if (false == MonitorEngine.ProcessExecute(string.Format(protocol, target.IpAddress)))
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "Faild to ProjectorControlRemoteCameraAccess.", MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
        #region other control
        #region TreeView Hide
        /// <summary>
        /// TreeViewを非表示に
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ButtonTreeHide(object sender, RoutedEventArgs e)
        {
            // ツリー領域を保存
            oldGridCol1Width = GridCol1.Width.Value;
            // ツリー領域を非表示に
            GridCol1.Width = new System.Windows.GridLength(0, GridUnitType.Pixel);
            // MinWidth goes to 0 together with the width, because a column's MinWidth would
            // otherwise keep it from collapsing. The width saved just above is what ButtonTreeShow
            // restores.
            GridCol1.MinWidth = 0;
            // 表示ボタン有効化
            btnTreeShow.Visibility = Visibility.Visible;
            // 非表示ボタン無効化
            btnTreeHide.Visibility = Visibility.Collapsed;
            // スプリッター無効化
            splitter.IsEnabled = false;
        }
        #endregion
        #region TreeView Show
        /// <summary>
        /// TreeViewを表示に
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ButtonTreeShow(object sender, RoutedEventArgs e)
        {
            // ツリー領域を復元
            GridCol1.MinWidth = 200;
            // MinWidth 200 is set before the saved width, so a saved width below 200 still shows
            // as at least 200 pixels.
            GridCol1.Width = new System.Windows.GridLength(oldGridCol1Width, GridUnitType.Pixel);
            // 表示ボタン無効化
            btnTreeShow.Visibility = Visibility.Collapsed;
            // 非表示ボタン有効化
            btnTreeHide.Visibility = Visibility.Visible;
            // スプリッター有効化
            splitter.IsEnabled = true;
        }
        #endregion
        #region Slider Value Change
        /// <summary>
        /// Snaps the slider to the nearest multiple of ten. For example, 134 times 0.1 is 13.4,
        /// which rounds to 13 and divides back to 130. 135 gives 13.5, which rounds away from zero
        /// to 14, so 140.
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 0.1誤差無くすため
            double scale = Math.Pow(10.0, -1);
            slider.Value = Math.Round(slider.Value * scale, MidpointRounding.AwayFromZero) / scale;
            updateScale(slider.Value);
        }
        private void ClickIncreaseButton(object sender, RoutedEventArgs e)
        {
            // Both buttons step the slider by 10 through GroupViewSliderValueChange. The new value
            // then passes through slider_ValueChanged.
            GroupViewSliderValueChange(true);
        }
        private void ClickDecreaseButton(object sender, RoutedEventArgs e)
        {
            GroupViewSliderValueChange(false);
        }
        #endregion
        #region Group View Slider Value Change Process
        /// <summary>
        /// Slider Value Change Process
        /// </summary>
        /// <param name="increse">Increse or Decrease value</param>
        public void GroupViewSliderValueChange(bool increse)
        {
            // The limit is checked on the value before the step: a value of 200 or more blocks
            // increasing, and 10 or less blocks decreasing.
            if (increse == true)
            {
                // Increase process
                if (slider.Value < 200)
                {
                    slider.Value = slider.Value + 10;
                }
            }
            else
            {
                // Decrease process
                if (slider.Value > 10)
                {
                    slider.Value = slider.Value - 10;
                }
            }
        }
        #endregion
        #region GroupViewScale Process
        /// <summary>
        /// GroupViewScale Scale Change
        /// </summary>
        /// <param name="newScale">new scale</param>
        private void updateScale(double newScale)
        {
            // Returns if Navigation is null.
            if (null == this.Navigation) { return; }

            // The scale applies only while the group view is showing.
            if (GetPresentMonitorItemView() != MonitorItemViewKind.GroupView) { return; }

            // スケールの有効範囲の判断
            if ((newScale < 10) || (newScale > 200)) { return; }

            // The slider value is a percentage, so 130 becomes a scale factor of 1.3.
            scale = newScale / 100;
            if (newScale == scale) { return; }

            // Scales the group canvas's layout in both directions and stores the factor on the
            // group list, then has the list redraw its projector information with
            // AfterChangeProjectorInfo(false).
            this.MainViewListGroup.canvasMain.LayoutTransform = new ScaleTransform(scale, scale);
            MainViewListGroup.Scale = scale;
            MainViewListGroup.AfterChangeProjectorInfo(false);
        }
        #endregion
        #endregion
    }
}
