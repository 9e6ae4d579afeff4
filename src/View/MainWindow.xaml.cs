/*
 * Code-behind for the main window that handles menu commands and keeps three views of the
 * monitored items in step: the engine's tree of group and projector nodes, the stored database
 * records, and the grouped list on screen. Most commands read the current list selection, open a
 * modal dialog, and then change the engine tree through Engine or Engine.DataMgr. After any change
 * to the tree, the code calls MainViewListGroup.SetItems and then GroupViewUpdateLines to redraw
 * the list. Group registration pauses the background database saving first and always restarts it
 * afterwards. Projector commands first narrow the selection to unique projector nodes, then hand
 * them to the communication layer for a detail refresh.
 */
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.Properties;
using GaldaLix.View.Common;
using GaldaLix.View.Control;
using GaldaLix.View.Control.Main;
using GaldaLix.View.Control.Option;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using static GaldaLix.Model.Data.info.BasicItemInfo;
using static GaldaLix.Model.Data.info.EnvironmentInfo;
using static GaldaLix.View.GroupRegisterEditWindow;
using static GaldaLix.View.MainWindow;

namespace GaldaLix.View
{
    /// <summary>
    /// <para>メイン画面</para>
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// アイテムを削除する
        /// </summary>
        /// <param name="items"></param>
        /// <param name="isShowMessage"></param>
        /// <param name="isVisibleCheckItemAll"></param>
        /// <param name="isShowErrorMessage"></param>
        /// <returns></returns>
        private int NodeItemRemove(List<NodeItemData> items, ref bool isShowMessage, ref bool isVisibleCheckItemAll, ref bool isShowErrorMessage)
        {
            // Return code: 0 means removed (or nothing to do), 1 means skipped or declined, and -1
            // means a removal failed. With several items, the value returned is the code from the
            // last item processed.
            int result = 0;
            // Starts true so that the error dialog at the end only appears after some removal has
            // actually reported a failure.
            bool isAllRemoveEnd = true; // 削除に失敗した場合は false になる。

            // An empty list returns before the list is refreshed, so nothing on screen changes.
            if (items.Count <= 0)
            {
                // 何もしない
                return 0;
            }
            else if (1 == items.Count)
            {
                // 削除確認
                NodeItemData item = items[0];
                // Only projectors and groups get a prompt. A group with no children uses the
                // single-item wording, and a group with children uses the wording for removing
                // several items.
                string title = string.Empty;
                string message = string.Empty;

                if ((MonitorItemKind.Projector == item.Kind) ||
                    (MonitorItemKind.Group == item.Kind && 0 == item.NodesItemGroupView.Count))
                {
                    title = Properties.Resources.LOC_APP_VERSION;
                    message = string.Format(Properties.Resources.LOC_MSG_ENQUIRY_REMOVE_ITEM, item.Name);
                }
                else if (MonitorItemKind.Group == item.Kind && 0 < item.NodesItemGroupView.Count)
                {
                    title = Properties.Resources.LOC_APP_VERSION;
                    message = string.Format(Properties.Resources.LOC_MSG_ENQUIRY_REMOVE_ITEMS, item.Name);
                }
                else
                {
                    // 対象が削除できない、もしくは該当しない場合はスキップ
                    return 1;
                }

                // 複数の選択項目にはすべてに適用する チェックボックスの状態を記憶する
                bool isDoRemove = false;
                // isShowMessage is false once the user has ticked "apply to all", so later items
                // in the same batch are removed without asking again.
                if (isShowMessage)
                {
                    // The batch path always passes true here, so each prompt in a multi-item
                    // removal shows the "apply to all" checkbox. A single removal with the flag
                    // false uses the plain Yes/No message instead.
                    if (isVisibleCheckItemAll)
                    {
                        CheckableMessageBox dialog = new CheckableMessageBox(string.Format("{0}", message), title, MessageBoxButton.YesNo, MSG_TYPE.QUESTION);
                        dialog.Owner = this;
                        dialog.SetCheckBoxStatus(true, Properties.Resources.LOC_APPLY_ALL);
                        // ShowDialog returns null or false when the user chooses No or closes the
                        // dialog. Either way isDoRemove stays false and the item is reported as
                        // skipped.
                        Nullable<bool> ret = dialog.ShowDialog();
                        if (ret.HasValue && true == ret.Value)
                        {
                            // OK
                            bool reply = dialog.GetCheckboxChecked();
                            // Writing back through the ref flag carries the checkbox choice to the
                            // caller's loop. For example, Yes with the box ticked on the first of
                            // three items removes items two and three silently.
                            isShowMessage = !reply;

                            isDoRemove = true;
                        }
                    }
                    else
                    {
                        MSG_RESULT ret = CustomMessage.Show(MSG_TYPE.QUESTION, message, MSG_BUTTON.YES_NO, title, null);
                        if (MSG_RESULT.YES == ret)
                        {
                            isDoRemove = true;
                        }
                    }
                }
                else
                {
                    isDoRemove = true;
                }

                if (isDoRemove)
                {
                    // Removes the node together with its children. A false result marks the whole
                    // call as failed, so the shared error message can be shown.
                    isAllRemoveEnd = NodeItemRemoveNodeAndChilds(item);

                    if (false == isAllRemoveEnd)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                // The batch uses its own prompt flags, so the caller's isShowMessage and
                // isVisibleCheckItemAll stay unchanged. The inner calls start with the error flag
                // false, which stops each item from showing its own error dialog.
                bool isVisibleCheckItemAll2 = true;
                bool isShowMessage2 = true;
                bool isShowErrorMessage2 = false;
                // Always takes the head of the list and removes it from the caller's list at the
                // end of each pass. After a full run the list passed in is empty.
                while (0 < items.Count)
                {
                    NodeItemData item = items[0];
                    List<NodeItemData> listItem = new List<NodeItemData>();
                    listItem.Add(item);
                    // Each item goes through the single-item branch above by recursion. That
                    // recursion also refreshes the on-screen list once per item.
                    result = NodeItemRemove(listItem, ref isShowMessage2, ref isVisibleCheckItemAll2, ref isShowErrorMessage2);
                    if (1 == result &&
                        (MonitorItemKind.Projector == item.Kind || MonitorItemKind.Group == item.Kind))
                    {
                        // If the user declines a projector or group, the rest of the batch stops.
                        // For example, answering No on the first of three selected items leaves
                        // all three in place and in the list.
                        break;
                    }
                    else if (-1 == result)
                    {
                        // Failures are collected instead of reported one by one. The final check
                        // then shows a single error message for the whole batch.
                        isShowErrorMessage = true;
                        isAllRemoveEnd = false;
                    }

                    items.Remove(item);
                }
            }

            // 一覧を更新する
            MainViewListGroup.SetItems(Engine.NodeRootItem.NodesItemGroupView);
            // Rebuilds the drawn tree lines after SetItems has replaced the list contents. Every
            // add, move and remove in this class does the same.
            MainViewListGroup.GroupViewUpdateLines();

            // Both conditions must hold. A failed removal inside a batch does not pop up here,
            // because the inner call's error flag is false; the outer call reports it once.
            if (isShowErrorMessage && false == isAllRemoveEnd)
            {
                // The message joins two resource strings with CRLF, so they show as two lines in
                // one dialog.
                string message = string.Format("{0}\r\n{1}", Properties.Resources.LOC_MSG_ITEM_REMOVE_FAILED_RUNNING,
                            Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                CustomMessage.Show(MSG_TYPE.ERROR, message, MSG_BUTTON.OK, null, null);
            }
            return result;
        }

        /// <summary>
        /// 監視項目を登録(Model参照)
        /// </summary>
        /// <param name="basic"></param>
        /// <param name="newItem">登録された項目</param>
        /// <returns>成功 = 0, 登録失敗 = -1）</returns>
        public int NodeItemRegistDatabase(BasicItemInfo basic, out ItemInfo newItem)
        {
            // Turns the engine's boolean result into 0 on success or -1 on failure. newItem
            // receives whatever the engine's out parameter holds, even when registration fails.
            int result = 0;

            if (false == Engine.NodeItemRegist(basic, out newItem))
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 監視項目を更新(Model参照)
        /// </summary>
        /// <param name="item"></param>
        public void NodeItemWriteDatabase(NodeItemData item)
        {
            // Only the node's ID is passed, so the engine writes what it already holds for that
            // item. Changes to the NodeItemData must reach the engine's copy before this call.
            Engine.NodeItemWriteDatabase(item.ID);
        }

        /// <summary>
        /// 該当プロジェクターが　IPアドレス(IPv4) と　MACアドレス(MAC) を持っているか
        /// </summary>
        /// <param name="protcol"></param>
        /// <param name="ipAddress"></param>
        /// <param name="macAddress"></param>
        /// <param name="nameProjector"></param>
        /// <returns>登録済み = true, 未登録 = false</returns>
        public bool NodeItemFindRegisteredDatabase(PjProtocol protcol, string ipAddress, string macAddress, string nameProjector)
        {
            // Scans every registered item and stops at the first match. The protocol and name
            // arguments are not compared.
            bool bFind = false;
            ProjectorItemInfo prjItem;
            foreach (int id in Engine.DataMgr.ItemInfos.Keys)
            {
                prjItem = Engine.DataMgr.ItemInfos[id].projectorInfo;
                // IP address is checked before MAC address, and an empty string never counts as a
                // match. For example, an item with an empty IP but MAC matching the argument is
                // found by the second test.
                if (!prjItem.IpAddress.Equals(string.Empty) && !ipAddress.Equals(string.Empty)
                        && prjItem.IpAddress.Equals(ipAddress))
                {
                    bFind = true;
                    break; // 登録済み（ protcol, nameProjector 指定は省略 ）
                }
                else if (!prjItem.MacAddress.Equals(string.Empty) && !macAddress.Equals(string.Empty)
                        && prjItem.MacAddress.Equals(macAddress))
                {
                    bFind = true;
                    break; // 登録済み（ protcol, nameProjector 指定は省略 ）
                }
            }
            return bFind;
        }

        /// <summary>
        /// <para>監視項目の総数が上限を超えないかどうかをチェックする。</para>
        /// </summary>
        /// <returns>登録可能 = true, 上限オーバー = false）</returns>
        public bool NodeItemCheckCountMaxRegisteredDatabase()
        {
            // === [中止条件] ===
            if (Engine.DataMgr.ItemInfos.Count >= NodeItemRegisterCountMax)
            {
                // The test uses >=, so registration is refused once the count has reached the
                // maximum, not only after it goes over. For example, with a maximum of 10 and 10
                // items stored, this returns false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 監視項目(Group)を登録（画面更新）
        /// </summary>
        /// <param name="newItem">登録する項目</param>
        /// <param name="nodeItemParentId">親のID</param>
        /// <returns>追加したノード</returns>
        public NodeItemData NodeItemAddGroup(ItemInfo newItem, int nodeItemParentId)
        {
            // A new group gets the position returned by GetViewInfoPosition and starts expanded.
            Point pos = GetViewInfoPosition();
            newItem.viewInfo.PositionX = pos.X;
            newItem.viewInfo.PositionY = pos.Y;
            newItem.viewInfo.Expanded = true;

            NodeItemData nodeItem = new NodeItemData(newItem);

            NodeItemData parent = null;
            // A negative parent ID skips the search. Either a negative ID or an ID that is not
            // found places the group directly under the root.
            if (0 <= nodeItemParentId)
            {
                parent = Engine.NodeRootItem.FindChildItem(nodeItemParentId);
            }

            if (null == parent)
            {
                // 上記以外はルートノードの下に登録する
                parent = Engine.NodeRootItem;
            }

            // グループパラメータ追加
            parent.AddChild(nodeItem);

            // 一覧を更新する
            MainViewListGroup.SetItems(Engine.NodeRootItem.NodesItemGroupView);
            MainViewListGroup.GroupViewUpdateLines();
            // Returns the newly created node, not the parent, so callers can write it to the
            // database.
            return nodeItem;
        }

        /// <summary>
        /// 監視項目(Projector)を登録（画面更新）
        /// </summary>
        /// <param name="newItem">登録する項目</param>
        /// <param name="nodeItemParentId">親のID</param>
        /// <returns>追加したノード</returns>
        public NodeItemData NodeItemAddProjector(ItemInfo newItem, int nodeItemParentId)
        {
            // Same steps as NodeItemAddGroup, but the projector keeps its default expanded state
            // and has a different fallback parent.
            Point pos = GetViewInfoPosition();
            newItem.viewInfo.PositionX = pos.X;
            newItem.viewInfo.PositionY = pos.Y;

            NodeItemData nodeItem = new NodeItemData(newItem);

            NodeItemData parent = null;
            if (0 <= nodeItemParentId)
            {
                parent = Engine.NodeRootItem.FindChildItem(nodeItemParentId);
            }

            // Without a valid parent the projector goes under the engine's non-group node rather
            // than the root, unlike NodeItemAddGroup.
            if (null == parent)
            {
                // 上記以外はグループなしに登録する
                parent = Engine.NodeNonGroup;
            }

            parent.AddChild(nodeItem);

            // Copies the environment setting for the temperature icon onto the new node, so it
            // matches projectors that already exist.
            nodeItem.IsVisibleGroupViewIconTemperature = Engine.DataMgr.EnvironmentInfo.BasicInfo.MainUIDispTempLvIconDisp;

            // 一覧を更新する
            MainViewListGroup.SetItems(Engine.NodeRootItem.NodesItemGroupView);
            MainViewListGroup.GroupViewUpdateLines();

            return nodeItem;
        }

        /// <summary>
        /// <para>プロジェクタ詳細情報を更新する。</para>
        /// </summary>
        /// <param name="projectors">プロジェクタ情報</param>
        private void UpdateProjectorDetailInfo(List<NodeItemData> projectors)
        {
            // Thin wrapper that hands the list unchanged to the communication layer.
            Engine.Communication.UpdateProjectorDetailInfo(projectors);
        }

        /// <summary>
        /// <para>全プロジェクタのポーリング要求を行う。</para>
        /// </summary>
        /// <param name="items">対象項目のリスト</param>
        public void PollingAllProjector(List<NodeItemData> items)
        {
            // Returns early on an empty selection, so the communication layer is not called with
            // an empty list.
            if (items.Count <= 0)
            {
                return;
            }

            // プロジェクタのみ更新するため、グループ配下のプロジェクタも含め絞る
            List<NodeItemData> projectorNodes = null;
            // Keyed by node ID so that a projector selected directly and also reached through a
            // selected group is requested only once. For example, selecting group G (projectors 3
            // and 5) plus projector 5 gives IDs 3 and 5.
            Dictionary<int, NodeItemData> ids = new Dictionary<int, NodeItemData>();
            foreach (NodeItemData item in items)
            {
                switch (item.Kind)
                {
                    case MonitorItemKind.Group:
                        // For a group, its projector nodes are collected and the group node itself
                        // is left out. Items of any other kind are ignored by the default branch.
                        foreach (var nodeItem in item.NodesProjector)
                        {
                            if (false == ids.Keys.Contains(nodeItem.ID))
                            {
                                ids.Add(nodeItem.ID, nodeItem);
                            }
                        }
                        break;
                    case MonitorItemKind.Projector:
                        if (false == ids.Keys.Contains(item.ID))
                        {
                            ids.Add(item.ID, item);
                        }
                        break;
                    default:
                        break;
                }
            }

            projectorNodes = ids.Values.ToList();
            UpdateProjectorDetailInfo(projectorNodes);
        }

        /// <summary>
        /// アプリ起動時
        /// </summary>
        private void PollingAllProjector_AppRun()
        {
            // 全てのプロジェクターの情報を更新する
            Tools.DebugLog("MainWindow.PollingAllProjector_AppRun", LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE,
                " - Start.");

            // Takes every projector under the root and passes it to PollingAllProjector, which
            // handles duplicates and any empty result.
            List<NodeItemData> items = Engine.NodeRootItem.NodesProjector.ToList();
            PollingAllProjector(items);

            Tools.DebugLog("MainWindow.PollingAllProjector_AppRun", LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE,
                " - End.");
        }

        
        /// <summary>
        /// <para>プロジェクタ登録情報を更新する</para>
        /// </summary>
        /// <param name="items">対象項目</param>
        public void UpdateRegistrationInformation(List<NodeItemData> items)
        {
            // 対象が0なら何もしない
            if (0 == items.Count)
            {
                return;
            }

            // Non-projector items are passed over here but are still included in the detail update
            // at the end.
            foreach (NodeItemData item in items)
            {
                if (item.Kind == MonitorItemKind.Projector)
                {
                    // エクスポートの一時的な値の為、セットする。
                    item.IsPJInfoReAcquisition = true;
                    // The re-acquire flag is written to the database right away for each
                    // projector, before the detail update begins.
                    NodeItemWriteDatabase(item);
                }
            }

            // プロジェクタ詳細情報を更新する
            UpdateProjectorDetailInfo(items);
        }

        /// <summary>
        /// <para>プロジェクタを機器交換する</para>
        /// </summary>
        /// <param name="items">対象項目</param>
        public void ProjectorReplaceEquipment(List<NodeItemData> items)
        {
            // Records whether the user chose to delete projector history. It stays false for a No
            // answer.
            bool isDeleteHistry = false;

            // 対象が0なら何もしない
            if (0 >= items.Count)
            {
                return;
            }

            // 確認ダイアログ
            string message = string.Format("{0}\r\n{1}", Properties.Resources.LOC_REPLACE_EQUIPMENT_UPDATE_PJ_INFO, Properties.Resources.LOC_MSG_ENQUIRY_REMOVE_PJ_HISTORY);
            // Yes means replace and delete the history, No means replace and keep the history, and
            // Cancel or any other result stops the method before anything is sent.
            MSG_RESULT status = CustomMessage.Show(MSG_TYPE.QUESTION, message, MSG_BUTTON.YES_NO_CANCEL, null, null);
            if (MSG_RESULT.YES == status)
            {
                isDeleteHistry = true;
            }
            else if (MSG_RESULT.NO == status)
            {
                // 処理を継続する
            }
            else
            {
                // 処理を中断する
                return;
            }

            // ITEM_KIND_PROJECTOR 以外は除く
            // プロトコルが PJプロトコル種別：EscVP21(6)以外は対象外
            // EasyMP Network Screen Utility から機器交換実行（Notifyコマンド受信）されていないプロジェクタは対象外
            List<NodeItemData> itemsTmp =
                items.FindAll(delegate (NodeItemData item) {
                    // Only projectors using the EscVp protocol that have received a
                    // replace-equipment notification pass the filter. Every other selected item is
                    // dropped without a message.
                    if (item.Kind != MonitorItemKind.Projector)
                        return false;
                    if (item.Protocol != PjProtocol.EscVp)
                        return false;
                    if (false == item.IsNotifyReplaceEquipment())
                        return false;
                    return true;
                });

            // パケット送信
            Engine.ProjectorReplaceEquipment(itemsTmp, isDeleteHistry);

            // プロジェクタ登録情報を更新する
            UpdateRegistrationInformation(itemsTmp);
        }

        /// <summary>
        /// メインウィンドウのメニュー項目のクリック動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindowMenubarClickMenuItem(object sender, System.Windows.RoutedEventArgs e)
        {
            // The checks below are separate if statements, not else-if. Only the exit branch
            // returns early; the sender is compared with each later menu item in turn.
            if (sender.Equals(menuItemSaveLog))
            {
                // [ 表示 ] → [ ログ ] → [ ログ保存 ]
                List<NodeItemData> nodeItems = GetMainViewListSelectedItem(false);

                // Passing false to GetMainViewListSelectedItem here, and for the watch commands,
                // asks for a different selection set than the true used by the property and delete
                // commands.
                ShowSaveLogWindow(this, SaveLogWindow.WindowMode.LogAll, nodeItems);
            }
            if (sender.Equals(menuItemiProProfile))
            {
                MplistExport();
            }
            if (sender.Equals(menuItemVersionInfo))
            {
                // [ ヘルプ ] → [ バージョン情報 ]
                ShowVersionInfomationWindow();
            }
            if (sender.Equals(menuItemApplicationExit))
            {
                // [ ステータス ] → [ アプリケーション終了 ]
                ApplicationExit();
                return;
            }

            // Both registration commands share the parent lookup. A single selected projector
            // gives its parent group, a single selected group gives itself, and any other
            // selection leaves parent null.
            bool isPJSeachRegister = sender.Equals(menuItemPJSearchRegister);
            bool isGroupRegister = sender.Equals(menuItemGroupRegister);
            if (isPJSeachRegister || isGroupRegister)
            {
                NodeItemData parent = null;
                List<NodeItemData> selecteds = GetMainViewListSelectedItem(true);
                if (1 == selecteds.Count)
                {
                    if (MonitorItemKind.Projector == selecteds[0].Kind)
                    {
                        parent = selecteds[0].Parent;
                    }
                    else if (MonitorItemKind.Group == selecteds[0].Kind)
                    {
                        parent = selecteds[0];
                    }
                }

                // [ ステータス ] → [ プロジェクター検索・登録 ] or [ ステータス ] → [ グループ新規登録 ]
                if (isPJSeachRegister)
                {
                    ShowPJSearchRegisterWindow(parent);
                }
                else if (isGroupRegister)
                {
                    ShowGroupRegisterWindow(parent);
                }
            }

            if (sender.Equals(menuItemProperty))
            {
                // [ ステータス ] → [ プロパティ表示/設定 ]
                // メニューの右クリックしたところで判断しているが、
                // 選択している情報をviewModelから取得して、メニュー毎に判定する
                List<NodeItemData> nodeItems = GetMainViewListSelectedItem(true);
                // The kind of the first selected item decides which property window opens.
                if (1 > nodeItems.Count)
                {
                    // 何もしない(本来はここに来ないはず..
                    return;
                }

                NodeItemData item1st = nodeItems[0];

                if (MonitorItemKind.Projector == item1st.Kind)
                {
                    // プロジェクターのプロパティ表示/設定
                    if (1 == nodeItems.Count)
                    {
                        ShowPJPropertyWindow(item1st);
                    }
                    else
                    {
                        // More than one selected projector opens the multi-projector property
                        // window instead of the single one.
                        ShowMultiPJPropertyWindow(nodeItems);
                    }
                }
                else if (MonitorItemKind.Group == item1st.Kind)
                {
                    // A group can only be edited when it is the sole selected item. With several
                    // items selected the command does nothing.
                    if (1 < nodeItems.Count)
                    {
                        // 何もしない(本来はここに来ないはず..
                        return;
                    }
                    ShowGroupEditWindow(item1st);
                }
            }
            if (sender.Equals(menuItemWatchOn))
            {
                // [ ステータス ] → [ 監視中にする ]
                List<NodeItemData> items = GetMainViewListSelectedItem(false);
                NodeItemWatchStatus(items, FLG_ITEM_WATCH.ON);
            }
            if (sender.Equals(menuItemWatchOff))
            {
                // [ ステータス ] → [ 監視しない ]
                List<NodeItemData> items = GetMainViewListSelectedItem(false);
                NodeItemWatchStatus(items, FLG_ITEM_WATCH.OFF);
            }
            if (sender.Equals(menuItemDelete))
            {
                // [ ステータス ] → [ 削除 ]
                List<NodeItemData> items = GetMainViewListSelectedItem(true);
                // Sends the whole selection to the removal path, which asks for confirmation per
                // item as described in NodeItemRemove.
                NodeItemRemove(items);
            }
            if (sender.Equals(menuItemAppLock))
            {
                // [ ステータス ] → [ アプリケーションロック 有効 ]
                ApplicationLock(true);
            }
            if (sender.Equals(menuItemAppUnLock))
            {
                // [ ステータス ] → [ アプリケーションロック 無効 ]
                ApplicationLock(false);
            }
            if (sender.Equals(this.menuItemOptionSetting))
            {
                // [ ステータス ] → [ オプション設定 ]
                UpdateListColumnWidth();
                // Column widths are saved first, so the option window reads the current list
                // layout.
                ShowOptionSettingWindow(false, OptionListItemTab.ListType.DETAIL);
            }
            if (sender.Equals(this.menuItemScheduleSetting))
            {
                ShowScheduleSettingWindow();
            }
            if (sender.Equals(this.menuItemScheduleOn))
            {
                SetMonitorSchedule(true);
            }
            if (sender.Equals(this.menuItemScheduleOff))
            {
                SetMonitorSchedule(false);
            }

            if (sender.Equals(this.menuItemMessageBroadcasting))
            {
                ShowMessageBroadcastingWindow();
            }
        }

        /// <summary>
        /// mplistをエクスポート
        /// </summary>
        private void MplistExport()
        {
            try
            {
                // Flow: pick a group in a modal list, choose a target file, resolve the node to
                // export, then write the file. Cancelling at either dialog returns without
                // exporting.
                NodeItemData selectedGroup = null;
                string saveTargetFileName = string.Empty; // 保存先ファイル名
                NodeItemData parent = null;
                // 表示グループリストウィンドウのオプションを作成
                GroupListWindow groupList = new GroupListWindow(GroupListViewType.ExportMplist, this, Engine.NodeRootItem, null);
                groupList.Owner = Window.GetWindow(this);
                Nullable<bool> result = groupList.ShowDialog();
                // A null or false dialog result counts as cancel.
                if (!result.HasValue || !result.Value)
                {
                    // グループリストウィンドウが非活性化しているか、キャンセル
                    return;
                }

                // 選択中のグループ取得
                selectedGroup = groupList.GetSelectedGroup();

                // 選択したグループ名からmplistのファイル名を作成する
                string newMplistFileName = string.Format("{0}.mplist", selectedGroup.Name);

                // 表示ファイルフォルダダイアログ
                if (!DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.iProProfile
                                                                , ref saveTargetFileName
                                                                , newMplistFileName))
                {
                    // キャンセル
                    return;
                }

                // 選択したグループ以下をmpklist形式で出力する
                if (MonitorItemKind.Root == selectedGroup.Kind)
                {
                    // ルートグループを出力する
                    parent = Engine.NodeRootItem;
                }
                else if (MonitorItemKind.RootNonGroup == selectedGroup.Kind)
                {
                    // ノングループを出力する
                    parent = Engine.NodeNonGroup;
                }
                else
                {
                    // グループを出力する
                    parent = Engine.NodeRootItem.FindChildItem(selectedGroup.ID);
                }

                // mplist出力
                if (false == Engine.ExportMplistFile(parent, saveTargetFileName))
                {
                    // エラーダイアログ表示) ファイル・ネットワーク操作エラーが発生しました
                    string message = string.Format("{0}", Properties.Resources.LOC_MSG_EXPORT_FAILED);
                    CustomMessage.Show(MSG_TYPE.ERROR, message, MSG_BUTTON.OK, null, null);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs, the lookup or the export ends up here and is
                // written to the view log at error level.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", ex.ToString()), "MplistExport");
            }
        }

        /// <summary>
        /// プロジェクター検索・登録を起動する(MainWindow用)
        /// </summary>
        /// <param name="parent">登録する親</param>
        public void ShowPJSearchRegisterWindow(NodeItemData parent)
        {
            // The window gets all nodes under the root and the suggested parent, which is null
            // when no single projector or group was selected.
            PJSearchRegisterWindow subView = new PJSearchRegisterWindow(this, Engine.NodeRootItem.Nodes, parent);
            subView.Owner = this;
            subView.ShowDialog();
        }

        /// <summary>
        /// グループ新規登録を起動する(MainWindow用)
        /// </summary>
        /// <param name="parent">登録する親</param>
        public void ShowGroupRegisterWindow(NodeItemData parent)
        {
            GroupRegisterEditWindow subView = new GroupRegisterEditWindow(this,
                GroupRegisterEditWindowMode.Register, Engine.NodeRootItem.Nodes, parent);
            subView.Owner = this;
            Nullable<bool> result = subView.ShowDialog();
            // Changes are applied only when the dialog closes with true.
            if (result.HasValue && result.Value)
            {
                NodeItemData selectNodeParent = subView.GetParentNodeItem();
                string newDisplayName = subView.GetDisplayName();
                int newIconID = subView.GetIconIndex();

                // メインウィンドウのリストを更新
                NodeItemData newNodeItem = selectNodeParent;
                // newNodeItem starts as the chosen parent and is replaced through ref with the
                // group that UpdateGroupNodeInfo creates.
                UpdateGroupNodeInfo(selectNodeParent, newDisplayName, newIconID, ref newNodeItem);
            }
        }

        /// <summary>
        /// <para>グループ情報を更新する</para>
        /// <para>・DataManager内の格納データ</para>
        /// <para>・DBに格納されているデータ</para>
        /// <para>・メインウィンドウ上の一覧データ</para>
        /// </summary>
        /// <param name="selectNodeParent">変更する親のノード情報</param>
        /// <param name="newDisplayName">新しい表示名</param>
        /// <param name="newIconID">新しいアイコンID</param>
        /// <param name="newNodeItem">設定後のデータ</param>
        public void UpdateGroupNodeInfo(NodeItemData selectNodeParent,
            string newDisplayName, int newIconID, ref NodeItemData newNodeItem)
        {
            // The new group's record is built with the chosen parent's ID and an empty final
            // string argument. The icon index is set separately.
            ItemInfo modelGroupItem = null;
            BasicItemInfo newBasicItemInfo = new BasicItemInfo(MonitorItemKind.Group,
                                        newDisplayName, selectNodeParent.ID, string.Empty);
            newBasicItemInfo.IconIndex = newIconID;

            // Background database saving is paused for the whole registration, so the write below
            // does not overlap with it.
            try
            {
                // バックグラウンド保存を停止する
                if (false ==
                    Engine.DataMgr.RequestDemandDBBackGroundProcessStop(true))
                {
                    // この中に入ったという事は、全ノードの保存処理が終了できなかったという事。
                    throw new Exception();
                }

                // 監視項目を登録(Model参照)
                int regist = NodeItemRegistDatabase(newBasicItemInfo, out modelGroupItem);

                int parentNodeID = -1;
                // Only a group parent keeps its own ID. Any other parent kind maps to the root's
                // ID, and NodeItemAddGroup falls back to the root if that ID is not found.
                if (MonitorItemKind.Group == selectNodeParent.Kind)
                {
                    parentNodeID = selectNodeParent.ID;
                }
                else
                {
                    parentNodeID = Engine.NodeRootItem.ID; // root があるので なくても おｋ
                }

                // 画面にグループを登録する
                NodeItemData parentNodeData = NodeItemAddGroup(modelGroupItem, parentNodeID);

                // modelのグループ情報をDBに書き込む
                NodeItemWriteDatabase(parentNodeData);
                // Despite its name, parentNodeData is the new group node returned by
                // NodeItemAddGroup, and that node is what the caller receives.
                newNodeItem = parentNodeData;

                // プロパティウィンドウを開いているなら、更新する
                PJPropertyWindow_UpdateNodeItemData();
            }
            catch (Exception ex)
            {
                // Any failure in registering, adding or writing shows the generic internal-error
                // dialog. newNodeItem then keeps the value it had on entry.
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_APPLICATION_INTERNAL_ERROR, MSG_BUTTON.OK, null, null);
            }
            finally
            {
                // バックグラウンド保存を再開
                Engine.DataMgr.RequestDemandDBBackGroundProcessStart(true, false);
            }
        }

        /// <summary>
        /// グループ編集を起動する(MainWindow用)
        /// </summary>
        /// <param name="target">対象のノード</param>
        public void ShowGroupEditWindow(NodeItemData target)
        {
            GroupRegisterEditWindow subView = new GroupRegisterEditWindow(this,
                GroupRegisterEditWindowMode.Edit, Engine.NodeRootItem.Nodes, target);
            subView.Owner = this;
            Nullable<bool> result = subView.ShowDialog();
            // Edits are applied only when the dialog closes with true.
            if (result.HasValue && result.Value)
            {
                NodeItemData selectedItemEdit = subView.GetSelectedItemEdit();
                NodeItemData selectNodeParent = subView.GetParentNodeItem();
                string newDisplayName = subView.GetDisplayName();
                int newIconID = subView.GetIconIndex();

                // メインウィンドウのリストを更新
                NodeItemData newNodeItem = Engine.NodeRootItem.FindChildItem(selectedItemEdit.ID);
                newNodeItem.Name = newDisplayName;
                newNodeItem.IconID = newIconID;
                // A move happens only when the parent ID has changed. A group chosen as the new
                // parent is looked up again in the tree; any other choice moves the node to the
                // root.
                if (newNodeItem.ParentID != selectNodeParent.ID)
                {
                    // 親が変更された場合
                    NodeItemData addItem = null;    // 移動先のグループ情報
                    if (selectNodeParent.Kind == MonitorItemKind.Group)
                    {
                        // グループに移動した
                        addItem = Engine.NodeRootItem.FindChildItem(selectNodeParent.ID);
                    }
                    else
                    {
                        // グループがないグループに移動した
                        addItem = Engine.NodeRootItem;
                    }
                    // Removing from the old parent before adding to the new one keeps the node
                    // from appearing under two parents. Only the lines are redrawn here, not the
                    // whole list.
                    newNodeItem.Parent.RemoveChild(newNodeItem);
                    addItem.AddChild(newNodeItem);
                    this.MainViewListGroup.GroupViewUpdateLines();
                }
                if (newNodeItem.Parent != null)
                {
                    // Sorting is applied to the parent's children after any rename or move, so the
                    // edited group lands in sorted position.
                    newNodeItem.Parent.SortChildNodes(true);
                }

                // ProjectorItemInfoの初期処理を行う
                List<NodeItemData> projectors = newNodeItem.NodesProjector.ToList();
                foreach (NodeItemData projector in projectors)
                {
                    projector.UpdateParentEvent();
                    Engine.FWUpdateScUpdateProjectorInformation(projector);
                }

                // プロパティウィンドウを開いているなら、更新する
                PJPropertyWindow_UpdateNodeItemData();

                // modelのグループ情報をDBに書き込む
                NodeItemWriteDatabase(newNodeItem);
            }
        }

        /// <summary>
        /// バージョン情報を起動する(MainWindow用)
        /// </summary>
        public void ShowVersionInfomationWindow()
        {
            VersionInfomationWindow newView = new VersionInfomationWindow();
            newView.Owner = this;
            newView.ShowDialog();
        }

        /// <summary>
        /// メッセージブロードキャスティングを起動する
        /// </summary>
        public void ShowMessageBroadcastingWindow()
        {
            // The window receives the engine's monitored node items rather than the current
            // selection.
            MessageBroadcastingWindow newView = new MessageBroadcastingWindow(Engine.MonitorNodeItems);
            newView.Owner = this;
            newView.ShowDialog();
        }

        /// <summary>
        /// ログ保存を起動する(MainWindow用)
        /// </summary>
        /// <param name="owner">オーナー</param>
        /// <param name="mode">ログ保存モード（全ログ / エラー、警告ログ）<see cref="SaveLogWindow.WindowMode"/></param>
        /// <param name="items">ノードアイテムのリスト</param>
        public void ShowSaveLogWindow(Window owner, SaveLogWindow.WindowMode mode, List<NodeItemData> items)
        {
            // The main window is passed to the constructor, but the dialog's owner is the owner
            // argument, which callers may set to a different window.
            SaveLogWindow newView = new SaveLogWindow(this, mode, items);
            newView.Owner = owner;
            newView.ShowDialog();
        }
    }
}
