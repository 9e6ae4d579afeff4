/*
 * Handles the main window's firmware-update controls: choosing an update file, registering an
 * update schedule for the selected nodes, and editing or removing schedule entries. Choosing a
 * file analyzes it through Engine and keeps it only if at least one listed node can take it. The
 * kept file is stored in FWUpdateSelectedFWFile, which then filters the node list and sets
 * ViewModel.IsSelectFWFile. The register handler reads that same field to pick the schedule kind,
 * so a file must be chosen before registering a file-based update; with no file the web update
 * kind is used. The picker handlers put back the last value when a picker is emptied, keeping a
 * value there for the register handler to read.
 */
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using GaldaLix.View.Control.Main;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;
using Color = System.Windows.Media.Color;
using GaldaLix.Model;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.Model.Communication.Projector.HTTP;

namespace GaldaLix.View
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        private void btnFileSelectFwUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The button acts as a toggle: with no file held it runs the selection flow, and with
            // a file already held it clears the selection instead.
            if (FWUpdateSelectedFWFile == null)
            {
                string ff_path = string.Empty;

                // A cancelled dialog returns before the filter, ViewModel and selection updates at
                // the end, so the screen state is left as it was.
                if (!DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.FWFile, ref ff_path))
                {
                    return;
                }

                // FW update file analysis
                if (!Engine.FWUpdateFileAnalysis(ff_path, out FWUpdateSelectedFWFile))
                {
                    // On failed analysis the out value is reset through Init and the field
                    // cleared, so later handlers see no file selected.
                    FWUpdateSelectedFWFile.Init();
                    FWUpdateSelectedFWFile = null;
                    CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_SELECT_FWFILE_LOAD_FAILED, MSG_BUTTON.OK);
                    return;
                }
                else
                {
                    List<NodeItemData> availableItemList = new List<NodeItemData>();

                    // Nodes whose ESCVPnetIMType does not pass IsFWUpdateNewMethod are skipped and
                    // can never make the file acceptable.
                    List<NodeItemData> allItemList = Engine.NodeRootItem.NodesProjector.ToList();
                    string dummyModelName = string.Empty;
                    foreach (NodeItemData item in allItemList)
                    {
                        if (!HttpFWUpdateClient.IsFWUpdateNewMethod(item.ESCVPnetIMType))
                        {
                            continue;
                        }

                        Model.Data.info.HTTPProjectorInfo projectorInfo = new Model.Data.info.HTTPProjectorInfo(item.FWVersionInfos, item.SmfFWVersionInfos);

                        bool isAvailableItem = false;
                        // SmfFwFile files are checked with the SMF version comparison. Every other
                        // file kind goes through ComparePJVersionData, which also takes the node's
                        // ESCVPnetIMType.
                        if (FWUpdateSelectedFWFile.FileKind == Model.Data.info.FWFileKind.SmfFwFile)
                        {
                            isAvailableItem = Model.Data.info.HTTPSMFDeviceInfo.CompareSMFVersionData(projectorInfo, FWUpdateSelectedFWFile);
                        }
                        else
                        {
                            isAvailableItem = Model.Data.info.HTTPProjectorInfo.ComparePJVersionData(item.ESCVPnetIMType, projectorInfo, FWUpdateSelectedFWFile);
                        }

                        if (isAvailableItem)
                        {
                            // Only the first usable model number is kept. Empty values and the
                            // literal "-----" are passed over, so with nodes "-----", "A1", "B2"
                            // the result is "A1".
                            if (string.IsNullOrEmpty(dummyModelName) && !string.IsNullOrEmpty(item.ModelNumber) && !item.ModelNumber.Equals("-----"))
                            {
                                dummyModelName = item.ModelNumber;
                            }
                            availableItemList.Add(item);
                        }
                    }

                    // If no node matched, the file is dropped just as after a failed analysis, so
                    // a selected file always has at least one target node.
                    if (availableItemList.Count <= 0)
                    {
                        CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_SELECT_FWFILE_NOT_FOUND_TARGET_PROJECTOR, MSG_BUTTON.OK);
                        
                        FWUpdateSelectedFWFile.Init();
                        FWUpdateSelectedFWFile = null;
                        return;
                    }
                    else
                    {
                        // The model number found above is written onto the file before the
                        // information dialog shows it. The dialog is modal and owned by this
                        // window.
                        FWUpdateSelectedFWFile.ModelNumber = dummyModelName;
                        FWFileInformationWindow fileInformation = new FWFileInformationWindow(FWUpdateSelectedFWFile);
                        fileInformation.Owner = this;
                        fileInformation.ShowDialog();
                    }
                }
            }
            else
            {
                FWUpdateSelectedFWFile.Init();
                FWUpdateSelectedFWFile = null;
            }

            // The node list is filtered only while a file is held. UpdateItemSelection and
            // NodeItemSelectionChanged then let dependent controls follow the new filtered
            // selection.
            MainViewListDetail.SetItemFilter(FWUpdateSelectedFWFile != null, MainViewListDetailItemFilter);
            MainViewListDetail.UpdateItemSelection();
            if(FWUpdateSelectedFWFile == null)
            {
                ViewModel.IsSelectFWFile = false;
            }
            else
            {
                ViewModel.IsSelectFWFile = true;
            }

            NodeItemSelectionChanged();
        }

        private void btnRegFwUpdateSc_Click(object sender, RoutedEventArgs e)
        {
            // 指定時間
            DateTime FWScheduleBaseTime = DateTime.Now;
            // The current time is captured once, so the past-time check below compares against the
            // moment of the click.
            DateTime FWScheduleNowTime = DateTime.Now;
            Model.Data.info.FWUpdateScheduleKind.Kind scheduleKind = Model.Data.info.FWUpdateScheduleKind.Kind.Null;
            if (sender.Equals(btnRegNowFwUpdateSc))
            {
                // The run-now button ignores the pickers and uses the current time converted by
                // DateTimeToMonitorDateTime.
                FWScheduleBaseTime = GaldaLix.Common.Tools.DateTimeToMonitorDateTime(DateTime.Now);
            }
            else if (sender.Equals(btnRegFwUpdateSc))
            {
                DateTime setDate = datePickerFwUpdateSc.SelectedDate.Value;
                DateTime setTime = timePickerFwUpdateSc.Value.Value;

                // Seconds are dropped, so a pick of 10:30 becomes 10:30:00. If the click happens
                // at 10:30:20, that value is earlier than the captured time and is rejected as
                // past.
                FWScheduleBaseTime = new DateTime(setDate.Year, setDate.Month, setDate.Day, setTime.Hour, setTime.Minute, 0);
                if(FWScheduleBaseTime < FWScheduleNowTime)
                {
                    CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_SCHEDULE_INPUT_ERROR_START_DATETIME ,MSG_BUTTON.OK);

                    // On the same day only the time can be wrong, so the time picker gets focus;
                    // otherwise the date picker does.
                    if(FWScheduleNowTime.Date == FWScheduleBaseTime.Date)
                    {
                        timePickerFwUpdateSc.Focus();
                    }
                    else
                    {
                        datePickerFwUpdateSc.Focus();
                    }

                    return;
                }
            }
            else
            {
                // Any other sender is ignored, so no confirmation or registration happens.
                return;
            }

            string infoTitle = string.Empty;
            string infoDetail = string.Empty;
            if (sender.Equals(btnRegNowFwUpdateSc))
            {
                infoTitle = Properties.Resources.LOC_MSG_PJ_NOT_USED_EXECUTING;
                infoDetail = Properties.Resources.LOC_MSG_SCHEDULE_ENQUIRY_RUN_IMMEDIATELY;
            }
            else
            {
                infoTitle = Properties.Resources.LOC_MSG_PJ_NOT_USED_EXECUTING_SCHEDULE;
                infoDetail = Properties.Resources.LOC_MSG_SCHEDULE_ENQUIRY_REGIST;
            }
            string infoMsg = string.Format("{0}\r\n{1}", infoTitle, infoDetail);
            // Answering No stops before any node list is read or any schedule is written.
            if(CustomMessage.Show(MSG_TYPE.QUESTION, infoMsg, MSG_BUTTON.YES_NO, null, null) == MSG_RESULT.NO)
            {
                return;
            }

            List<NodeItemData> updateNodeList = GetMainViewListSelectedItem();

            // The schedule kind follows the held file: none gives FWUpdateWeb, PJConfigFile gives
            // SetPJConfigFile, SmfFwFile gives SmfFWUpdate, and any other kind gives FWUpdate.
            if (FWUpdateSelectedFWFile == null)
            {
                scheduleKind = Model.Data.info.FWUpdateScheduleKind.Kind.FWUpdateWeb;
            }
            else if (FWUpdateSelectedFWFile.FileKind == Model.Data.info.FWFileKind.PJConfigFile)
            {
                scheduleKind = Model.Data.info.FWUpdateScheduleKind.Kind.SetPJConfigFile;
            }
            else if (FWUpdateSelectedFWFile.FileKind == Model.Data.info.FWFileKind.SmfFwFile)
            {
                scheduleKind = Model.Data.info.FWUpdateScheduleKind.Kind.SmfFWUpdate;
            }
            else
            {
                scheduleKind = Model.Data.info.FWUpdateScheduleKind.Kind.FWUpdate;
            }

            // Starts at -1 and is filled by FWUpdateScRegist. The list only scrolls to the entry
            // when the id comes back positive.
            long upcateScItemId = -1;
            int retValue = Engine.FWUpdateScRegist(updateNodeList, scheduleKind, FWScheduleBaseTime, FWUpdateSelectedFWFile, ref upcateScItemId);

            // A return of 0 refreshes the schedule list. The codes -1, -2 and 1 each show a
            // different error message, and any other value shows nothing.
            if (retValue == 0)
            {
                // refresh fw schedule list
                MainViewListFWUpdateSchedule.RefreshItemFilter();

                if (upcateScItemId > 0)
                {
                    MainViewListFWUpdateSchedule.FWUpdateScheduleItemSelectOffsetScrollPos(upcateScItemId);
                }

                MainViewListFWUpdateSchedule.UpdateItemSelection();
            }
            else if (-1 == retValue)
            {
                string msg = string.Format("{0}\r\n{1}", Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED, Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN);
                CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
            }
            else if (-2 == retValue)
            {
                string msg = string.Format("{0}", Properties.Resources.LOC_MSG_SCHEDULE_REGIST_SOME_FAILED);
                CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
            }
            else if (1 == retValue)
            {
                string msg = string.Format("{0}\r\n{1}", Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED_REGISTERED_MAX, Properties.Resources.LOC_MSG_PLEASE_REMOVE_SCHEDULE_TRY_EXECUTE_AGAIN);
                CustomMessage.Show(MSG_TYPE.ERROR, msg, MSG_BUTTON.OK);
            }
        }

        /// <summary>
        /// The edit and remove handlers both pass the selected schedule entries from the schedule
        /// list to FWUpdateScEdit or FWUpdateScRemove.
        /// </summary>
        private void btnEditFwUpdateSc_Click(object sender, RoutedEventArgs e)
        {
            // select item
            List<FWUpdateScheduleItemData> scItemList = MainViewListFWUpdateSchedule.FWUpdateScGetSelectedItemList();

            // edit
            FWUpdateScEdit(scItemList);
        }

        private void btnDelFwUpdateSc_Click(object sender, RoutedEventArgs e)
        {
            // select item
            List<FWUpdateScheduleItemData> scItemList = MainViewListFWUpdateSchedule.FWUpdateScGetSelectedItemList();

            // remove
            FWUpdateScRemove(scItemList);
        }

        #region Scheduled FW update (コントロールイベント)

        /// <summary>
        /// Emptying the time picker restores the last held time. Any other change becomes the new
        /// held time, so the picker never stays empty after an edit.
        /// </summary>
        private void TimeBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!timePickerFwUpdateSc.Value.HasValue)
            {
                timePickerFwUpdateSc.Value = OriginalTime;
            }
            else
                OriginalTime = timePickerFwUpdateSc.Value.Value;
        }

        /// <summary>
        /// The same rule applies to the date picker, but it is checked when focus leaves the
        /// control rather than on every change.
        /// </summary>
        private void DatePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!datePickerFwUpdateSc.SelectedDate.HasValue)
            {
                datePickerFwUpdateSc.SelectedDate = OriginalDate;
            }
            else
                OriginalDate = datePickerFwUpdateSc.SelectedDate.Value;
        }

        #endregion

    }
}
