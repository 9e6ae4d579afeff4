/*
 * Builds the JSON text sent for log collection: a top-level object with Header and Agent taken
 * from a CommonHeader, plus a Devices array with one entry per ProjectorLogData.
 * LogCollectionCreateJSON chooses one of three builder families by LogType. Each builder reads
 * values from a ProjectorLogData with FindLogValue, keyed by the exact command strings that also
 * make up the public command lists at the end of the class. A section object is added to a device
 * only when at least one of its values was found, so missing values never produce empty sections.
 */
using Codeplex.Data;
using System;
using System.Collections.Generic;
using GaldaLix.Common.DynamicJsonLIB;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    /// <summary>
    /// ログ収集用のAPI
    /// </summary>
    public class LogCollection
    {
        /// <summary>
        /// 取得したログからJSONを作成します。
        /// </summary>
        /// <param name="commonHeader">Header情報</param>
        /// <param name="projectorLogs">ログ情報</param>
        /// <param name="logType">ログの種別</param>
        /// <returns></returns>
        public string LogCollectionCreateJSON(CommonHeader commonHeader, List<ProjectorLogData> projectorLogs, LogType logType)
        {
            //トップノードの作成
            dynamic OneOrgJson = new DynamicJson();

            //Headerの追加
            DynamicJsonHelper.SetMember(OneOrgJson, "Header", commonHeader.GetHeader());

            //Agentの追加
            DynamicJsonHelper.SetMember(OneOrgJson, "Agent", commonHeader.GetAgent());


            //Devicesの作成
            var devicesArray = DynamicJsonHelper.CreateArray(OneOrgJson, "Devices", projectorLogs.Count) as DynamicJson;
            //Devices以下のDevice毎の処理
            foreach (string el in devicesArray.GetDynamicMemberNames())
            {
                // Each member name of the Devices array is looked up again to get that device's
                // node. A member that is not a DynamicJson gives null and is skipped without
                // error.
                var devices = DynamicJsonHelper.GetMember(devicesArray, el) as DynamicJson;
                if (devices != null)
                {
                    // The initial value is never used, because index is only read after TryParse
                    // succeeds.
                    int index = -1;
                    // Member names are parsed as integers and used as indices into projectorLogs.
                    // For example, the entry named 2 is filled from projectorLogs[2]. A name that
                    // does not parse leaves that entry untouched.
                    if (int.TryParse(el, out index))
                    {
                        // Exactly one builder family runs per call. A LogType value outside these
                        // three leaves every device entry as CreateArray produced it, while Header
                        // and Agent have already been written.
                        if (logType == LogType.StatusLog)
                        {
                            //devicesのログを格納
                            StatusLogCreateDevices(devices, projectorLogs[index]);
                        }
                        else if (logType == LogType.EventLog)
                        {
                            //eventlogのログを格納
                            EventLogCreateDevices(devices, projectorLogs[index]);
                        }
                        else if (logType == LogType.ConfigLog)
                        {
                            //configlogのログを格納
                            ConfigLogCreateDevices(devices, projectorLogs[index]);
                        }
                    }
                }
            }

            // Serializes the whole tree to JSON text. With an empty projectorLogs the loop body
            // never runs, so the output holds Header, Agent and whatever CreateArray made for a
            // count of zero. A null projectorLogs throws earlier, at the Count read.
            return OneOrgJson.ToString();
        }

        /// <summary>
        /// ProjectorLogData中のAgent情報をデバイスに追加する。
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void CreateAgentInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {
            // Entries are gathered into a dictionary first, so the AgentInfo node is only created
            // after it is known what goes into it.
            Dictionary<string, string> agentInfo = new Dictionary<string, string>();
            // Any exception is swallowed, so a failure while writing AgentInfo does not stop the
            // caller from going on to its remaining sections.
            try
            {
                //DisplayNameとGroupNameはProjectorLogDataのパラメータから取得
                agentInfo.Add("DisplayName", projectorLog.DisplayName);
                // DisplayName is added unconditionally, even when empty. GroupName is added only
                // when it is neither null nor empty. With the defaults from ProjectorLogData.Init,
                // the result is an AgentInfo holding just an empty DisplayName.
                if (!string.IsNullOrEmpty(projectorLog.GroupName))
                {
                    agentInfo.Add("GroupName", projectorLog.GroupName);
                }

                if (0 >= agentInfo.Count)
                {
                    return;
                }

                // The section is created from an empty object, and the node SetMember returns is
                // then used as the parent for each collected entry.
                dynamic agent = DynamicJsonHelper.SetMember(oneDevice, "AgentInfo", new object()) as DynamicJson;
                foreach (var item in agentInfo)
                {
                    // Each entry becomes a string property named by its dictionary key.
                    DynamicJsonHelper.SetMember(agent, item.Key, item.Value);
                }
            }
            catch (Exception)
            {
            }
        }


        #region ### StatusLog のLogからJSONの各項目を作成する ###
        /// <summary>
        /// StatusLog用にログを格納する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void StatusLogCreateDevices(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {


            // One buffer is reused for every lookup. FindLogValue leaves it unchanged when a key
            // is missing, so each write is guarded by the returned bool and never by the content
            // of value, which may still hold the previous command's answer.
            string value = string.Empty;

            //DeviceSerialの取得
            if (projectorLog.FindLogValue("SNO?\r", ref value))
            {
                // Keys are the raw command strings, including the trailing carriage return.
                // FindLogValue compares names whole, so an entry stored without the \r would never
                // match and the property would silently be left out.
                DynamicJsonHelper.SetMember(oneDevice, "DeviceSerial", value);
            }


            //FirmwareVersionの取得
            if (projectorLog.FindLogValue("VER?\r", ref value))
            {
                // Found values are written directly onto the device node, not into a nested
                // section.
                DynamicJsonHelper.SetMember(oneDevice, "FirmwareVersion", value);
            }


            //LocalTimeの取得
            if (projectorLog.FindLogValue("IMSETTIME?\r", ref value))
            {
                // A missing value simply omits the property. Nothing is written in its place.
                DynamicJsonHelper.SetMember(oneDevice, "LocalTime", value);
            }

            //Agentに関連するログを取り込む
            CreateAgentInfo(oneDevice, projectorLog);


            //MaintenanceInfoの作成
            StatusLogCreateMaintenanceInfo(oneDevice, projectorLog);

            //UsageInfoの作成
            StatusLogCreateUsageInfo(oneDevice, projectorLog);
        }

        /// <summary>
        /// StatusLogのパラメータからMaintenanceInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void StatusLogCreateMaintenanceInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {

            // Only read right after a successful lookup; its starting value never reaches the
            // output.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> maintenanceInfo = new Dictionary<string, string>();
            // The catch covers lookups, dictionary adds and node creation. Whatever is thrown, the
            // method returns normally, the device keeps what was already written to it, and the
            // caller goes on to UsageInfo.
            try
            {
                //InitialPowerOnDateの取得
                if (projectorLog.FindLogValue("LOGINFO? 08 FF\r", ref value))
                {
                    // InitialPowerOnDate and LampReplaceDate are looked up independently, so
                    // either may appear without the other.
                    maintenanceInfo.Add("InitialPowerOnDate", value);
                }

                //LampReplaceDateの取得
                if (projectorLog.FindLogValue("LOGINFO? 08 00\r", ref value))
                {
                    maintenanceInfo.Add("LampReplaceDate", value);
                }

                // If neither date was found, the method returns before creating MaintenanceInfo.
                // The device entry then has no such property at all rather than an empty object.
                if (0 >= maintenanceInfo.Count)
                {
                    return;
                }


                //MaintenanceInfoのJSON追加
                dynamic maintenance = DynamicJsonHelper.SetMember(oneDevice, "MaintenanceInfo", new object()) as DynamicJson;
                // Copies the collected dates into the new node, one string property per key.
                foreach (var item in maintenanceInfo)
                {
                    DynamicJsonHelper.SetMember(maintenance, item.Key, item.Value);
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// StatusLogのパラメータからUsageInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void StatusLogCreateUsageInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {

            // Shared by all sixteen lookups below. A key that is not found leaves it unchanged,
            // which is harmless because every Add is guarded by the lookup result.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> usageInfo = new Dictionary<string, string>();
            // Each key read here also appears in StatusLogCommandLists. A value reaches UsageInfo
            // only if the log holds an entry under exactly that command string.
            try
            {
                //ServiceLogの取得
                if (projectorLog.FindLogValue("GETLOG? 00\r", ref value))
                {
                    // Dictionary keys are the JSON property names and are all distinct, so no Add
                    // in this method can fail on a duplicate.
                    usageInfo.Add("ServiceLog", value);
                }

                //TempLogの取得
                if (projectorLog.FindLogValue("LOGINFO? 03 00\r", ref value))
                {
                    // TempLog comes from a LOGINFO? key, while the temperature history and warning
                    // logs below use their own commands.
                    usageInfo.Add("TempLog", value);
                }

                //ACLogの取得
                if (projectorLog.FindLogValue("SMACLOG?\r", ref value))
                {
                    usageInfo.Add("ACLog", value);
                }

                //TemperatureHistoryの取得
                if (projectorLog.FindLogValue("SMTEMPHIST?\r", ref value))
                {
                    // The property is written as TempHistory; the output uses the name given to
                    // Add, not the one in the comment above.
                    usageInfo.Add("TempHistory", value);
                }

                //TemperatureWarnLogの取得
                if (projectorLog.FindLogValue("SMTEMPERRLOG?\r", ref value))
                {
                    // Written as TempWarningLog.
                    usageInfo.Add("TempWarningLog", value);
                }

                //PIMApplicationErrorLogの取得
                if (projectorLog.FindLogValue("LOGINFO? 05 00\r", ref value))
                {
                    // Written as IMAppErrorLog.
                    usageInfo.Add("IMAppErrorLog", value);
                }

                //WarningCounterの取得
                if (projectorLog.FindLogValue("LOGINFO? 07 00\r", ref value))
                {
                    // Counters and logs for warnings and errors are separate entries read from
                    // separate keys, so a counter can appear without its log and vice versa.
                    usageInfo.Add("WarningCounter", value);
                }

                //WarningLogの取得
                if (projectorLog.FindLogValue("LOGINFO? 06 00\r", ref value))
                {
                    usageInfo.Add("WarningLog", value);
                }

                //ErrorCounterの取得
                if (projectorLog.FindLogValue("LOGINFO? 02 00\r", ref value))
                {
                    usageInfo.Add("ErrorCounter", value);
                }

                //ErrorLogの取得
                if (projectorLog.FindLogValue("LOGINFO? 01 00\r", ref value))
                {
                    usageInfo.Add("ErrorLog", value);
                }

                //ErrorDetailLogの取得
                if (projectorLog.FindLogValue("LOGINFO? 04\r", ref value))
                {
                    // This key has a single argument after LOGINFO?, unlike the two-argument keys
                    // around it, and is matched exactly as written.
                    usageInfo.Add("ErrorDetailLog", value);
                }

                //PB1Logの取得
                if (projectorLog.FindLogValue("LOGINFO? B1 00\r", ref value))
                {
                    // The PB and LD entries also appear in the EventLog usage section, read with
                    // the same keys.
                    usageInfo.Add("PB1Log", value);
                }

                //PB2Logの取得
                if (projectorLog.FindLogValue("LOGINFO? B2 00\r", ref value))
                {
                    usageInfo.Add("PB2Log", value);
                }

                //LD1ErrorLogの取得
                if (projectorLog.FindLogValue("LOGINFO? C1 00\r", ref value))
                {
                    usageInfo.Add("LD1ErrorLog", value);
                }

                //LD1WarningLogの取得
                if (projectorLog.FindLogValue("LOGINFO? C2 00\r", ref value))
                {
                    usageInfo.Add("LD1WarningLog", value);
                }


                //TotalLampHoursの取得
                if (projectorLog.FindLogValue("LAMP?\r", ref value))
                {
                    // TotalLampHours is read from LAMP?, not from LAMPS?. The latter feeds
                    // LampHours in the EventLog status section.
                    usageInfo.Add("TotalLampHours", value);
                }

                // When none of the sixteen values was found, UsageInfo is left out of the device
                // entry.
                if (0 >= usageInfo.Count)
                {
                    return;
                }

                //UsageInfoのJSON追加　
                dynamic usage = DynamicJsonHelper.SetMember(oneDevice, "UsageInfo", new object()) as DynamicJson;

                // Copies each collected value into UsageInfo as a string property.
                foreach (var item in usageInfo)
                {
                    DynamicJsonHelper.SetMember(usage, item.Key, item.Value);
                }

            }
            catch (Exception)
            {
            }
        }

        #endregion




        #region ### EventLog のLogからJSONの各項目を作成する ###
        /// <summary>
        /// EventLog用にログを格納する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void EventLogCreateDevices(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {
            // The device-level fields use the same three keys in all three families, so
            // DeviceSerial, FirmwareVersion and LocalTime appear whenever the log has them,
            // whatever the LogType.
            string value = string.Empty;

            //DeviceSerialの取得
            if (projectorLog.FindLogValue("SNO?\r", ref value))
            {
                DynamicJsonHelper.SetMember(oneDevice, "DeviceSerial", value);
            }

            //FirmwareVersionの取得
            if (projectorLog.FindLogValue("VER?\r", ref value))
            {
                DynamicJsonHelper.SetMember(oneDevice, "FirmwareVersion", value);
            }

            //LocalTimeの取得
            if (projectorLog.FindLogValue("IMSETTIME?\r", ref value))
            {
                DynamicJsonHelper.SetMember(oneDevice, "LocalTime", value);
            }

            //Agentに関連するログを取り込む
            CreateAgentInfo(oneDevice, projectorLog);

            //UsageInfoの作成
            EventLogCreateUsageInfo(oneDevice, projectorLog);

            //StatusInfoの作成
            EventLogCreateStatusInfo(oneDevice, projectorLog);
        }

        /// <summary>
        /// EventLogのパラメータからUsageInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void EventLogCreateUsageInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {

            // Reused across the nine lookups below and read only after a lookup reports success.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> usageInfo = new Dictionary<string, string>();
            // EventLog's UsageInfo shares several keys with the StatusLog version. It adds
            // AirTemperature and leaves out log bodies such as ErrorLog and TempLog.
            try
            {
                //ServiceLogの取得
                if (projectorLog.FindLogValue("GETLOG? 00\r", ref value))
                {
                    // ServiceLog is read from the same key in all three families.
                    usageInfo.Add("ServiceLog", value);
                }

                //WarningCounterの取得
                if (projectorLog.FindLogValue("LOGINFO? 07 00\r", ref value))
                {
                    usageInfo.Add("WarningCounter", value);
                }

                //ErrorCounterの取得
                if (projectorLog.FindLogValue("LOGINFO? 02 00\r", ref value))
                {
                    usageInfo.Add("ErrorCounter", value);
                }

                //AirTemperatureの取得
                if (projectorLog.FindLogValue("IMAIRTEMP?\r", ref value))
                {
                    // AirTemperature is read only in this family.
                    usageInfo.Add("AirTemperature", value);
                }

                //TotalLampHoursの取得
                if (projectorLog.FindLogValue("LAMP?\r", ref value))
                {
                    // Here TotalLampHours is still UsageInfo, while LampHours is placed in
                    // StatusInfo by EventLogCreateStatusInfo.
                    usageInfo.Add("TotalLampHours", value);
                }


                //PB1Logの取得
                if (projectorLog.FindLogValue("LOGINFO? B1 00\r", ref value))
                {
                    usageInfo.Add("PB1Log", value);
                }


                //PB2Logの取得
                if (projectorLog.FindLogValue("LOGINFO? B2 00\r", ref value))
                {
                    usageInfo.Add("PB2Log", value);
                }


                //LD1ErrorLogの取得
                if (projectorLog.FindLogValue("LOGINFO? C1 00\r", ref value))
                {
                    usageInfo.Add("LD1ErrorLog", value);
                }

                //LD1WarningLogの取得
                if (projectorLog.FindLogValue("LOGINFO? C2 00\r", ref value))
                {
                    usageInfo.Add("LD1WarningLog", value);
                }


                // Returns before creating UsageInfo when none of the nine values was found.
                if (0 >= usageInfo.Count)
                {
                    return;
                }

                //UsageInfoのJSON追加　
                dynamic usage = DynamicJsonHelper.SetMember(oneDevice, "UsageInfo", new object()) as DynamicJson;

                // One string property per collected value.
                foreach (var item in usageInfo)
                {
                    DynamicJsonHelper.SetMember(usage, item.Key, item.Value);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// EventLogのパラメータからStatusInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void EventLogCreateStatusInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {
            // Reused across the eight status lookups below.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> statusInfo = new Dictionary<string, string>();
            // Holds power state, lamp, signal, service, temperature-control, fan and
            // luminance-mode values. ConfigLogCreateStatusInfo writes a different set under the
            // same StatusInfo name.
            try
            {
                //StatusStringの取得
                if (projectorLog.FindLogValue("PWSTATUS?\r", ref value))
                {
                    // The power status text is stored as StatusString without any parsing.
                    statusInfo.Add("StatusString", value);
                }

                //LampHoursの取得
                if (projectorLog.FindLogValue("LAMPS?\r", ref value))
                {
                    statusInfo.Add("LampHours", value);
                }

                //Signalの取得
                if (projectorLog.FindLogValue("SIGNAL?\r", ref value))
                {
                    // Signal holds the answer to SIGNAL? as a plain string.
                    statusInfo.Add("Signal", value);

                }

                //AfterServiceInfoの取得
                if (projectorLog.FindLogValue("ASINFO?\r", ref value))
                {
                    // AfterServiceInfo is also read for config logs, where it lands in StatusInfo
                    // as well.
                    statusInfo.Add("AfterServiceInfo", value);


                }

                //TempControlLabelの取得
                if (projectorLog.FindLogValue("TEMP? 02\r", ref value))
                {
                    // TEMP? 02 and TEMP? are separate keys. Because names are compared whole,
                    // neither lookup can return the other's entry.
                    statusInfo.Add("TempControlLabel", value);
                }

                //TempControlの取得
                if (projectorLog.FindLogValue("TEMP?\r", ref value))
                {
                    statusInfo.Add("TempControl", value);
                }

                //FanRevolutionの取得
                if (projectorLog.FindLogValue("FANREVO?\r", ref value))
                {
                    // FanRevolution and LuminanceMode are read only for event logs.
                    statusInfo.Add("FanRevolution", value);
                }

                //LuminanceModeの取得
                if (projectorLog.FindLogValue("LUMIMODE?\r", ref value))
                {
                    statusInfo.Add("LuminanceMode", value);
                }


                // With no status value found, StatusInfo is not created for this device.
                if (0 >= statusInfo.Count)
                {
                    return;
                }

                //StatusInfoのJSON追加　
                dynamic status = DynamicJsonHelper.SetMember(oneDevice, "StatusInfo", new object()) as DynamicJson;

                // Copies each collected status value into StatusInfo.
                foreach (var item in statusInfo)
                {
                    DynamicJsonHelper.SetMember(status, item.Key, item.Value);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion



        #region ### ConfigLog のLogからJSONの各項目を作成する ###
        /// <summary>
        /// ConfigLog用にログを格納する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void ConfigLogCreateDevices(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {
            // After the device-level fields, this family writes AgentInfo, UsageInfo, ConfigInfo,
            // DeviceServiceInfo and StatusInfo in that order. Each section decides on its own
            // whether to appear.
            string value = string.Empty;

            //DeviceSerialの取得
            if (projectorLog.FindLogValue("SNO?\r", ref value))
            {
                DynamicJsonHelper.SetMember(oneDevice, "DeviceSerial", value);
            }

            //FirmwareVersionの取得
            if (projectorLog.FindLogValue("VER?\r", ref value))
            {
                DynamicJsonHelper.SetMember(oneDevice, "FirmwareVersion", value);
            }


            //LocalTimeの取得
            if (projectorLog.FindLogValue("IMSETTIME?\r", ref value))
            {
                DynamicJsonHelper.SetMember(oneDevice, "LocalTime", value);
            }

            //Agentに関連するログを取り込む
            CreateAgentInfo(oneDevice, projectorLog);

            //UsageInfoの作成
            ConfigLogCreateUsageInfo(oneDevice, projectorLog);

            //ConfigInfoの作成
            ConfigLogCreateConfigInfo(oneDevice, projectorLog);

            //DeviceServiceInfoの作成
            ConfigLogCreateDeviceServiceInfo(oneDevice, projectorLog);

            //StatusInfoの作成
            ConfigLogCreateStatusInfo(oneDevice, projectorLog);
        }

        /// <summary>
        /// ConfigLogのパラメータからUsageInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void ConfigLogCreateUsageInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {

            // Used by both lookups below and only read after a successful one.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> usageInfo = new Dictionary<string, string>();
            // Only two usage values, ServiceLog and TotalLampHours, are read for a config log.
            try
            {
                //ServiceLogの取得
                if (projectorLog.FindLogValue("GETLOG? 00\r", ref value))
                {
                    usageInfo.Add("ServiceLog", value);
                }

                //TotalLampHoursの取得
                if (projectorLog.FindLogValue("LAMP?\r", ref value))
                {
                    usageInfo.Add("TotalLampHours", value);
                }


                // If neither usage value was found, UsageInfo is omitted.
                if (0 >= usageInfo.Count)
                {
                    return;
                }

                //UsageInfoのJSON追加　
                dynamic usage = DynamicJsonHelper.SetMember(oneDevice, "UsageInfo", new object()) as DynamicJson;

                // Writes the collected usage values as string properties.
                foreach (var item in usageInfo)
                {
                    DynamicJsonHelper.SetMember(usage, item.Key, item.Value);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ConfigLogのパラメータからConfigInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void ConfigLogCreateConfigInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {

            // Reused across the eight configuration lookups below.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> configInfo = new Dictionary<string, string>();
            // Each of the eight settings is looked up independently; any subset may be present.
            try
            {
                //ProjectorNameの取得
                if (projectorLog.FindLogValue("IMNWPNAME?\r", ref value))
                {
                    // ProjectorName is read from IMNWPNAME?.
                    configInfo.Add("ProjectorName", value);
                }

                //ColorModeの取得
                if (projectorLog.FindLogValue("CMODE?\r", ref value))
                {
                    configInfo.Add("ColorMode", value);
                }


                //LuminanceSettingの取得
                if (projectorLog.FindLogValue("LUMINANCE?\r", ref value))
                {
                    configInfo.Add("LuminanceSetting", value);
                }

                //LuminanceLevelの取得
                if (projectorLog.FindLogValue("LUMLEVEL?\r", ref value))
                {
                    // LuminanceSetting, LuminanceLevel and LuminanceConst come from three
                    // different keys and are stored as three separate properties.
                    configInfo.Add("LuminanceLevel", value);
                }

                //LuminanceConstの取得
                if (projectorLog.FindLogValue("LUMCONST?\r", ref value))
                {
                    configInfo.Add("LuminanceConst", value);
                }

                //ConstantRemainの取得
                if (projectorLog.FindLogValue("MENUINFO? 0B\r", ref value))
                {
                    // ConstantRemain is read from a MENUINFO? key; its JSON name comes from the
                    // Add call, not from the command.
                    configInfo.Add("ConstantRemain", value);
                }

                //AirTemperatureLimitの取得
                if (projectorLog.FindLogValue("IMMAXOPTEMP?\r", ref value))
                {
                    configInfo.Add("AirTemperatureLimit", value);
                }

                //Volumeの取得
                if (projectorLog.FindLogValue("VOL?\r", ref value))
                {
                    // Placement in the output is decided here, not by the grouping comments in
                    // ConfigLogCommandLists.
                    configInfo.Add("Volume", value);
                }

                // With no configuration value found, ConfigInfo is not written.
                if (0 >= configInfo.Count)
                {
                    return;
                }


                //ConfigInfoのJSON追加　
                dynamic config = DynamicJsonHelper.SetMember(oneDevice, "ConfigInfo", new object()) as DynamicJson;

                // Copies each collected setting into ConfigInfo.
                foreach (var item in configInfo)
                {
                    DynamicJsonHelper.SetMember(config, item.Key, item.Value);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ConfigLogのパラメータからDeviceServiceInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void ConfigLogCreateDeviceServiceInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {
            // Reused for the two sensor lookups below.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> deviceServiceInfo = new Dictionary<string, string>();
            try
            {
                //BaseSensorLumの取得
                if (projectorLog.FindLogValue("LDR LDTabACBaseSensorLum 00 00\r", ref value))
                {
                    // These keys begin with LDR and contain spaces instead of ending in a question
                    // mark, but FindLogValue matches them like any other Name.
                    deviceServiceInfo.Add("BaseSensorLum", value);
                }


                //BaseSensorTempの取得
                if (projectorLog.FindLogValue("LDR LDTabACBaseTemp 00\r", ref value))
                {
                    deviceServiceInfo.Add("BaseSensorTemp", value);
                }


                // DeviceServiceInfo is created only if at least one base sensor value was found.
                if (0 >= deviceServiceInfo.Count)
                {
                    return;
                }


                //DeviceServiceInfoのJSON追加　
                dynamic deviceService = DynamicJsonHelper.SetMember(oneDevice, "DeviceServiceInfo", new object()) as DynamicJson;

                // Writes the sensor values as string properties.
                foreach (var item in deviceServiceInfo)
                {
                    DynamicJsonHelper.SetMember(deviceService, item.Key, item.Value);
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ConfigLogのパラメータからStatusInfoを作成する
        /// </summary>
        /// <param name="oneDevice"></param>
        /// <param name="projectorLog"></param>
        private void ConfigLogCreateStatusInfo(DynamicJson oneDevice, ProjectorLogData projectorLog)
        {
            // Reused for the three status lookups below.
            string value = string.Empty;

            //エラーには単に取得できない場合も含まれる

            Dictionary<string, string> statusInfo = new Dictionary<string, string>();
            // Config logs put AfterServiceInfo, LensType and LastLightCalibration into StatusInfo,
            // a different set from the one the EventLog family uses.
            try
            {
                //AfterServiceInfoの取得
                if (projectorLog.FindLogValue("ASINFO?\r", ref value))
                {
                    statusInfo.Add("AfterServiceInfo", value);

                }

                //LensTypeの取得
                if (projectorLog.FindLogValue("SFLENS?\r", ref value))
                {
                    statusInfo.Add("LensType", value);
                }

                //LastLightCalibrationの取得
                if (projectorLog.FindLogValue("LASTLTCALB?\r", ref value))
                {
                    // LastLightCalibration is read only for config logs.
                    statusInfo.Add("LastLightCalibration", value);
                }


                // With none of the three values found, StatusInfo is left out.
                if (0 >= statusInfo.Count)
                {
                    return;
                }


                //StatusInfoのJSON追加　
                dynamic status = DynamicJsonHelper.SetMember(oneDevice, "StatusInfo", new object()) as DynamicJson;

                // Copies each collected status value into StatusInfo.
                foreach (var item in statusInfo)
                {
                    DynamicJsonHelper.SetMember(status, item.Key, item.Value);
                }


            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region ### LOG用リストの作成 ### 
        /// <summary>
        /// ログ種別
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// Selects the builder family in LogCollectionCreateJSON. StatusLog is fixed at 0, and
            /// the others follow as 1 and 2.
            /// </summary>
            StatusLog = 0,
            EventLog,
            ConfigLog
        }

        /// <summary>
        /// StatusLogのログコマンドリスト
        /// </summary>
        public static List<string> StatusLogCommandLists = new List<string>()
        {
            // 商品情報
            //   製造番号
            "SNO?\r",
            // ファームウェアバージョン
            "VER?\r",
            // 時刻情報
            "IMSETTIME?\r",
            // メンテナンス情報
            //   初回電源投入日
            "LOGINFO? 08 FF\r",
            //   ランプ交換日
            "LOGINFO? 08 00\r",
            // 使用状況
            //   サービスログ
            "GETLOG? 00\r",
            //   温度ログ
            "LOGINFO? 03 00\r",
            //   ACログ
            "SMACLOG?\r",
            //   温度履歴
            "SMTEMPHIST?\r",
            //   温度警告ログ
            "SMTEMPERRLOG?\r",
            //   IMアプリ異常ログ
            "LOGINFO? 05 00\r",
            //   警告カウンター
            "LOGINFO? 07 00\r",
            //   警告ログ
            "LOGINFO? 06 00\r",
            //   エラーカウンター
            "LOGINFO? 02 00\r",
            //   エラーログ
            "LOGINFO? 01 00\r",
            //   エラー詳細ログ
            "LOGINFO? 04\r",
            //   PB1ログ
            "LOGINFO? B1 00\r",
            //   PB2ログ
            "LOGINFO? B2 00\r",
            //   LD1エラーログ
            "LOGINFO? C1 00\r",
            //   LD1警告ログ
            "LOGINFO? C2 00\r",
            //   ランプ使用時間
            "LAMP?\r"
        };

        /// <summary>
        /// EventLogのログコマンドリスト
        /// </summary>
        public static List<string> EventLogCommandLists = new List<string>()
        {
            // 商品情報
            //   製造番号
            "SNO?\r",
            // ファームウェアバージョン
            "VER?\r",
            // 時刻情報
            "IMSETTIME?\r",
            // 状態情報
            //   ステータス文字列
            "PWSTATUS?\r",
            //   ランプ点灯時間
            "LAMPS?\r",
            //   入力解像度
            "SIGNAL?\r",
            // 使用状況
            //   警告カウンター
            "LOGINFO? 07 00\r",
            //   エラーカウンター
            "LOGINFO? 02 00\r",
            //   PB1ログ
            "LOGINFO? B1 00\r",
            //   PB2ログ
            "LOGINFO? B2 00\r",
            //   LD1エラーログ
            "LOGINFO? C1 00\r",
            //   LD1警告ログ
            "LOGINFO? C2 00\r",
            //   サービス情報
            "ASINFO?\r",
            //   温度制御ラベル
            "TEMP? 02\r",
            //   温度制御
            "TEMP?\r",
            //   ランプ使用時間
            "LAMP?\r",
            //   サービスログ
            "GETLOG? 00\r",
            //   吸気口温度(内部検出)
            "IMAIRTEMP?\r",
            //   ファン回転状態
            "FANREVO?\r",
            //   輝度制御終了有無
            "LUMIMODE?\r"
        };

        /// <summary>
        /// ConfigLogのログコマンドリスト
        /// </summary>
        public static List<string> ConfigLogCommandLists = new List<string>()
        {
            // 商品情報
            //   製造番号
            "SNO?\r",
            // ファームウェアバージョン
            "VER?\r",
            // 時刻情報
            "IMSETTIME?\r",
            // 使用状況
            //   サービスログ
            "GETLOG? 00\r",
            //   ランプ使用時間
            "LAMP?\r",
            // コンフィグ情報
            //   製品名
            "IMNWPNAME?\r",
            //   カラーモード
            "CMODE?\r",
            //   輝度設定
            "LUMINANCE?\r",
            //   輝度レベル
            "LUMLEVEL?\r",
            //   Light Resource
            "LUMCONST?\r",
            //   Light残り時間
            "MENUINFO? 0B\r",
            //   吸気口温度警告基準値
            "IMMAXOPTEMP?\r",
            //   装置サービス情報
            //   ベースセンサ輝度値
            "LDR LDTabACBaseSensorLum 00 00\r",
            //   ベースセンサ温度値
            "LDR LDTabACBaseTemp 00\r",
            // 状態情報
            //   サービス情報
            "ASINFO?\r",
            //   レンズ種別
            "SFLENS?\r",
            //   最終輝度値補正情報
            "LASTLTCALB?\r",
            //   ボリューム
            "VOL?\r"
        };
        #endregion

    }
}
