/*
 * Wraps one Windows registry base key, chosen at construction as current user or local machine in
 * the default, 32-bit or 64-bit view, and offers typed reads and writes of single values under
 * subkeys of it. Each method opens the given subkey relative to that base key, acts on one value,
 * closes the subkey, and logs any exception through Tools.DebugLog instead of throwing. Reads fall
 * back to the caller's default when the subkey or value is absent or the stored type does not
 * match. Writes never create keys, so CreateSubKey must run before a setter can succeed on a new
 * path. Static strings hold subkey paths and value names for callers to pass in.
 */
using System;
using GaldaLix.Common;


namespace GaldaLix.Model.Data
{
    /// <summary>
    /// Registry manipulation class of the monitor software
    /// </summary>
    class RegistryMgr
    {
        /// <summary>
        /// Picks the hive the constructor opens: CurrentUser maps to HKEY_CURRENT_USER, and any
        /// other value to HKEY_LOCAL_MACHINE.
        /// </summary>
        public enum RegistryKeyType
        {
            CurrentUser = 0,
            Local = 1,
        }
        /// <summary>
        /// Picks the registry view; on 64-bit Windows Registry32 reaches the redirected 32-bit
        /// view, Registry64 the native view, and Default the view that matches the running process.
        /// </summary>
        public enum RegistryViewType
        {
            Default = 0,
            Registry32 = 1,
            Registry64 = 2
        }
        /// <summary>
        /// Path relative to the base key, passed as subKey to the read and write methods.
        /// </summary>
        public static string MonitorKey = "SOFTWARE\\IXVOMEX MIVOLIX CORPORATION\\Mivolix Projector Management\\5.00";
        public static string MonitorUninstallInfoKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{35CC4A9F-5DAC-4FDD-AC79-2C13892FFBFA}";
        public static string EnvironmentSettingKey = "EnvironmentSetting";
        public static string ProjectorAppsKey = "SOFTWARE\\IXVOMEX MIVOLIX CORPORATION\\Projector Apps";
        public static string AgentIdentifierKey = "AgentIdentifier";

        /// <summary>
        /// Opened once in the constructor; every method resolves its subKey relative to this key.
        /// </summary>
        Microsoft.Win32.RegistryKey regKey;

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="Type">work target registry</param>
        public RegistryMgr(RegistryKeyType Type, RegistryViewType ViewType = RegistryViewType.Default)
        {
            Microsoft.Win32.RegistryView regView = Microsoft.Win32.RegistryView.Default;
            Microsoft.Win32.RegistryHive regHive = Microsoft.Win32.RegistryHive.LocalMachine;

            // Any Type other than CurrentUser, including an out-of-range value cast to the enum,
            // ends up on LocalMachine.
            if (Type == RegistryKeyType.CurrentUser) {
                regHive = Microsoft.Win32.RegistryHive.CurrentUser;
            } else {
                regHive = Microsoft.Win32.RegistryHive.LocalMachine;
            }

            // Unrecognised ViewType values fall through to the default view.
            if (RegistryViewType.Registry32 == ViewType)
            {
                regView = Microsoft.Win32.RegistryView.Registry32;
            }
            else if (RegistryViewType.Registry64 == ViewType)
            {
                regView = Microsoft.Win32.RegistryView.Registry64;
            }
            else
            {
                regView = Microsoft.Win32.RegistryView.Default;
            }

            // Not wrapped in a try block, so a failure to open the base key reaches the
            // constructor's caller, unlike the methods below.
            regKey = Microsoft.Win32.RegistryKey.OpenBaseKey(regHive, regView);
        }

        /// <summary>Reading process of Registry int value</summary>
        public int GetIntValue(string subKey, string valueName, int defaultValue)
        {
            // Worked case: with subKey missing, OpenSubKey yields null and defaultValue is
            // returned unchanged; with the value stored as a string, the unboxing cast throws, is
            // caught and logged, and defaultValue is still returned.
            int retValue = defaultValue;
            try
            {
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey);
                if (rKey != null)
                {
                    try
                    {
                        // GetValue returns the boxed defaultValue when the name is absent; a
                        // REG_QWORD comes back as a long and fails this cast to int.
                        retValue = (int)rKey.GetValue(valueName, defaultValue);
                    }
                    finally
                    {
                        // Closes the subkey even when the cast throws, before the outer catch logs
                        // it.
                        rKey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                
                // Errors are only logged; the caller just sees defaultValue.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "GetIntValue");
            }
            return retValue;
        }

        /// <summary>Reading process of Registry string value</summary>
        public string GetStringValue(string subKey, string valueName, string defaultValue)
        {
            string retValue = defaultValue;
            try
            {
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey);
                if (rKey != null)
                {
                    try
                    {
                        // A non-string kind such as a DWORD or a multi-string value fails this
                        // cast and leads to defaultValue.
                        retValue = (string)rKey.GetValue(valueName, defaultValue);
                    }
                    finally
                    {
                        rKey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "GetStringValue");
            }
            return retValue;
        }

        /// <summary>Reading process of Registry Byte type data</summary>
        public byte[] GetByteValue(string subKey, string valueName, byte[] defaultValue)
        {
            byte[] retValue = defaultValue;
            try
            {
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey);
                if (rKey != null)
                {
                    try
                    {
                        // Only REG_BINARY data comes back as byte[]; other kinds fail the cast.
                        retValue = (byte[])rKey.GetValue(valueName, defaultValue);
                    }
                    finally
                    {
                        rKey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "GetByteValue");
            }
            return retValue;
        }

        /// <summary>setting process of Registry int value</summary>
        public void SetIntValue(string subKey, string valueName, int value)
        {
            try
            {
                // Opened writable; when the subkey is missing nothing is written and nothing is
                // logged.
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey, true);
                if (rKey != null)
                {
                    // Stored as REG_DWORD whatever kind the value had before.
                    rKey.SetValue(valueName, value, Microsoft.Win32.RegistryValueKind.DWord);
                    rKey.Close();
                }
            }
            catch (Exception e)
            {
                
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "SetIntValue");
            }
        }

        /// <summary>setting process of Registry Byte type data</summary>
        public void SetByteValue(string subKey, string valueName, byte[] value)
        {
            try
            {
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey, true);
                if (rKey != null)
                {
                    // Stored as REG_BINARY; a null array makes SetValue throw, which the catch
                    // below logs.
                    rKey.SetValue(valueName, value, Microsoft.Win32.RegistryValueKind.Binary);
                    rKey.Close();
                }
            }
            catch (Exception e)
            {
                
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "SetByteValue");
            }
        }

        /// <summary>setting process of Registry string value</summary>
        public bool SetStringValue(string subKey, string valueName, string value)
        {
            // True only when the subkey existed and the write went through; a missing subkey and
            // an exception both give false, so callers cannot tell them apart.
            bool bRet = false;
            try
            {
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey, true);
                if (rKey != null)
                {
                    rKey.SetValue(valueName, value, Microsoft.Win32.RegistryValueKind.String);
                    rKey.Close();
                    bRet = true;
                }
            }

            catch (Exception e)
            {
                bRet = false;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "SetStringValue");
            }
            return bRet;
        }

        /// <summary>exsitence judgment process of Registry subKey</summary>
        public bool CheckSubKey(string subKey)
        {
            bool bRet = false;
            try
            {
                // Opened read-only just to test presence; a key that exists but denies read access
                // throws, gets logged and is reported as absent.
                Microsoft.Win32.RegistryKey rKey = regKey.OpenSubKey(subKey);
                if (rKey != null)
                {
                    rKey.Close();
                    bRet = true;
                }
            }
            catch (Exception e)
            {
                
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "CheckSubKey");
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Creates subKey with any missing intermediate keys, or opens it if it already exists; the
        /// returned key is disposed at once, so this only makes sure the path exists for the
        /// setters.
        /// </summary>
        public void CreateSubKey(string subKey)
        {
            try
            {
                using (regKey.CreateSubKey(subKey)) { }
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_DATA, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "CreateSubKey");
            }
        }

        /// <summary>Monitor Registry Key Message Box of MB Registry Key</summary>
        public static string MonitorMBKey = MonitorKey;
        /// <summary>
        /// RegKey MonitorMB value at starting the temporary EUDP port number
        /// </summary>
        public static string MB_REG_VALUE_COMM_EUDPPORT = "MB_EUDPPort";
        /// <summary>
        /// RegKey MonitorMB value at starting the temporary ETCP port number
        /// </summary>
        public static string MB_REG_VALUE_COMM_ETCPPORT = "MB_ETCPPort";
        /// <summary>
        /// RegKey MonitorMB value at starting the temporary P port number
        /// </summary>
        public static string MB_REG_VALUE_COMM_PPORT = "MB_PPort";

    }
}
