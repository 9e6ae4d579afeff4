using System;

using System.Net;

using GaldaLix.Common;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// Proxy server settings
    /// </summary>
    class ProxySetting : ICloneable
    {
        public const int ProxyPort_Min_Value = 1;
        public const int ProxyPort_Max_Value = 65535;

        #region UserSettingDefault Values
        /// <summary>
        /// Default Value Whether the proxy configuration is enabled
        /// </summary>
        public const bool Def_Enable_ProxySetting = false;
        /// <summary>
        /// Default Value The proxy server address
        /// </summary>
        public const string Def_ProxyServer_Address = "";
        /// <summary>
        /// Default value Proxy server port
        /// </summary>
        public const int Def_ProxyServer_Port = 80;
        /// <summary>
        /// Default value Proxy server user name
        /// </summary>
        public const string Def_ProxyServer_UserName = "";
        /// <summary>
        /// Default value Proxy server password
        /// </summary>
        public const string Def_ProxyServer_Password = "";
        #endregion

        /// <summary>
        /// Whether the proxy configuration is enabled ON/OFF
        /// </summary>
        public bool ProxyServerFlag;
        /// <summary>
        /// The proxy server address
        /// </summary>
        public string ProxyServerAddress;
        /// <summary>
        /// Proxy server port
        /// </summary>
        public int ProxyServerPort;
        /// <summary>
        /// Proxy server User name
        /// </summary>
        public string ProxyServerUserName;
        /// <summary>
        /// Proxy server password
        /// </summary>
        public string ProxyServerPassword;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProxySetting()
        {
            ProxyServerFlag = Def_Enable_ProxySetting;
            ProxyServerAddress = Def_ProxyServer_Address;
            ProxyServerPort = Def_ProxyServer_Port;
            ProxyServerUserName = Def_ProxyServer_UserName;
            ProxyServerPassword = Def_ProxyServer_Password;
        }

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The value is matched and set with this class from the specified class
        /// </summary>
        /// <param name="newProxySetting">ProxySetting class to copy from</param>
        /// <returns>result</returns>
        public bool CopyData(ProxySetting newProxySetting)
        {
            try
            {
                this.ProxyServerFlag = newProxySetting.ProxyServerFlag;
                this.ProxyServerAddress = newProxySetting.ProxyServerAddress;
                this.ProxyServerPort = newProxySetting.ProxyServerPort;
                this.ProxyServerUserName = newProxySetting.ProxyServerUserName;
                this.ProxyServerPassword = newProxySetting.ProxyServerPassword;
            }
            catch
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Create a Web Proxy object
        /// </summary>
        /// <returns>Proxy object</returns>
        public System.Net.WebProxy GetWebProxy()
        {
            System.Net.WebProxy targetWebProxy = null;
            try
            {
                targetWebProxy = new System.Net.WebProxy(ProxyServerAddress, ProxyServerPort);
                //Specific instances of WebProxy.Reference of Credentials needed Credential to connect        
                targetWebProxy.Credentials = new NetworkCredential(ProxyServerUserName, ProxyServerPassword);
            }
            catch
            {
                targetWebProxy = new System.Net.WebProxy();
            }
            return targetWebProxy;
        }

    }
}
