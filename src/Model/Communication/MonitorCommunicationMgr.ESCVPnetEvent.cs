/*
 * Turns one batch of ESCVPnet responses and event notifications from a projector into updates on
 * that projector's NodeItemData. A single pass over the result list updates power, lamp, AV mute,
 * input source, message broadcast, auto-correction, temperature, serial number and camera fields
 * on the node. The same pass sets local flags and keeps the last power and lamp-status readings.
 * After the loop, those flags decide whether error information is rebuilt (only when a PWStatus
 * reply was parsed) or a follow-up query set is queued, and whether the node's Processing list is
 * rewritten. Rebuilt error information is compared with a snapshot of the previous one to drive
 * notification mail, web log collection and the projector error log.
 */
using System;
using System.Collections.Generic;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.UpdateWebServer;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Communication
{
internal partial class MonitorCommunicationMgr
    {
        //##### Analysis ESCVPnet Communication #####

        private void AnalysisProjectorClientEventDataESCVPnet(NodeItemData nodeTarget, ProjectorClientEvent eventData)
            {
            // newErrInfo collects the abnormal, warning and notify states for this pass.
            // ParseESCVPnetErrorInformation and the checks after the loop fill it, and it is then
            // stored on the node and compared with the previous snapshot.
            ErrorInfoSourceESCVPnet newErrInfo = new ErrorInfoSourceESCVPnet();

            // IsParseErrInfo is set only by a parsed PWStatus reply, and it is the only trigger
            // for rebuilding error information. IsGetPowerStatus is set by an IMEVENT that carries
            // one of five known power states. It queues a follow-up query only when no PWStatus
            // reply was parsed in the same batch.
            bool IsParseErrInfo = false;
            bool IsGetPowerStatus = false;
            // Starts true and is cleared when a LUMCONST or MENUINFO_0B reply cannot be used. The
            // constant-brightness pair is normalised and judged only while it stays true;
            // otherwise the previous CONSTANT_BRIGHTNESS_REMAINS notify is carried over unchanged.
            bool IsErrSourceConstantBrightnessRemains = true;

            // isConfigChange follows IsParseErrInfo after the loop and gates the whole
            // error-information rebuild.
            bool isConfigChange = false;
            // isCameraStatusChange is set as soon as an EXTCAMERASTS item is seen, whether or not
            // its reply parsed.
            bool isCameraStatusChange = false;

            // isProcessChange requests the rewrite of the node's Processing list after the loop.
            // isNotifyMsgBroadcasting and isNotifyAutoCorrection choose what goes into it, with
            // message broadcasting checked first.
            bool isProcessChange = false;
            bool isNotifyMsgBroadcasting = false;

            bool isNotifyAutoCorrection = false;

            // ePower keeps the last power reading parsed in this batch, and the two lamp words
            // keep the last LampStatus reading. When several items of the same kind arrive, the
            // later one wins. The lamp words start from the same value that a failed parse
            // restores.
            ESCVPnetCommandPowerEvent ePower = null;
            uint lampstatus0 = 0x80000000u;
            uint lampstatus1 = 0x80000000u;

            // Taken before the loop so that the REPLACE_EQUIPMENT check after the loop can tell
            // whether an SNO reply in this same batch changed the serial number.
            string beforeSerialNumber = nodeTarget.SerialNumber;

            // Stays NotSupported unless an EXTCAMERASTS reply sets it. It is written to the node
            // whenever error information is rebuilt, so a rebuild in a batch without that reply
            // stores NotSupported.
            ExternalCameraStatus cameraStatus = ExternalCameraStatus.NotSupported;
            foreach (ProjectorClientEventData resultItem in eventData.EventResultList)
                {
                // Results from other protocols can share the list and are skipped.
                if (resultItem.Protocol != Projector.Common.ProjectorProtocol.ESCVPnet)
                    {
                    continue;
                    }

                // sourceKey is reset for each item. It is filled only when the item's kind is
                // still Null and its request selected an input source, and the SourceSlot case
                // then uses it to look up slot sources.
                string sourceKey = String.Empty;
                if (resultItem.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.Null)
                    {
                    // A response with no recognised kind is reclassified as SourceSlot when the
                    // request that produced it was a source-selection command. This lets the slot
                    // case below match it against the node's slot sources.
                    if (IsSendCommandInputSource(resultItem.RequestCommand, ref sourceKey))
                        {
                        resultItem.EventESCVPnet = ESCVPnetCommandControlEvent.EventKind.SourceSlot;
                        }
                    }

                // Inside this switch, continue moves to the next result item and break only leaves
                // the switch. Nothing follows the switch in the loop body, so both end the work on
                // the current item.
                switch (resultItem.EventESCVPnet)
                    {
                        case ESCVPnetCommandControlEvent.EventKind.Lamp:
                            {
                                List<int> times = new List<int>();
                                // If the parse fails, the list is cleared, so SetLightSource
                                // receives an empty list rather than values from a partial parse.
                                bool isOK = ESCVPnetCommandControlEvent.ParseCommandLAMP(resultItem.Result, ref times);
                                if (!isOK)
                                    {
                                    times.Clear();
                                    }
                                nodeTarget.SetLightSource(times);

                                // Reads the first light source time from the node after
                                // SetLightSource has applied this reply, and passes it to the data
                                // manager.
                                MonitorEngine.Engine.DataMgr.SetTurnOnLightHour(nodeTarget.ID, nodeTarget.LightSourceTime[0]);
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.LUMCONST:
                            {
                                bool onoff = false;
                                // When the reply parses, the enable state is stored. When it does
                                // not, the node keeps its previous value and the
                                // constant-brightness judgement after the loop is skipped.
                                bool phase = ESCVPnetCommandControlEvent.ParseCommandLUMCONST(resultItem.Result, ref onoff);
                                if (phase)
                                    {
                                    nodeTarget.ConstantBrightnessRemainsEnable = onoff;
                                    }
                                else
                                {
                                    IsErrSourceConstantBrightnessRemains = false;
                                    }
                                }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.MENUINFO_0B:
                            {
                                int remainsTime = -1;
                                // A numeric reply stores the remaining time. A non-numeric reply
                                // is still accepted while the feature is disabled; it stores 0,
                                // because TryParse sets its out value to 0 on failure. Only a
                                // non-numeric reply while the feature is enabled blocks the
                                // judgement.
                                bool parse = int.TryParse(resultItem.Result, out remainsTime);
                                if (parse)
                                    {
                                    nodeTarget.ConstantBrightnessRemainsTime = remainsTime;
                                    }
                                else if (!nodeTarget.ConstantBrightnessRemainsEnable)
                                    {
                                    nodeTarget.ConstantBrightnessRemainsTime = remainsTime;
                                    }
                                else
                                    {
                                    IsErrSourceConstantBrightnessRemains = false;
                                    }
                                }
                            break;

                        // The polled PWStatus reply and the pushed IMEVENT notification both
                        // produce a power reading and share the state mapping below. Only the
                        // PWStatus reply marks the batch for an error-information rebuild.
                        case ESCVPnetCommandControlEvent.EventKind.PWStatus:
                        case ESCVPnetCommandControlEvent.EventKind.IMEvent:
                            {
                                ESCVPnetCommandPowerEvent powerData = new ESCVPnetCommandPowerEvent();

                                if (resultItem.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.IMEvent)
                                    {
                                        // An IMEVENT that cannot be parsed is dropped without
                                        // touching the node. A parsed one sets IsGetPowerStatus
                                        // only for Standby, NetworkStandby, Normal, Abnormal or
                                        // Abnormality.
                                        if (!ESCVPnetCommandControlEvent.ParseCommandIMEVENT(resultItem.Result, ref powerData))
                                        {
                                            continue;
                                        }
                                        if ((powerData.Power == ESCVPnetPowerStatus.PowerStatus.Standby) ||
                                            (powerData.Power == ESCVPnetPowerStatus.PowerStatus.NetworkStandby) ||
                                            (powerData.Power == ESCVPnetPowerStatus.PowerStatus.Normal) ||
                                            (powerData.Power == ESCVPnetPowerStatus.PowerStatus.Abnormal) ||
                                            (powerData.Power == ESCVPnetPowerStatus.PowerStatus.Abnormality))
                                            {
                                                IsGetPowerStatus = true;
                                            }
                                            // Called for every parsed IMEVENT item, including
                                            // those in other power states. It receives the whole
                                            // batch, not just this item.
                                            MBMgr.ESCVPCmdRequestResultDelegate(eventData);
                                        }
                                        else
                                        {
                                            // A PWStatus reply that fails to parse is dropped. A
                                            // parsed reply marks the batch for the
                                            // error-information rebuild, which uses ePower.
                                            if ((resultItem.EventESCVPnet != ESCVPnetCommandControlEvent.EventKind.PWStatus) ||
                                                (!ESCVPnetCommandControlEvent.ParseCommandPWSTATUS(resultItem.Result, ref powerData)))
                                            {
                                                continue;
                                            }
                                            IsParseErrInfo = true;
                                        }

                                    // Checked before StatusPower is updated below. The flag is
                                    // therefore raised only on a change into Normal from another
                                    // state, such as WarmUp to Normal, and not on repeated Normal
                                    // readings. In this method it is acted on only inside the
                                    // error-information rebuild.
                                    if (powerData.Power == ESCVPnetPowerStatus.PowerStatus.Normal && nodeTarget.StatusPower != PowerStatus.On)
                                        {
                                            nodeTarget.IsNotifyWebLogCollectionConfigLog = true;
                                        }
                                        // Standby and NetworkStandby map to Off, and Abnormal maps
                                        // to StandbyError. Abnormality and any state not listed
                                        // also map to Off.
                                        switch (powerData.Power)
                                        {
                                            case ESCVPnetPowerStatus.PowerStatus.Standby:
                                            case ESCVPnetPowerStatus.PowerStatus.NetworkStandby:
                                                {
                                                    nodeTarget.StatusPower = PowerStatus.Off;
                                                }
                                                break;

                                            case ESCVPnetPowerStatus.PowerStatus.CoolDown:
                                                {
                                                    nodeTarget.StatusPower = PowerStatus.CoolDown;
                                                }
                                                break;

                                            case ESCVPnetPowerStatus.PowerStatus.Normal:
                                                {
                                                    nodeTarget.StatusPower = PowerStatus.On;
                                                }
                                                break;

                                            case ESCVPnetPowerStatus.PowerStatus.WarmUp:
                                                {
                                                        nodeTarget.StatusPower = PowerStatus.WarmUp;
                                                }
                                                break;

                                            case ESCVPnetPowerStatus.PowerStatus.Abnormal:
                                                {
                                                    nodeTarget.StatusPower = PowerStatus.StandbyError;
                                                }
                                                break;

                                            case ESCVPnetPowerStatus.PowerStatus.Abnormality:
                                            default:
                                                {
                                                nodeTarget.StatusPower = PowerStatus.Off;
                                                }
                                                break;
                                        }
                                // The temperature level comes from the same reading. An IMAIRTEMP
                                // item later in this batch records its history against this new
                                // level; an earlier one used the old level.
                                nodeTarget.TemperatureLevel = ParseESCVPnetTemperatureLevel(powerData);
                                // Overwritten by each usable power item, so
                                // ParseESCVPnetErrorInformation sees only the last one.
                                ePower = powerData;
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.IMEvent_0017_MainFuncStatus:
                            {
                                AVMuteStatus avMute = AVMuteStatus.Null;
                                // The return value is not checked. The node receives whatever
                                // avMute holds afterwards, starting from Null.
                                ESCVPnetCommandControlEvent.ParseCommandMainFuncStatusIMEVENT(resultItem.Result, ref avMute);
                                nodeTarget.StatusAVMute = avMute;
                            }
                            break;

                        // Replies to explicit mute on and off commands set the state directly,
                        // without parsing the result.
                        case ESCVPnetCommandControlEvent.EventKind.AVMuteOn:
                            {
                                nodeTarget.StatusAVMute = AVMuteStatus.On;
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.AVMuteOff:
                            {
                                nodeTarget.StatusAVMute = AVMuteStatus.Off;
                            }
                            break;


                        case ESCVPnetCommandControlEvent.EventKind.AVMute:
                            {
                                bool avMute = false;
                                // A reply that cannot be parsed sets the state to Null instead of
                                // keeping the previous one.
                                if (ESCVPnetCommandControlEvent.ParseCommandMUTE(resultItem.Result, ref avMute))
                                    {
                                    if (avMute)
                                        {
                                        nodeTarget.StatusAVMute = AVMuteStatus.On;
                                        }
                                    else
                                        {
                                        nodeTarget.StatusAVMute = AVMuteStatus.Off;
                                        }
                                    }
                                else
                                    {
                                    nodeTarget.StatusAVMute = AVMuteStatus.Null;
                                    }
                                }
                                break;
                        // Replies to explicit source-selection commands. Only the plain
                        // acknowledgement ":" counts as success. A successful switch stores the
                        // mapped source and also sets AV mute to Off.
                        case ESCVPnetCommandControlEvent.EventKind.SourceComputer1:
                        case ESCVPnetCommandControlEvent.EventKind.SourceComputer2:
                        case ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI1:
                        case ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI2:
                        case ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI3:
                        case ESCVPnetCommandControlEvent.EventKind.SourceUSBDisplay:
                        case ESCVPnetCommandControlEvent.EventKind.SourceUSB1:
                        case ESCVPnetCommandControlEvent.EventKind.SourceUSB2:
                        case ESCVPnetCommandControlEvent.EventKind.SourceLAN:
                        case ESCVPnetCommandControlEvent.EventKind.SourceWhiteBoard:
                        case ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring1:
                        case ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring2:
                        case ESCVPnetCommandControlEvent.EventKind.SourceBNC:
                        case ESCVPnetCommandControlEvent.EventKind.SourceSVideo:
                        case ESCVPnetCommandControlEvent.EventKind.SourceVideoRCA:
                        case ESCVPnetCommandControlEvent.EventKind.SourceVideoBNC:
                        case ESCVPnetCommandControlEvent.EventKind.SourceSDI:
                        case ESCVPnetCommandControlEvent.EventKind.SourceHDBaseT:
                        case ESCVPnetCommandControlEvent.EventKind.SourceDisplayPort:
                        case ESCVPnetCommandControlEvent.EventKind.SourceDVideo:
                        case ESCVPnetCommandControlEvent.EventKind.SourceEasyMP:
                        case ESCVPnetCommandControlEvent.EventKind.SourceSpotlight:
                        case ESCVPnetCommandControlEvent.EventKind.SourceSDPlayer:
                            {
                                if (!resultItem.Result.Equals(":"))
                                {
                                    continue;
                                }
                                nodeTarget.SourceESCVPnet = ParseESCVPnetInputSource(resultItem.EventESCVPnet);
                                nodeTarget.StatusAVMute = AVMuteStatus.Off;
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.SourceSlot:
                            {
                                // The acknowledgement must also be ":". The candidate slot items
                                // come from sourceKey, which was taken from the request before the
                                // switch.
                                if (!resultItem.Result.Equals(":"))
                                {
                                    continue;
                                }
                                bool FindSlotSource = false;
                                string SourceParam = String.Empty;
                                // The inner break only leaves the ID loop, so FindSlotSource is
                                // checked again to leave the outer loop as well. The first
                                // candidate whose ID is among the node's slot source IDs wins.
                                // With no match, the item is skipped and the node's source stays
                                // as it was.
                                List<MonitorEngine.SlotSourceItem> slotSourceItems = MonitorEngine.Engine.SlotSourceFind(sourceKey);
                                foreach (MonitorEngine.SlotSourceItem slotSourceItem in slotSourceItems)
                                {
                                    foreach (int Id in nodeTarget.SlotSourceIDs)
                                    {
                                        if (Id.Equals(slotSourceItem.ID))
                                        {
                                            SourceParam = slotSourceItem.Name;
                                            FindSlotSource = true;
                                            break;
                                        }
                                    }
                                    if (FindSlotSource)
                                    {
                                        break;
                                    }
                                }
                                if (!FindSlotSource)
                                {
                                    continue;
                                }
                                // Unlike the slot match in the Source case below, an acknowledged
                                // slot selection also sets AV mute Off.
                                nodeTarget.SourceESCVPnet = InputSourceESCVPnet.Source.Slot;
                                nodeTarget.SourceParamESCVPnet = SourceParam;
                                nodeTarget.StatusAVMute = AVMuteStatus.Off;
                            }
                            break;
                        // A polled source reply and a source-change IMEVENT share this path. For
                        // the event, only the second space-separated token is the source code; for
                        // example, "a b c" gives "b". A result with no space is skipped.
                        case ESCVPnetCommandControlEvent.EventKind.Source:
                        case ESCVPnetCommandControlEvent.EventKind.IMEvent_0006_SourceChange:
                            {
                                ESCVPnetCommandControlEvent.EventKind inputSource = ESCVPnetCommandControlEvent.EventKind.Null;
                                string resultSrc = resultItem.Result;
                                if (resultItem.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.IMEvent_0006_SourceChange)
                                    {
                                    string[] apart = resultSrc.Split(' ');
                                    if (apart.Length < 2)
                                        {
                                        continue;
                                        }
                                    resultSrc = apart[1];
                                    }

                                // A code that cannot be parsed leaves the source unchanged. A
                                // parsed code that maps to no fixed source (Null) is then compared
                                // with the node's slot sources.
                                if (!ESCVPnetCommandControlEvent.ParseCommandInputSource(resultSrc, ref inputSource))
                                    {
                                    continue;
                                    }
                                if (inputSource == ESCVPnetCommandControlEvent.EventKind.Null)
                                    {
                                        string SourceParam = String.Empty;
                                        foreach (int Id in nodeTarget.SlotSourceIDs)
                                        {
                                            // Slot IDs that the engine cannot resolve are skipped.
                                            MonitorEngine.SlotSourceItem slotSourceItem = MonitorEngine.Engine.SlotSourceFind(Id);
                                            if (slotSourceItem != null)
                                            {
                                                try
                                                {
                                                    // Both strings drop their last character and are
                                                    // then compared without regard to case. For example,
                                                    // Param "ab1" and result "AB2" both become "AB" and
                                                    // match. An empty string, which gives a Substring
                                                    // length of -1, or a null Param throws an exception,
                                                    // and the empty catch then skips that slot.
                                                    string wkSlotSrcParam = slotSourceItem.Param.Substring(
                                                                                0, slotSourceItem.Param.Length - 1);
                                                    string wkResultSrc = resultSrc.Substring(
                                                                                0, resultSrc.Length - 1);
                                                    if (wkSlotSrcParam.ToUpper().Equals(wkResultSrc.ToUpper()))
                                                    {
                                                        inputSource = ESCVPnetCommandControlEvent.EventKind.SourceSlot;
                                                        SourceParam = slotSourceItem.Name;
                                                        break;
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        // On a match, the slot and its name are stored, and
                                        // continue skips the generic assignment below; AV mute is
                                        // not changed here. Without a match, the Null kind itself
                                        // is passed to ParseESCVPnetInputSource.
                                        if (inputSource == ESCVPnetCommandControlEvent.EventKind.SourceSlot)
                                        {
                                            nodeTarget.SourceESCVPnet = InputSourceESCVPnet.Source.Slot;
                                            nodeTarget.SourceParamESCVPnet = SourceParam;
                                            continue;
                                        }
                                    }
                                nodeTarget.SourceESCVPnet = ParseESCVPnetInputSource(inputSource);
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.MBStatus:
                            {
                                uint msgState = 0;
                                uint msgSelect = 1;
                                // A parsed reply marks the node as supporting message broadcast
                                // and asks MBMgr for its capability each time. State 1 with
                                // selection 2 means broadcasting is in progress. Any other pair
                                // resets the process item only if it was MessageBroadcasting, so
                                // other process items are left alone.
                                if (ESCVPnetCommandControlEvent.ParseCommandMBSTATUS(resultItem.Result, ref msgState, ref msgSelect))
                                {
                                    nodeTarget.IsSupportMessageBroadcast = true;

                                    MBMgr.GetMBCapability(nodeTarget.ID);

                                    if ((msgState == 1) && (msgSelect == 2))
                                    {
                                        nodeTarget.ProcessedItem = NodeItemData.ProcessItem.MessageBroadcasting;
                                        isProcessChange = true;
                                        isNotifyMsgBroadcasting = true;
                                    }
                                    else
                                    {
                                        if (nodeTarget.ProcessedItem == NodeItemData.ProcessItem.MessageBroadcasting)
                                        {
                                            nodeTarget.ProcessedItem = NodeItemData.ProcessItem.Non;
                                            isProcessChange = true;
                                            isNotifyMsgBroadcasting = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // A reply that cannot be parsed marks the node as not
                                    // supporting message broadcast; the process item is not
                                    // changed.
                                    nodeTarget.IsSupportMessageBroadcast = false;
                                }
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.LampStatus:
                            {
                                // On failure, both words go back to their initial value, so values
                                // left by a failed parse are not passed on. They are used only if
                                // a PWStatus reply in the same batch triggers the
                                // error-information parse.
                                if (!ESCVPnetCommandControlEvent.ParseCommandLAMPSTATUS(resultItem.Result, ref lampstatus0, ref lampstatus1))
                                    {
                                    lampstatus0 = 0x80000000u;
                                lampstatus1 = 0x80000000u;
                                }
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.IMEvent_002D_AutoCorrect:
                            {
                                AutoCorrectionType recognizeType = AutoCorrectionType.NoFunction;
                                AutoCorrectionStatus recognizeStatus = AutoCorrectionStatus.Null;

                                // An event that cannot be parsed changes nothing, not even the
                                // process flags.
                                if (!ESCVPnetCommandControlEvent.ParseCommandAutoCorrectionIMEVENT(
                                                        resultItem.Result, ref recognizeType, ref recognizeStatus))
                                    {
                                        continue;
                                    }
                                // Set before the status check, so a parsed auto-correction event
                                // always requests a Processing rewrite, even when
                                // AutoCorrectionChangeStatus returns false.
                                isProcessChange = true;
                                if (!AutoCorrectionChangeStatus(nodeTarget, recognizeType, recognizeStatus,
                                                                AutoCorrectionTypeEx.NoFunction))
                                    {
                                        continue;
                                    }
                                // Assigned rather than combined, so a later accepted event with a
                                // status other than Running clears a notice raised by an earlier
                                // one in the batch.
                                isNotifyAutoCorrection = (recognizeStatus == AutoCorrectionStatus.Running);
                            }
                            break;

                        // Polled auto-correction status replies update the node only through
                        // AutoCorrectionChangeStatus. Both outcomes leave the switch without
                        // setting a process flag, so the Processing list is rewritten only if
                        // another item or the rebuild path asks for it.
                        case ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusLightSource:
                        case ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusColor:
                        case ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusScreen:
                        case ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusRefreshMode:
                            {
                                AutoCorrectionType recognizeType = AutoCorrectionType.NoFunction;
                                AutoCorrectionStatus recognizeStatus = AutoCorrectionStatus.Null;

                                if (!ESCVPnetCommandControlEvent.ParseCommandAutoCorrectionStatus(
                                                        resultItem.Result, ref recognizeType, ref recognizeStatus))
                                {
                                    break;
                                }

                                if (AutoCorrectionChangeStatus(nodeTarget, recognizeType, recognizeStatus,
                                                                        AutoCorrectionTypeEx.NoFunction))
                                {
                                    break;
                                }
                            }
                            break;

                        // The result text is not parsed for this event. It is handled as an angle
                        // correction with base type NoFunction. It always requests a Processing
                        // rewrite, and raises the auto-correction notice only when the status
                        // change is accepted.
                        case ESCVPnetCommandControlEvent.EventKind.IMEvent_0012:
                            {
                                AutoCorrectionType recognizeType = AutoCorrectionType.NoFunction;
                                AutoCorrectionTypeEx recognizeTypeEx = AutoCorrectionTypeEx.Angle;
                                AutoCorrectionStatus recognizeStatus = AutoCorrectionStatus.Running;     // 0012時は実行中固定

                                isProcessChange = true;
                                if (!AutoCorrectionChangeStatus(nodeTarget, recognizeType, recognizeStatus, recognizeTypeEx))
                                {
                                    break;
                                }
                                isNotifyAutoCorrection = true;
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.IMAIRTEMP:
                            {
                                double gob = -1;
                                // History is recorded only when temperature collection is turned
                                // on in the environment settings. A failed parse stores -1 as the
                                // intake temperature instead of keeping the old value.
                                if (ESCVPnetCommandControlEvent.ParseCommandIMAIRTEMP(resultItem.Result, ref gob))
                                {
                                    if (MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.GetTemperatureInfo)
                                    {
                                        MonitorEngine.Engine.DataMgr.SetEnvTemperatureHistory(nodeTarget.ID, nodeTarget.TemperatureLevel, gob);
                                    }
                                    nodeTarget.IntakeAirTemperature = gob;
                                }
                                else
                                {
                                    nodeTarget.IntakeAirTemperature = -1;
                                }
                            }
                            break;

                        case ESCVPnetCommandControlEvent.EventKind.SNO:
                            {
                                string recognizedData = String.Empty;
                                // A failed parse clears the serial number instead of keeping the
                                // old value. The replace-equipment check after the loop compares
                                // the result with beforeSerialNumber and with the registered
                                // number.
                                if (ESCVPnetCommandControlEvent.ParseCommandSNO(resultItem.Result, ref recognizedData))
                                {
                                    nodeTarget.SerialNumber = recognizedData;
                                }
                                else
                                {
                                    nodeTarget.SerialNumber = String.Empty;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.EXTCAMERASTS:
                            // Set whether or not the reply parses, so the camera mapping after the
                            // loop runs on whatever cameraStatus holds.
                            isCameraStatusChange = true;
                            ESCVPnetCommandControlEvent.ParseCommandEXTCAMERASTS(resultItem.Result, ref cameraStatus);
                            break;

                        // Other kinds are ignored, including a Null kind whose request was not a
                        // source selection.
                        default:
                            continue;
                    }
                }

            // Error information is rebuilt only when a PWStatus reply was parsed, using the
            // batch's last power reading and lamp words. Otherwise, an IMEVENT with a recognised
            // power state queues a full query set instead of rebuilding here.
            if (IsParseErrInfo)
                {
                ParseESCVPnetErrorInformation(nodeTarget, ePower, lampstatus0, lampstatus1, ref newErrInfo);
                isConfigChange = true;
                }
            else if (IsGetPowerStatus)
                {
                // The queued item asks the same client for lamp time, power, lamp status, constant
                // brightness and its remaining time, message broadcast status, serial number and
                // camera status. SendItem_RequestResultEvent is subscribed for its results, and
                // the item always goes to the first send watch thread.
                SendWatchItem sendItem = new SendWatchItem();
                sendItem.client = eventData.client;
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Lamp);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.PWStatus);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.LampStatus);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.LUMCONST);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.MENUINFO_0B);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.MBStatus);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SNO);
                sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.EXTCAMERASTS);
                sendItem.RequestResultEvent += new SendWatchItem.RequestResultDelegate(SendItem_RequestResultEvent);
                SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
                }

            if (isConfigChange)
                {
                // A copy of the error information as it was before this batch. It is the baseline
                // for the carried-over notify, the replace-equipment check and CompareErrorInfo,
                // so it must be taken before SetErrorInformation replaces the node's data below.
                ErrorInfoSourceESCVPnet wkErrInfo = new ErrorInfoSourceESCVPnet();
                nodeTarget.ErrorInformationListESCVPnet.CopyTo(ref wkErrInfo);

                // Normalises the pair: a disabled feature forces the time to -1, and an enabled
                // feature with a negative time is turned off. For example, enabled with time 0
                // keeps both values and adds the notify. Disabled with the 0 stored by a failed
                // TryParse becomes -1 and adds nothing.
                if (IsErrSourceConstantBrightnessRemains)
                    {
                    if (!nodeTarget.ConstantBrightnessRemainsEnable)
                        {
                        nodeTarget.ConstantBrightnessRemainsTime = -1;
                        }
                    else
                        {
                        if (nodeTarget.ConstantBrightnessRemainsTime < 0)
                            {
                            nodeTarget.ConstantBrightnessRemainsEnable = false;
                            }
                        }
                    //For CONSTANT_BRIGHTNESS_REMAINS notify judgment at the time of polling
                    if (nodeTarget.ConstantBrightnessRemainsTime == 0)
                        {
                            newErrInfo.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS);
                        }
                    }
                else
                    {
                    // When a reading could not be used, the previous notify is copied forward, so
                    // a failed read does not drop it from the new information.
                    if (wkErrInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS))
                        {
                        newErrInfo.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS);
                        }
                    }

                // A valid serial number that differs from the registered one adds
                // REPLACE_EQUIPMENT to the new information on every rebuild, not just the first.
                if (ESCVPnetSerialNumberIsValid(nodeTarget.SerialNumber) &&
                    (!nodeTarget.SerialNumber.Equals(nodeTarget.SerialNumberRegistered)))
                    {
                    // The old snapshot may already carry REPLACE_EQUIPMENT while the serial
                    // changed within this batch. In that case the notify is removed from the
                    // snapshot, the snapshot is logged with the restoration flag true, and a mail
                    // holding only REPLACE_EQUIPMENT is queued. The comparison below then runs
                    // against a baseline without it.
                    if (wkErrInfo.IsNotifyReplaceEquipment() && !nodeTarget.SerialNumber.Equals(beforeSerialNumber))
                        {
                        wkErrInfo.Notifys.Remove(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT);
                        wkErrInfo.NotifysForNotifyMail.Remove(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT);
                        MonitorEngine.Engine.DataMgr.SetProjectorErrorLog(nodeTarget.ID, wkErrInfo.Abnormals, wkErrInfo.Warnings, wkErrInfo.Notifys, true);

                        ErrorInfoSourceESCVPnet emptyErrInfo = new ErrorInfoSourceESCVPnet();
                        ErrorInfoSourceESCVPnet notifyReplace = new ErrorInfoSourceESCVPnet();
                        notifyReplace.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT);
                        AddNotifyMailData(nodeTarget, emptyErrInfo, notifyReplace);
                        }
                    newErrInfo.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT);
                    }
                // Error01, Error02 and ErrorOther each add one external camera abnormal. The other
                // states add nothing. The mapping runs only when an EXTCAMERASTS item was seen in
                // this batch.
                nodeTarget.ExternalCameraStatus = cameraStatus;
                if (isCameraStatusChange)
                    {
                    switch (nodeTarget.ExternalCameraStatus)
                        {
                        case ExternalCameraStatus.NotSupported:
                        case ExternalCameraStatus.None:
                        case ExternalCameraStatus.Normal:
                        default:
                            break;

                        case ExternalCameraStatus.Error01:
                            {
                                newErrInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION);
                            }
                            break;
                        case ExternalCameraStatus.Error02:
                            {
                                newErrInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_IMAGE);
                            }
                            break;
                        case ExternalCameraStatus.ErrorOther:
                            {
                                newErrInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_OTHER);
                            }
                            break;
                        }
                    }

                // Stores the new information before the comparison. CompareErrorInfo reads
                // newErrInfo and the snapshot, not the node.
                nodeTarget.SetErrorInformation(newErrInfo, true);

                // An auto-correction process item still recorded on the node forces the Processing
                // rewrite below with its auto-correction entry.
                if (nodeTarget.IsProcessedItemAutoCorrection())
                    {
                    isProcessChange = true;
                    isNotifyAutoCorrection = true;
                    }

                ErrorInfoSourceESCVPnet NotifyErrInfoEvent = new ErrorInfoSourceESCVPnet();
                ErrorInfoSourceESCVPnet NotifyErrInfoMail = new ErrorInfoSourceESCVPnet();
                // From the new and previous information, CompareErrorInfo fills the states to
                // report as events and by mail. AddNotifyMailData then queues both.
                CompareErrorInfo(newErrInfo, wkErrInfo, ref NotifyErrInfoEvent, ref NotifyErrInfoMail);

                AddNotifyMailData(nodeTarget, NotifyErrInfoEvent, NotifyErrInfoMail);

                // When web log notification is enabled and the node supports it, any flagged state
                // in either comparison result requests event log collection.
                if ((MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification) &&
                    WebLogCollectionCheckSupport(nodeTarget))
                    {
                    if (WebLogCollectionCheckNotificationFlag(NotifyErrInfoEvent))
                        {
                        nodeTarget.IsNotifyWebLogCollectionEventLog = true;
                        }
                    if (WebLogCollectionCheckNotificationFlag(NotifyErrInfoMail))
                        {
                        nodeTarget.IsNotifyWebLogCollectionEventLog = true;
                        }
                    }

                // The config log flag, raised on a change into Normal power, either triggers the
                // collection command or is cleared when the feature is off or unsupported.
                if (nodeTarget.IsNotifyWebLogCollectionConfigLog)
                    {
                    if ((MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification) &&
                        WebLogCollectionCheckSupport(nodeTarget))
                        {
                        WebLogCollectionSendCommand(nodeTarget, LogCollection.LogType.ConfigLog);
                        }
                    else
                        {
                        nodeTarget.IsNotifyWebLogCollectionConfigLog = false;
                        }
                    }
                // The status log flag is raised outside this method and is handled the same way.
                if (nodeTarget.IsNotifyWebLogCollectionStatusLog)
                    {
                    if ((MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification) &&
                    WebLogCollectionCheckSupport(nodeTarget))
                        {
                        WebLogCollectionSendCommand(nodeTarget, LogCollection.LogType.StatusLog);
                        }
                    else
                        {
                        nodeTarget.IsNotifyWebLogCollectionStatusLog = false;
                        }
                    }

                bool restoration = false;
                // The restoration flag passed to the error log is true exactly when the new
                // information carries REPLACE_EQUIPMENT.
                if (newErrInfo.IsNotifyReplaceEquipment())
                    {
                    restoration = true;
                    }
                MonitorEngine.Engine.DataMgr.SetProjectorErrorLog(nodeTarget.ID, newErrInfo.Abnormals, newErrInfo.Warnings,
                                                            newErrInfo.Notifys, restoration);
                }
            if (isProcessChange)
                {
                // Starts from the node's current information, which already includes newErrInfo if
                // the rebuild ran above, and replaces only its Processing list.
                ErrorInfoSourceESCVPnet wkErrInfo = new ErrorInfoSourceESCVPnet();
                nodeTarget.ErrorInformationListESCVPnet.CopyTo(ref wkErrInfo);

                // Message broadcasting is checked before auto-correction. With neither notice, the
                // process item is reset to Non and Processing is emptied; this is also how a
                // broadcast ended in the MBStatus case is cleared.
                if (isNotifyMsgBroadcasting)
                    {
                    wkErrInfo.Processing.Clear();
                    wkErrInfo.Processing.Add(ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting);
                    }
                else if (isNotifyAutoCorrection)
                    {
                    wkErrInfo.Processing.Clear();
                    ErrorInfoSourceESCVPnet.StatusProcessing addProc = ErrorInfoSourceESCVPnet.StatusProcessing.NONE;
                    // Converts the process item to a processing status. NONE means it maps to no
                    // auto-correction status, and Processing then stays empty.
                    NodeItemData.AutoCorrectionConvertToStatusProcessing(nodeTarget.ProcessedItem, ref addProc);
                    if (addProc != ErrorInfoSourceESCVPnet.StatusProcessing.NONE)
                        {
                        // For angle correction, the ESCVPnet connection is closed and marked
                        // disconnected when a client is found. The start time is recorded in
                        // either case.
                        if (addProc == ErrorInfoSourceESCVPnet.StatusProcessing.AutoCorrectionAngle)
                            {
                            ProjectorClient pClient = FindProjectorClient(nodeTarget.ID);
                            if (pClient != null)
                                {
                                pClient.ESCVPnet.Disconnect();
                                pClient.ESCVPnet.SetStatusDissconnect();
                                }
                            nodeTarget.SetAutoCorrectionAngleStartTime();
                            }
                        wkErrInfo.Processing.Add(addProc);
                        }
                    }
                else
                    {
                    nodeTarget.ProcessedItem = NodeItemData.ProcessItem.Non;
                    wkErrInfo.Processing.Clear();
                    }
                // Saves the rewritten Processing list back to the node, together with the rest of
                // the copied information.
                nodeTarget.SetErrorInformation(wkErrInfo, true);
                }

            // Runs on every call, whichever branches above were taken.
            MonitorEngine.Engine.FWUpdateWebUpdateStatusActiveLatestFW();
            }
    }
}
