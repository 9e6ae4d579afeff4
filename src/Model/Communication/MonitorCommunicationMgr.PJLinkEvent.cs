/*
 * Turns projector event results into state on a NodeItemData node and derives values from
 * projector status data. PJLink responses in an event are sorted by command kind and written to
 * the node's power, AV mute, light source, input and error fields. Auto-correction status reports
 * update the node's per-type enable flag and its single ProcessedItem slot. An ESC/VP.net error
 * report is checked for conditions other than two ignored ones, and an ESC/VP.net power event's
 * temperature level is mapped, with a fallback to its abnormality and warning bit fields when no
 * level is reported.
 */
using GaldaLix.ViewModel;
using GaldaLix.Model.Communication.Projector.PJLink;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using static GaldaLix.Model.Communication.Projector.PJLink.PJLinkCommand;
using GaldaLix.Model.Data.info;
using static GaldaLix.ViewModel.ErrorInfoSourceESCVPnet;
using static GaldaLix.ViewModel.ErrorInfoSourcePJLink;
using static GaldaLix.ViewModel.NodeItemData;

namespace GaldaLix.Model.Communication
{
    internal partial class MonitorCommunicationMgr
    {

        /// <summary>
        /// Maps the correction type to a ProcessItem, then applies the reported status to the node.
        /// A type with no mapping returns false before the node is touched. A true result only
        /// means the type was recognised, not that any node state changed.
        /// </summary>
        private bool AutoCorrectionChangeStatus(NodeItemData item,
                                                AutoCorrectionType acType,
                                                AutoCorrectionStatus acStatus,
                                                AutoCorrectionTypeEx acTypeEx = AutoCorrectionTypeEx.NoFunction)
        {
            // Every path that gets past the switch overwrites this placeholder.
            NodeItemData.ProcessItem processItem = NodeItemData.ProcessItem.Non;
            Boolean acEnable = false;
            Boolean isCancel = false;
            switch (acType)
            {
                case AutoCorrectionType.LightSource:
                    processItem = ProcessItem.AutoCorrectionLightSource;
                    break;
                case AutoCorrectionType.Color:
                    processItem = ProcessItem.AutoCorrectionColor;
                    break;
                case AutoCorrectionType.Screen:
                    processItem = ProcessItem.AutoCorrectionScreen;
                    break;
                case AutoCorrectionType.RefreshMode:
                    processItem = ProcessItem.AutoCorrectionRefreshMode;
                    break;
                // Angle correction has no AutoCorrectionType of its own, so it arrives as
                // NoFunction plus the Angle extension. A NoFunction call with any other extension
                // has nothing to track.
                case AutoCorrectionType.NoFunction:
                    if (acTypeEx == AutoCorrectionTypeEx.Angle)
                    {
                        processItem = ProcessItem.AutoCorrectionAngle;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            // Standby re-enables the correction and ends it. Running disables it and claims the
            // node's ProcessedItem slot. UnFeasible disables it and ends it. Any other status
            // leaves both flags false, so the correction is disabled and ProcessedItem is left as
            // it was.
            if (acStatus == AutoCorrectionStatus.Standby)
            {
                acEnable = true;
                isCancel = true;
            }
            else if (acStatus == AutoCorrectionStatus.Running)
            {
                acEnable = false;
                isCancel = false;
                // The node holds one ProcessedItem, so starting this correction replaces whatever
                // process was recorded before.
                item.ProcessedItem = processItem;
            }
            else if (acStatus == AutoCorrectionStatus.UnFeasible)
            {
                acEnable = false;
                isCancel = true;
            }

            // This runs for every recognised type and status. On the Angle path the type passed is
            // NoFunction, because acType was never changed.
            item.SetEnableAutoCorrection(acType, acEnable);

            // Clearing only when the slot holds this same correction stops one type's Standby or
            // UnFeasible from wiping out another type that is running. For example, with Color
            // running and a Screen Standby report, ProcessedItem stays AutoCorrectionColor.
            if (isCancel && item.ProcessedItem == processItem)
            {
                item.ProcessedItem = NodeItemData.ProcessItem.Non;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the error report holds at least one abnormal, warning or notify entry
        /// besides NOSIGNAL and LATEST_FIRMWARE. A network error always gives false.
        /// </summary>
        private Boolean WebLogCollectionCheckNotificationFlag(ErrorInfoSourceESCVPnet errorInfo)
        {
            Boolean retVal = false;

            // Starts from the total size of all three lists and subtracts the ignored entries
            // below. For example, one abnormal plus NOSIGNAL gives 2 - 1 = 1, so the result is
            // true.
            int cnt = errorInfo.Abnormals.Count + errorInfo.Warnings.Count + errorInfo.Notifys.Count;

            // A network error returns false straight away, whatever the lists contain.
            if (errorInfo.IsNetworkError())
            {
                return retVal;
            }

            //SIGNAL信号のチェックは省略する。
            if (errorInfo.Warnings.Contains(StatusWarning.NOSIGNAL))
            {
                // A single decrement per ignored condition is enough, because Contains only says
                // whether it is present.
                cnt--;
            }

            if (errorInfo.Notifys.Contains(StatusNotify.LATEST_FIRMWARE))
            {
                cnt--;
            }

            // With only NOSIGNAL and LATEST_FIRMWARE present, the count is 2 - 1 - 1 = 0, so no
            // notification is flagged.
            if (cnt > 0)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Goes through every result in the event and skips non-PJLink entries. Each PJLink result
        /// is handled by its command kind, and kinds with no case here are ignored. A failed parse
        /// resets power and input to Null/Unknown, but leaves AV mute, light source and error state
        /// as they were.
        /// </summary>
        private void AnalysisProjectorClientEventDataPJLink(NodeItemData nodeTarget, Projector.ProjectorClientEvent eventData)
        {
            foreach (Projector.ProjectorClientEventData data in eventData.EventResultList)
            {
                if (data.Protocol == Projector.Common.ProjectorProtocol.PJLink)
                {
                    PJLinkCommand.PJLINK_COMMAND_ID id = data.EventPJLink.Kind;
                    PJLinkPowerStatus.PowerStatus powerStatus;

                    switch (id)
                    {
                        // Cooling counts as Off and WarmUp counts as On, so the node's power state
                        // shows where the projector is heading rather than the transition itself.
                        case PJLinkCommand.PJLINK_COMMAND_ID.POWOR_INFO:
                            // Seeded with Null so the ref argument has a defined value before
                            // ParseCommand fills it.
                            powerStatus = PJLinkPowerStatus.PowerStatus.Null;
                            if (PJLinkPowerStatus.ParseCommand(data.Result, ref powerStatus))
                            {
                                switch (powerStatus)
                                {
                                    case PJLinkPowerStatus.PowerStatus.PowerOFF:
                                    case PJLinkPowerStatus.PowerStatus.Cooling:
                                        nodeTarget.StatusPower = PowerStatus.Off;
                                        break;
                                    case PJLinkPowerStatus.PowerStatus.PowerON:
                                    case PJLinkPowerStatus.PowerStatus.WarmUp:
                                        nodeTarget.StatusPower = PowerStatus.On;
                                        break;
                                    case PJLinkPowerStatus.PowerStatus.Null:
                                    default:
                                        nodeTarget.StatusPower = PowerStatus.Null;
                                        break;
                                }
                            }
                            else
                            {
                                nodeTarget.StatusPower = PowerStatus.Null;
                            }
                            break;
                        case PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_INFO:
                            // The result is On if either the video or the audio mute flag is set,
                            // and Off only when both are clear.
                            bool video = false;
                            bool audio = false;
                            if (PJLinkCommand.CheckParameterAVMute(data.Result, ref video, ref audio))
                            {
                                if (video || audio)
                                {
                                    nodeTarget.StatusAVMute = AVMuteStatus.On;
                                }
                                else
                                {
                                    nodeTarget.StatusAVMute = AVMuteStatus.Off;
                                }
                            }
                            break;
                        // A set command only updates the node when the reply equals the Success
                        // error string. Any error reply leaves the previous mute state alone.
                        case PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_ON:
                            if (data.Result.Equals(PJLinkStatus.ErrorString(PJLinkStatus.PJLinkErrorCode.Success)))
                            {
                                nodeTarget.StatusAVMute = AVMuteStatus.On;
                            }

                            break;
                        case PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_OFF:
                            if (data.Result.Equals(PJLinkStatus.ErrorString(PJLinkStatus.PJLinkErrorCode.Success)))
                            {
                                nodeTarget.StatusAVMute = AVMuteStatus.Off;
                            }
                            break;
                        case PJLinkCommand.PJLINK_COMMAND_ID.LAMP_INFO:
                            // A fresh list for each event, so light-source values from an earlier
                            // result cannot carry over into SetLightSource.
                            List<int> sourceList = new List<int>();
                            if (PJLinkCommand.ParseLightSource(data.Result, ref sourceList))
                            {
                                nodeTarget.SetLightSource(sourceList);
                            }
                            break;
                        case PJLinkCommand.PJLINK_COMMAND_ID.INPUT_INFO:                               //現在の入力を取得する。
                            PJLinkInputSource inputSource = new PJLinkInputSource();
                            // The node's PJLinkClass is passed along so the parser can read the
                            // reply in the context of that node's class.
                            if (PJLinkCommand.ParseInputSource(nodeTarget.PJLinkClass, data.Result, ref inputSource))
                            {
                                switch (inputSource.kind)
                                {
                                    case PJLinkInputSource.SourceKind.RGB:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.RGB;
                                        nodeTarget.SourceParamPJLink = inputSource.source;
                                        break;
                                    case PJLinkInputSource.SourceKind.VIDEO:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.VIDEO;
                                        nodeTarget.SourceParamPJLink = inputSource.source;
                                        break;
                                    case PJLinkInputSource.SourceKind.DIGITAL:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.DIGITAL;
                                        nodeTarget.SourceParamPJLink = inputSource.source;
                                        break;
                                    case PJLinkInputSource.SourceKind.STORAGE:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.STORAGE;
                                        nodeTarget.SourceParamPJLink = inputSource.source;
                                        break;
                                    case PJLinkInputSource.SourceKind.NETWORK:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.NETWORK;
                                        nodeTarget.SourceParamPJLink = inputSource.source;
                                        break;
                                    case PJLinkInputSource.SourceKind.INTERNAL:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.INTERNAL;
                                        nodeTarget.SourceParamPJLink = inputSource.source;
                                        break;
                                    // A kind with no matching case is stored as Unknown with an
                                    // empty parameter, the same as a parse failure, so a stale
                                    // source value never remains.
                                    default:
                                        nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
                                        nodeTarget.SourceParamPJLink = string.Empty;
                                        break;

                                }
                            }
                            else
                            {
                                nodeTarget.SourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
                                nodeTarget.SourceParamPJLink = string.Empty;
                            }
                            break;

                        case PJLinkCommand.PJLINK_COMMAND_ID.STATUS_INFO:
                            PJLinkErrorStatus errorStatus = new PJLinkErrorStatus();
                            // Builds a new ErrorInfoSourcePJLink from the six status fields. Each
                            // field that is Abnormal goes into Abnormals and each one that is
                            // Warning goes into Warnings; any other value adds nothing. For
                            // example, Lamp Warning plus Temp Abnormal gives Warnings {LAMP} and
                            // Abnormals {TEMP}.
                            if (PJLinkErrorStatus.ParseErrorStatus(data.Result, ref errorStatus))
                            {
                                ErrorInfoSourcePJLink errorInfo = new ErrorInfoSourcePJLink();
                                PJLinkErrorStatus.Status status = errorStatus.Fun;
                                switch (status)
                                {
                                    case PJLinkErrorStatus.Status.Abnormal:
                                        errorInfo.Abnormals.Add(ErrorKind.FUN);
                                        break;
                                    case PJLinkErrorStatus.Status.Warning:
                                        errorInfo.Warnings.Add(ErrorKind.FUN);
                                        break;
                                }

                                status = errorStatus.Lamp;
                                switch (status)
                                {
                                    case PJLinkErrorStatus.Status.Abnormal:
                                        errorInfo.Abnormals.Add(ErrorKind.LAMP);
                                        break;
                                    case PJLinkErrorStatus.Status.Warning:
                                        errorInfo.Warnings.Add(ErrorKind.LAMP);
                                        break;
                                }

                                status = errorStatus.Temp;
                                switch (status)
                                {
                                    case PJLinkErrorStatus.Status.Abnormal:
                                        errorInfo.Abnormals.Add(ErrorKind.TEMP);
                                        break;
                                    case PJLinkErrorStatus.Status.Warning:
                                        errorInfo.Warnings.Add(ErrorKind.TEMP);
                                        break;
                                }

                                status = errorStatus.Cover;
                                switch (status)
                                {
                                    case PJLinkErrorStatus.Status.Abnormal:
                                        errorInfo.Abnormals.Add(ErrorKind.COVER);
                                        break;
                                    case PJLinkErrorStatus.Status.Warning:
                                        errorInfo.Warnings.Add(ErrorKind.COVER);
                                        break;
                                }

                                status = errorStatus.Filter;
                                switch (status)
                                {
                                    case PJLinkErrorStatus.Status.Abnormal:
                                        errorInfo.Abnormals.Add(ErrorKind.FILTER);
                                        break;
                                    case PJLinkErrorStatus.Status.Warning:
                                        errorInfo.Warnings.Add(ErrorKind.FILTER);
                                        break;
                                }

                                status = errorStatus.Other;
                                switch (status)
                                {
                                    case PJLinkErrorStatus.Status.Abnormal:
                                        errorInfo.Abnormals.Add(ErrorKind.OTHER);
                                        break;
                                    case PJLinkErrorStatus.Status.Warning:
                                        errorInfo.Warnings.Add(ErrorKind.OTHER);
                                        break;
                                }

                                // Runs whenever parsing succeeded, even if every field was normal
                                // and both lists are empty.
                                nodeTarget.SetErrorInformation(errorInfo, true);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Level1 to Level5 map one-to-one onto LV1 to LV5. Null or any unlisted level falls back
        /// to the event's Abnormality and Warning bit fields.
        /// </summary>
        private GaldaLix.Model.Data.info.TemperatureLv ParseESCVPnetTemperatureLevel(Model.Communication.Projector.ESCVPnet.ESCVPnetCommandPowerEvent powerEvent)
        {
            // Every branch assigns ret, so this Unknown value is never what gets returned.
            GaldaLix.Model.Data.info.TemperatureLv ret = GaldaLix.Model.Data.info.TemperatureLv.Unknown;
            switch (powerEvent.TempLevel)
            {
                case Projector.ESCVPnet.ESCVPnetTemperatureLevel.TempLevel.Level1:
                    ret = GaldaLix.Model.Data.info.TemperatureLv.LV1;
                    break;
                case Projector.ESCVPnet.ESCVPnetTemperatureLevel.TempLevel.Level2:
                    ret = GaldaLix.Model.Data.info.TemperatureLv.LV2;
                    break;
                case Projector.ESCVPnet.ESCVPnetTemperatureLevel.TempLevel.Level3:
                    ret = GaldaLix.Model.Data.info.TemperatureLv.LV3;
                    break;
                case Projector.ESCVPnet.ESCVPnetTemperatureLevel.TempLevel.Level4:
                    ret = GaldaLix.Model.Data.info.TemperatureLv.LV4;
                    break;
                case Projector.ESCVPnet.ESCVPnetTemperatureLevel.TempLevel.Level5:
                    ret = GaldaLix.Model.Data.info.TemperatureLv.LV5;
                    break;
                // Only the bit under mask 32 in Abnormality and the bit under mask 16 in Warning
                // are used; all other bits are ignored. Abnormality is checked first, so when both
                // bits are set the result is LV5. With Abnormality 32 the result is LV5, with only
                // Warning 16 it is LV3, and with neither it is LV1.
                case Projector.ESCVPnet.ESCVPnetTemperatureLevel.TempLevel.Null:
                default:
                    //温度ステータス以外から判断する。
                    if ((powerEvent.Abnormality & 32u) == 32u)
                    {
                        //異常の場合
                        ret = GaldaLix.Model.Data.info.TemperatureLv.LV5;
                    }
                    else if ((powerEvent.Warning & 16u) == 16u)
                    {
                        //警告の場合
                        ret = GaldaLix.Model.Data.info.TemperatureLv.LV3;
                    }
                    else
                    {
                        //正常の場合
                        ret = GaldaLix.Model.Data.info.TemperatureLv.LV1;
                    }
                    break;
            }
            return ret;
        }


    }
}
