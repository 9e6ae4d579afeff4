/*
 * Converts ESCVPnet status replies from a projector into warning, abnormal and notify entries, and
 * splits the change from the previous result into occurred and recovered entries for mail. The
 * parse step reads the power event's warning and abnormality words and two lamp-status words. It
 * also reads a lamp-hour threshold from MonitorEngine's environment data and the node's
 * light-source hours, so the same bits can give different results under different settings. Around
 * this sit a mapping from control-event kinds to input-source values, building and recognising
 * "SOURCE" commands, and the lifetime of the search thread kept in SearchThread, which
 * SearchProjector only reaches after InitializeSearchThread has run. Mail settings and sends are
 * forwarded to MailMgr, except test mails, which use their own MailClient.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Mail;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace GaldaLix.Model.Communication
{
    internal partial class MonitorCommunicationMgr
    {
        /// <summary>
        /// プロジェクタからのエラー情報をMail送信用データに変換
        /// </summary>
        /// <param name="nodeTarget">プロジェクタ</param>
        /// <param name="recvPowerEvent">CommandPowerEvent受信データ</param>
        /// <param name="recvLampStatus1">Command:LampStatus1受信データ</param>
        /// <param name="recvLampStatus2">Command:LampStatus2受信データ</param>
        /// <param name="resultErrorInfo">結果</param>
        private static void ParseESCVPnetErrorInformation(NodeItemData nodeTarget, ESCVPnetCommandPowerEvent recvPowerEvent, uint recvLampStatus1, uint recvLampStatus2, ref ErrorInfoSourceESCVPnet resultErrorInfo)
        {
            // 両光源機かどうか
            int countLamp = 1;
            // Any first lamp-status word other than exactly 0x80000000 switches the parser into
            // two-lamp handling. Convert.ToUInt32 with base 16 accepts the "0x" prefix, so the
            // value compared against is 0x80000000. Example: recvLampStatus1 = 0 gives countLamp
            // 2, while recvLampStatus1 = 0x80000000 keeps countLamp at 1. The second lamp word is
            // only ever read when countLamp is 2.
            if (recvLampStatus1 != Convert.ToUInt32("0x80000000", 16))
            {
                countLamp = 2;
            }
            // UserTurnOnLampWarningTime取得
            int userTurnOnLampWarningTime = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.UserTurnOnLampWarningTime;

            // 受信データ用
            uint iWarning = recvPowerEvent.Warning;
            // These locals are working copies. Bits are cleared, rebuilt and forced in them below,
            // and every later section reads these copies rather than recvPowerEvent or the lamp
            // arguments. So the order of the rewriting blocks decides what the result lists
            // contain.
            uint iAbnomality = recvPowerEvent.Abnormality;
            uint iLamp1 = recvLampStatus1;
            uint iLamp2 = recvLampStatus2;

            // 結果用（クリア）
            resultErrorInfo.Init();

            // Informationの1[br]が含まれていて、[lamp]が含まれている時のみ、取得した値を変更する
            // ランプ2が存在
            if (countLamp == 2)
            {
                // Records whether the projector reported any of the three lamp-related abnormality
                // bits, before those bits are cleared a few lines below. It decides whether
                // per-lamp faults are rebuilt as abnormalities or only as warnings. This test must
                // stay ahead of the clearing, because afterwards those bits are always zero.
                bool bIsInformationBreak0Abnormality1 = false;

                // 異常状態の0x0001、0x0004．0x0800が1か調べる（trueならば、警告状態も強引に異常状態に置き換える）
                if (((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampNotIttu) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampNotIttu) ||
                    ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCut) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCut) ||
                    ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityBallast) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityBallast))
                {
                    bIsInformationBreak0Abnormality1 = true;
                }

                // 一旦0fにする
                // バラスト
                iWarning &= (uint)~EnumProjectorESCVPnetTrouble.WarningBallast;
                // ランプ点灯時間上限検出
                iWarning &= (uint)~EnumProjectorESCVPnetTrouble.WarningLamp;
                // ランプ交換時期
                iWarning &= (uint)~EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                // ランプ未点灯
                iAbnomality &= (uint)~EnumProjectorESCVPnetTrouble.AbnormalityLampNotIttu;
                // ランプカット
                iAbnomality &= (uint)~EnumProjectorESCVPnetTrouble.AbnormalityLampCut;
                // バラスト
                iAbnomality &= (uint)~EnumProjectorESCVPnetTrouble.AbnormalityBallast;

                // 解析
                if (bIsInformationBreak0Abnormality1 == true)
                {
                    // ランプ点灯時間上限検出
                    if (((iLamp1 & 0x00000001) == 0x00000001) || ((iLamp2 & 0x00000001) == 0x00000001))
                    {
                        // In the abnormal branch, lamp-status bit 0x1 of either lamp still becomes
                        // a warning, setting both WarningLamp and WarningLampPutOut. Bits 0x2, 0x4
                        // and 0x8 are promoted to abnormality flags instead. Example: iLamp1 = 0x5
                        // and iLamp2 = 0 set both warning flags and AbnormalityLampCut.
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLamp | (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                    }

                    // ランプ未点灯
                    if (((iLamp1 & 0x00000002) == 0x00000002) || ((iLamp2 & 0x00000002) == 0x00000002))
                    {
                        // Each test ORs both lamps, so a bit on either lamp raises the shared
                        // flag. Which lamp carried it is worked out again later from iLamp1 and
                        // iLamp2, when the per-lamp entries are added.
                        iAbnomality |= (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampNotIttu;
                    }

                    // ランプカット
                    if (((iLamp1 & 0x00000004) == 0x00000004) || ((iLamp2 & 0x00000004) == 0x00000004))
                    {
                        iAbnomality |= (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCut;
                    }

                    // バラスト
                    if (((iLamp1 & 0x00000008) == 0x00000008) || ((iLamp2 & 0x00000008) == 0x00000008))
                    {
                        iAbnomality |= (uint)EnumProjectorESCVPnetTrouble.AbnormalityBallast;
                    }
                }
                else
                {
                    // ランプ点灯時間上限検出
                    if (((iLamp1 & 0x00000001) == 0x00000001) || ((iLamp2 & 0x00000001) == 0x00000001))
                    {
                        // When no lamp abnormality was reported, every lamp-status bit is
                        // downgraded to a warning. All four bits add WarningLampPutOut; 0x1 also
                        // adds WarningLamp, and 0x8 also adds WarningBallast. Example: iLamp2 =
                        // 0x2 alone yields only WarningLampPutOut, which later becomes
                        // LAMP_PUTOUT_2 if abnormal-word bit 0x1 is clear.
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLamp | (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                    }

                    // ランプ未点灯
                    if (((iLamp1 & 0x00000002) == 0x00000002) || ((iLamp2 & 0x00000002) == 0x00000002))
                    {
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                    }

                    // ランプカット
                    if (((iLamp1 & 0x00000004) == 0x00000004) || ((iLamp2 & 0x00000004) == 0x00000004))
                    {
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                    }

                    // バラスト
                    if (((iLamp1 & 0x00000008) == 0x00000008) || ((iLamp2 & 0x00000008) == 0x00000008))
                    {
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningBallast | (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                    }
                }

                // LampStatus1とLampStatus2が取れない場合はLightSourceTimeで判断
                if (nodeTarget.LSType == LightSourceType.Lamp && userTurnOnLampWarningTime > 0)
                {
                    // This fallback uses the stored light-source hours. It applies only to lamp
                    // light sources and only when the configured threshold is above zero, so a
                    // threshold of 0 or less turns it off. lsTimes must hold at least two entries
                    // here, because index 1 is read.
                    int[] lsTimes = nodeTarget.LightSourceTime;
                    // ランプ交換時期
                    if (lsTimes[0] >= userTurnOnLampWarningTime && (iLamp1 & 0x0000000f) == 0)
                    {
                        // Raises the lamp-hour warning for the first lamp only when the projector
                        // reported none of bits 0x1 to 0x8 for it. It also forces bit 0x1 into
                        // iLamp1 so that LAMP_1 is emitted below. Example: threshold 3000,
                        // lsTimes[0] = 3200 and iLamp1 = 0 give LAMP_1. With iLamp1 = 0x4 the
                        // fallback is skipped and the lamp keeps its reported cut bit instead.
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLamp | (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                        iLamp1 |= 0x00000001;
                    }
                    if(lsTimes[1] >= userTurnOnLampWarningTime && (iLamp2 & 0x0000000f) == 0)
                    {
                        // The same rule for the second lamp, using lsTimes[1] and marking iLamp2.
                        // Either lamp can trigger independently of the other. WarningLampPutOut
                        // set here adds no per-lamp put-out entry, because the forced bit is 0x1,
                        // not 0x2 or 0x4.
                        iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLamp | (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut;
                        iLamp2 |= 0x00000001;
                    }
                }
            }
            // ランプ1のみ
            else
            {
                // LightSourceTimeで判断
                if (nodeTarget.LSType == LightSourceType.Lamp && userTurnOnLampWarningTime > 0 && nodeTarget.LightSourceTime[0] >= userTurnOnLampWarningTime)
                {
                    // With one lamp the received bits are left as they are, and the hour fallback
                    // only ORs in WarningLamp, without WarningLampPutOut. It does not look at the
                    // lamp-status words, so it can set a flag the projector already set, which
                    // changes nothing.
                    iWarning |= (uint)EnumProjectorESCVPnetTrouble.WarningLamp;
                }
            }

            //
            // 設定
            //
            // 警告
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningLamp) == (uint)EnumProjectorESCVPnetTrouble.WarningLamp)
            {
                // A single-lamp projector gets the plain LAMP entry. With two lamps, WarningLamp
                // is only set together with bit 0x1 in at least one status word, so LAMP_1, LAMP_2
                // or both are added according to those bits.
                if(countLamp == 1)
                {
                    resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP);
                }
                else
                {
                    if((iLamp1 & 0x00000001) == 0x00000001)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_1);
                    }
                    if((iLamp2 & 0x00000001) == 0x00000001)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_2);
                    }
                }
            }
            // The following warning flags map one-to-one to entries whatever the lamp count. The
            // order of the resulting list follows the order of these checks.
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningNosignal) == (uint)EnumProjectorESCVPnetTrouble.WarningNosignal)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.NOSIGNAL);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningAirFilter) == (uint)EnumProjectorESCVPnetTrouble.WarningAirFilter)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningHighTemp) == (uint)EnumProjectorESCVPnetTrouble.WarningHighTemp)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.HIGHTEMP);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningAirFilterNone) == (uint)EnumProjectorESCVPnetTrouble.WarningAirFilterNone)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_NOEQUIP);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningAirFilterDown) == (uint)EnumProjectorESCVPnetTrouble.WarningAirFilterDown)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_AIRDOWN);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningAirFilterTrouble) == (uint)EnumProjectorESCVPnetTrouble.WarningAirFilterTrouble)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_TROUBLE);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningCinemaFilter) == (uint)EnumProjectorESCVPnetTrouble.WarningCinemaFilter)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.CINEMAFILTER);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningShutter) == (uint)EnumProjectorESCVPnetTrouble.WarningShutter)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.SHUTTER);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningBallast) == (uint)EnumProjectorESCVPnetTrouble.WarningBallast)
            {
                // With two lamps, WarningBallast can only come from bit 0x8 in the non-abnormal
                // branch, so BALLAST_1 and BALLAST_2 follow those bits. In the abnormal branch,
                // bit 0x8 becomes AbnormalityBallast instead, and WarningBallast stays cleared.
                if(countLamp == 1)
                {
                    resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST);
                }
                else
                {
                    if ((iLamp1 & 0x00000008) == 0x00000008)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_1);
                    }
                    if ((iLamp2 & 0x00000008) == 0x00000008)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_2);
                    }
                }
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut) == (uint)EnumProjectorESCVPnetTrouble.WarningLampPutOut)
            {
                // Per-lamp entries: bit 0x2 of a lamp gives LAMP_PUTOUT_n only while abnormal-word
                // bit 0x1 is clear. Bit 0x4 gives LAMP_CUT_n only while abnormal-word bit 0x4 is
                // clear. A lamp that has only bit 0x1 or 0x8 sets WarningLampPutOut but adds none
                // of these four entries.
                if(countLamp == 1)
                {
                    resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT);
                }
                else
                {
                    //  ランプ交換時期
                    if ((iLamp1 & 0x00000002) == 0x00000002 && (iAbnomality & 0x00000001) != 0x00000001)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_1);
                    }
                    if ((iLamp2 & 0x00000002) == 0x00000002 && (iAbnomality & 0x00000001) != 0x00000001)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_2);
                    }

                    // ランプカット
                    if ((iLamp1 & 0x00000004) == 0x00000004 && (iAbnomality & 0x00000004) != 0x00000004)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_1);
                    }
                    if ((iLamp2 & 0x00000004) == 0x00000004 && (iAbnomality & 0x00000004) != 0x00000004)
                    {
                        resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_2);
                    }
                }
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningObstacleDetails) == (uint)EnumProjectorESCVPnetTrouble.WarningObstacleDetails)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.OBSTACLE);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningLampKindDetails) == (uint)EnumProjectorESCVPnetTrouble.WarningLampKindDetails)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_KIND);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningPJPositionDetails) == (uint)EnumProjectorESCVPnetTrouble.WarningPJPositionDetails)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.PJ_POSITION);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningPJAngleDetails) == (uint)EnumProjectorESCVPnetTrouble.WarningPJAngleDetails)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.PJ_ANGLE);
            }
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningLaserDetails) == (uint)EnumProjectorESCVPnetTrouble.WarningLaserDetails)
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.LASER);
            }
            // This flag is read from the warning word but produces a notify entry, not a warning.
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.NotifyLowBrightness) == (uint)EnumProjectorESCVPnetTrouble.NotifyLowBrightness)
            {
                resultErrorInfo.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.LOW_BRIGHTNESS);
            }
            // This flag is also read from the warning word, yet it is recorded as an abnormal
            // entry.
            if ((iWarning & (uint)EnumProjectorESCVPnetTrouble.WarningInteractiveModuleDetails) == (uint)EnumProjectorESCVPnetTrouble.WarningInteractiveModuleDetails)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.INTERACTIVE);
            }

            // Catch-all check. iWarning | mask differs from the mask exactly when iWarning has a
            // bit the mask lacks. Any number of such bits adds a single OTHER warning. Example: if
            // only mask bits are set, the OR returns the mask and no OTHER is added.
            const uint cSampleWarning = 0xF07F9EFB;
            if (((iWarning | cSampleWarning) != cSampleWarning))
            {
                resultErrorInfo.Warnings.Add(ErrorInfoSourceESCVPnet.StatusWarning.OTHER);
            }

            // 異常
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampNotIttu) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampNotIttu)
            {
                // Same per-lamp scheme for abnormalities. With two lamps, AbnormalityLampNotIttu
                // is only set in the abnormal branch when bit 0x2 is present, so each lamp that
                // has bit 0x2 gets LAMP_TURNON_n.
                if (countLamp == 1)
                {
                    resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON);
                }
                else
                {
                    if((iLamp1 & 0x00000002) == 0x00000002)
                    {
                        resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_1);
                    }
                    if ((iLamp2 & 0x00000002) == 0x00000002)
                    {
                        resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_2);
                    }
                }
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCap) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCap)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CAP);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCut) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLampCut)
            {
                // With two lamps, AbnormalityLampCut was rebuilt from bit 0x4 of either lamp, so
                // the split below always finds at least one lamp.
                if(countLamp == 1)
                {
                    resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT);
                }
                else
                {
                    
                    if ((iLamp1 & 0x00000004) == 0x00000004)
                    {
                        resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_1);
                    }
                    if ((iLamp2 & 0x00000004) == 0x00000004)
                    {
                        resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_2);
                    }
                }
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityFan) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityFan)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.FAN);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalitySensor) == (uint)EnumProjectorESCVPnetTrouble.AbnormalitySensor)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.SENSOR);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityTemp) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityTemp)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.TEMP);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalitySystem) == (uint)EnumProjectorESCVPnetTrouble.AbnormalitySystem)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.SYSTEM);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityCinemaFilter) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityCinemaFilter)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.CINEMAFILTER);
            }
            // The same catch-all applies to the abnormal word, with its own mask. Because of where
            // this check sits, OTHER lands in the list after CINEMAFILTER and before
            // AIRFILTER_AIRDOWN.
            const uint cSampleAbnomality = 0x03E6FEFF;
            if (((iAbnomality | cSampleAbnomality) != cSampleAbnomality))
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.OTHER);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityAirFilterDown) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityAirFilterDown)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_AIRDOWN);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityAirFilterTrouble) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityAirFilterTrouble)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_TROUBLE);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityBallast) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityBallast)
            {
                // Ballast abnormality split per lamp using bit 0x8, as for the warning above. It
                // can only be set here for two lamps when the abnormal branch was taken.
                if(countLamp == 1)
                {
                    resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST);
                }
                else
                {
                    if ((iLamp1 & 0x00000008) == 0x00000008)
                    {
                        resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_1);
                    }
                    if ((iLamp2 & 0x00000008) == 0x00000008)
                    {
                        resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_2);
                    }
                }
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityAutoIris) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityAutoIris)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.AUTOIRIS);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityShutter) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityShutter)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.SHUTTER);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityCoolerPeltier) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityCoolerPeltier)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PELTIER);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityCoolerPump) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityCoolerPump)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PUMP);
            }
            // 20150409 ビジネス追加依頼
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityExhaustShutter) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityExhaustShutter)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.EXHAUST_SHUTTER);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityObstacleDetails) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityObstacleDetails)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.OBSTACLE);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLaserDetails) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLaserDetails)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LASER);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLensMountDetails) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLensMountDetails)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_MOUNT);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityLensShiftDetails) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityLensShiftDetails)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_SHIFT);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalityRetardationplateDetails) == (uint)EnumProjectorESCVPnetTrouble.AbnormalityRetardationplateDetails)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.RETARDATIONPLATE);
            }
            if ((iAbnomality & (uint)EnumProjectorESCVPnetTrouble.AbnormalitySupplyVoltageDefectionInformation) == (uint)EnumProjectorESCVPnetTrouble.AbnormalitySupplyVoltageDefectionInformation)
            {
                resultErrorInfo.Abnormals.Add(ErrorInfoSourceESCVPnet.StatusAbnormal.SUPPLYVOLTAGE);
            }

            // 20150626 ビジネス要望：情報
            if (recvPowerEvent.FilterLevel == "F2")
            {
                // AIRFILTER_CLEAN is added only when the power event's filter level string is
                // exactly "F2". The == comparison is ordinal and case-sensitive, and any other
                // value, including null, adds nothing.
                resultErrorInfo.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.AIRFILTER_CLEAN);
            }

            // The caller gets the results only through resultErrorInfo. The local words and lamp
            // copies are discarded here.
            return;
        }
        /// <summary>
        /// プロジェクタからの入力ソースをメールデータに変換
        /// </summary>
        /// <param name="kind">入力ソース</param>
        /// <returns>結果</returns>
        public static InputSourceESCVPnet.Source ParseESCVPnetInputSource(ESCVPnetCommandControlEvent.EventKind kind)
        {
            // The starting value and the default case both give Unknown, so any event kind not
            // listed, including non-source events, maps to Unknown.
            InputSourceESCVPnet.Source iSource = InputSourceESCVPnet.Source.Unknown;

            switch (kind)
            {
                case ESCVPnetCommandControlEvent.EventKind.SourceComputer1:
                    iSource = InputSourceESCVPnet.Source.PC1;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceComputer2:
                    iSource = InputSourceESCVPnet.Source.PC2;
                    break;
                // The three DVI/HDMI event kinds map by their number onto HDMI1 to HDMI3. Every
                // other case is a direct one-to-one mapping.
                case ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI1:
                    iSource = InputSourceESCVPnet.Source.HDMI1;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI2:
                    iSource = InputSourceESCVPnet.Source.HDMI2;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI3:
                    iSource = InputSourceESCVPnet.Source.HDMI3;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceUSBDisplay:
                    iSource = InputSourceESCVPnet.Source.USBDisplay;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceUSB1:
                    iSource = InputSourceESCVPnet.Source.USB1;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceUSB2:
                    iSource = InputSourceESCVPnet.Source.USB2;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceLAN:
                    iSource = InputSourceESCVPnet.Source.LAN;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceWhiteBoard:
                    iSource = InputSourceESCVPnet.Source.Whiteboard;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring1:
                    iSource = InputSourceESCVPnet.Source.Mirroring1;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring2:
                    iSource = InputSourceESCVPnet.Source.Mirroring2;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceBNC:
                    iSource = InputSourceESCVPnet.Source.BNC;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceSVideo:
                    iSource = InputSourceESCVPnet.Source.SVideo;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceVideoRCA:
                    iSource = InputSourceESCVPnet.Source.VideoRCA;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceVideoBNC:
                    iSource = InputSourceESCVPnet.Source.VideoBNC;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceSDI:
                    iSource = InputSourceESCVPnet.Source.SDI;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceHDBaseT:
                    iSource = InputSourceESCVPnet.Source.HDBaseT;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceDisplayPort:
                    iSource = InputSourceESCVPnet.Source.DisplayPort;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceDVideo:
                    iSource = InputSourceESCVPnet.Source.DVideo;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceEasyMP:
                    iSource = InputSourceESCVPnet.Source.EasyMP;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceSDPlayer:
                    iSource = InputSourceESCVPnet.Source.SDPlayer;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceSpotlight:
                    iSource = InputSourceESCVPnet.Source.Spotlight;
                    break;
                case ESCVPnetCommandControlEvent.EventKind.SourceSlot:
                    iSource = InputSourceESCVPnet.Source.Slot;
                    break;
                default:
                    iSource = InputSourceESCVPnet.Source.Unknown;
                    break;
            }
            return iSource;
        }

        /// <summary>
        /// 入力切替を指示
        /// </summary>
        /// <param name="nodeTarget">投影機</param>
        /// <param name="slotParam">入力ソース</param>
        public void SendCommandInputSource(NodeItemData nodeTarget, string slotParam)
        {
            // プロトコル判定
            if (nodeTarget.Protocol != PjProtocol.EscVp)
            {
                // Nodes using any other protocol are ignored silently; nothing is sent and no
                // result is returned.
                return;
            }

            // コマンド
            string cmdParam = string.Format("SOURCE {0}\r", slotParam);

            // slotParam is inserted unchanged, so "30" becomes "SOURCE 30\r".
            // IsSendCommandInputSource recognises exactly this shape and recovers "30".
            SendCommand(nodeTarget, cmdParam);
        }

        /// <summary>
        /// SOURCEコマンドかどうか
        /// </summary>
        /// <param name="command">電文</param>
        /// <param name="resultSourceParam">電文からの結果</param>
        /// <returns>SOURCEコマンドならtrue</returns>
        private bool IsSendCommandInputSource(string command, ref string resultSourceParam)
        {
            // Exceptions serve as the single failure path. Each failed check throws, and the catch
            // sets the false result.
            bool retResult = true;
            try
            {
                // Cleared first so that every path that does not reach the final assignment leaves
                // an empty parameter.
                resultSourceParam = System.String.Empty;

                // A null command throws on StartsWith and lands in the catch as well, so it
                // returns false.
                if (!command.StartsWith("SOURCE "))
                {
                    throw new System.Exception();
                }
                // Replace removes every occurrence, not only the prefix. "SOURCE 30\r" becomes
                // "30\r" here.
                command = command.Replace("SOURCE ", "");

                // The terminator is tested after the prefix has been stripped. "SOURCE 30" without
                // "\r" fails here and returns false.
                if (!command.EndsWith("\r"))
                {
                    throw new System.Exception();
                }
                // Every "\r" is removed, leaving "30" for the result.
                command = command.Replace("\r", "");

                resultSourceParam = command;
            }
            catch
            {
                // Any failure ends with false and an empty resultSourceParam.
                retResult = false;
                resultSourceParam = System.String.Empty;
            }

            return retResult;
        }

        /// <summary>
        /// 前回情報と比較
        /// </summary>
        /// <param name="now">現在のエラー情報</param>
        /// <param name="last">前回のエラー情報</param>
        /// <param name="occur">発生情報</param>
        /// <param name="recover">復旧情報</param>
        public void CompareErrorInfo(ErrorInfoSourceESCVPnet now, ErrorInfoSourceESCVPnet last, ref ErrorInfoSourceESCVPnet occur, ref ErrorInfoSourceESCVPnet recover)
        {
            // #122279
            // ネットワーク接続異常（Webコントロール制限「Web システム管理者制限」設定）は
            // 別の閾値で異常判定する暫定対応のため、通常のエラーとは分離して判定する
            if (now.IsNetworkError())
            {
                // メール判定タイミングで読み込んだ情報判定すると「通信エラーから回復した」場合に
                // エラー情報が残ってしまっている場合がある

                // 前回の情報から異常状態になった場合は無視
                foreach (ErrorInfoSourceESCVPnet.StatusAbnormal statusAbnormal in now.Abnormals)
                {
                    // If any current abnormal entry was already in last.Abnormals, the whole
                    // method returns at once. This uses the full list, not the notify list, and it
                    // adds nothing to occur or recover, even for other statuses.
                    if (last.Abnormals.Contains(statusAbnormal))
                    {
                        // 何もしない
                        return;
                    }
                }

                // 発生情報を作成
                foreach (ErrorInfoSourceESCVPnet.StatusAbnormal status in now.Abnormals)
                {
                    // Only statuses accepted by IsStatusAbnormalNetworkError are reported as
                    // occurred, and only when the previous notify list did not hold them.
                    if (ErrorInfoSourceESCVPnet.IsStatusAbnormalNetworkError(status) &&
                         !last.AbnormalsForNotifyMail.Contains(status))
                    {
                        occur.Abnormals.Add(status);
                    }
                }

                // 回復情報を作成
                foreach (ErrorInfoSourceESCVPnet.StatusAbnormal status in Enum.GetValues(typeof(ErrorInfoSourceESCVPnet.StatusAbnormal)))
                {
                    // Recovery scans every StatusAbnormal value. A network-error status qualifies
                    // when it is absent now and was in the previous notify list.
                    if ((ErrorInfoSourceESCVPnet.IsStatusAbnormalNetworkError(status) &&
                         (!now.Abnormals.Contains(status))) &&
                         last.AbnormalsForNotifyMail.Contains(status))
                    {
                        // This counts everything in occur.Abnormals, including entries the caller
                        // put there before this call.
                        if (occur.Abnormals.Count() == 0)
                        {
                            // 発生項目がなければ復旧させる
                            // 復旧メール送信条件を満たすため
                            recover.Abnormals.Add(status);
                        }
                        else
                        {
                            // When occurrences exist, Add runs once for each occur entry whose
                            // enum value is greater than status. Example: with occur entries
                            // ranked 5 and 7, status 3 is added on two calls, status 6 on one
                            // call, and status 8 never.
                            foreach (ErrorInfoSourceESCVPnet.StatusAbnormal stat in occur.Abnormals)
                            {
                                if (status < stat)
                                {
                                    recover.Abnormals.Add(status);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // 異常状態
                {
                    // 発生・復旧情報を作成
                    foreach (ErrorInfoSourceESCVPnet.StatusAbnormal status in Enum.GetValues(typeof(ErrorInfoSourceESCVPnet.StatusAbnormal)))
                    {
                        // NONE is skipped. Every other value is tested for occurrence and recovery
                        // independently, and the two tests never both pass for one status.
                        if (status != ErrorInfoSourceESCVPnet.StatusAbnormal.NONE)
                        {
                            // 発生
                            if (now.Abnormals.Contains(status) && !last.AbnormalsForNotifyMail.Contains(status))
                            {
                                // Occurrence compares now.Abnormals against
                                // last.AbnormalsForNotifyMail, not last.Abnormals. A status stays
                                // in occur on each call until the caller's notify list holds it.
                                occur.Abnormals.Add(status);
                            }
                            // 復旧
                            if (status == ErrorInfoSourceESCVPnet.StatusAbnormal.OTHER)
                            { 
                                // 「障害：その他」の場合
                                // 前回の廃止情報があり、今回異常情報がZERO件の場合に回復メールとして判定
                                if (last.AbnormalsForNotifyMail.Contains(status) && now.Abnormals.Count == 0)
                                {
                                    // OTHER recovers only once the current abnormal list is
                                    // completely empty. Example: last notify {FAN, OTHER} and now
                                    // {TEMP} give TEMP as occurred and FAN as recovered, while
                                    // OTHER stays unrecovered.
                                    recover.Abnormals.Add(status);
                                }
                            }
                            else if (last.AbnormalsForNotifyMail.Contains(status) && !now.Abnormals.Contains(status))
                            {
                                recover.Abnormals.Add(status);
                            }
                        }
                    }
                }

                // 警告状態
                {
                    // 発生・復旧情報を作成
                    foreach (ErrorInfoSourceESCVPnet.StatusWarning status in Enum.GetValues(typeof(ErrorInfoSourceESCVPnet.StatusWarning)))
                    {
                        // Warnings follow the same rules as abnormalities. OTHER recovers only
                        // when now.Warnings is empty, and every other status recovers as soon as
                        // it disappears.
                        if (status != ErrorInfoSourceESCVPnet.StatusWarning.NONE)
                        {
                            // 発生
                            if (now.Warnings.Contains(status) && !last.WarningsForNotifyMail.Contains(status))
                            {
                                occur.Warnings.Add(status);
                            }
                            // 復旧
                            if (status == ErrorInfoSourceESCVPnet.StatusWarning.OTHER)
                            {
                                // 「警告：その他」の場合
                                // 前回の廃止情報があり、今回異常情報がZERO件の場合に回復メールとして判定
                                if (last.WarningsForNotifyMail.Contains(status) && now.Warnings.Count == 0)
                                {
                                    recover.Warnings.Add(status);
                                }
                            }
                            else if (last.WarningsForNotifyMail.Contains(status) && !now.Warnings.Contains(status))
                            {
                                recover.Warnings.Add(status);
                            }
                        }
                    }
                }

                // 注意状態
                {
                    // 発生・復旧情報を作成
                    foreach (ErrorInfoSourceESCVPnet.StatusNotify status in Enum.GetValues(typeof(ErrorInfoSourceESCVPnet.StatusNotify)))
                    {
                        // Notify entries have no OTHER special case. A status either occurs or
                        // recovers through the else-if below.
                        switch (status)
                        {
                            case ErrorInfoSourceESCVPnet.StatusNotify.NONE:
                            // These two values are never reported as occurred or recovered,
                            // whatever the lists hold.
                            case ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE: // 注意状態ではないのでメール通知対象にしない
                                break;
                            default:
                                {
                                    // 発生
                                    if (now.Notifys.Contains(status) && !last.NotifysForNotifyMail.Contains(status))
                                    {
                                        // Occurred when present now and missing from
                                        // last.NotifysForNotifyMail.
                                        occur.Notifys.Add(status);
                                    }
                                    // 復旧
                                    else if (last.NotifysForNotifyMail.Contains(status) && !now.Notifys.Contains(status))
                                    {
                                        // Recovered when in the previous notify list and gone now.
                                        recover.Notifys.Add(status);
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// スレッドを初期化
        /// </summary>
        private void InitializeSearchThread()
        {
            // 検索スレッドがあればアンイニシャライズ
            UnInitializeSearchThread();

            // The old thread is stopped and dropped first, so at most one search thread is held in
            // SearchThread.
            SearchThread = new ProjectorSearchThread();
            SearchThread.Start(ApartmentState.Unknown);
        }
        /// <summary>
        /// スレッドをアンイニシャライズ
        /// </summary>
        private void UnInitializeSearchThread()
        {
            // Does nothing when no thread exists. Afterwards, SearchProjector ignores requests
            // until InitializeSearchThread runs again.
            if (SearchThread != null)
            {
                SearchThread.Stop();
                SearchThread = null;
            }
        }
        /// <summary>
        /// 検索してプロジェクタスレッドに通知
        /// </summary>
        /// <param name="param">検索対象とパラメータ</param>
        public void SearchProjector(SearchParam param)
        {
            // The trace entry names the method through reflection rather than a literal.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Call.", MethodBase.GetCurrentMethod().Name);

            if (SearchThread != null)
            {
                // The request is handed to the running thread. When SearchThread is null, the
                // request is dropped without error or result.
                SearchThread.SetProjectorSearchParam(param);
            }
        }

        /// <summary>
        /// 検索してプロジェクタをスレッドに通知
        /// </summary>
        /// <param name="param">検索対象とパラメータ</param>
        public void CancelSearchProjector(SearchParam param)
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Call.", MethodBase.GetCurrentMethod().Name);
            // Cancels through the parameter object itself and never consults SearchThread.
            param.SearchCancel();
        }

        /// <summary>
        /// メール設定を更新
        /// </summary>
        /// <param name="mailSetting">設定</param>
        public void SetMailEnvironment(MailSetting mailSetting)
        {
            // Forwards the settings to MailMgr unchanged.
            MailMgr.SetMailEnvironment(mailSetting);
        }

        /// <summary>
        /// メール通知設定を更新
        /// </summary>
        /// <param name="mailSettings">設定</param>
        public void SetMailSettingList(List<MailNotificationSetting> mailSettings)
        {
            // Forwards the notification list to MailMgr unchanged.
            MailMgr.SetMailSettingList(mailSettings);
        }

        /// <summary>
        /// テストメールを送信
        /// </summary>
        /// <param name="serverAddress">サーバー名</param>
        /// <param name="serverPort">ポート番号</param>
        /// <param name="enableTLS">TLSの有効、無効</param>
        /// <param name="smtpAuth">認証</param>
        /// <param name="addressFrom">送信元アドレス</param>
        /// <param name="addressTo">送信先アドレス</param>
        /// <param name="sendData">送信データ</param>
        /// <returns>送信結果</returns>
        public MailClientResult SendTestMail(string serverAddress, int serverPort, bool enableTLS, SmtpAuthentication smtpAuth, string addressFrom, string addressTo, MailData sendData)
        {
            MailClientResult ret = null;
            try
            {
                // A new client is built on every call and configured only from these arguments,
                // independent of the settings given to MailMgr.
                MailClient client = new MailClient(serverAddress, serverPort);
                client.SetSSL(enableTLS);
                client.SetSmtpAuthentication(smtpAuth);
                ret = client.SendMail(addressFrom, addressTo, sendData);
            }
            catch (Exception ex)
            {
                // Any exception from building, configuring or sending is logged. It is turned into
                // a result whose Kind is Internal, so callers receive a result object rather than
                // the exception.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorCommunicationMgr.SendTestMail Exception", ex);
                ret = new MailClientResult();
                ret.Kind = MailClientResult.ErrorKind.Internal;
            }
            return ret;
        }

        /// <summary>
        /// 発生・復旧通知を送信
        /// </summary>
        /// <param name="addressTo">送信先アドレス</param>
        /// <param name="sendMailData">送信データ</param>
        public void SendMailEvent(string addressTo, MailData sendMailData)
        {
            // Passes the recipient and data to MailMgr.AddSendMailData; nothing is returned to the
            // caller here.
            MailMgr.AddSendMailData(addressTo, sendMailData);
        }
    }
}
