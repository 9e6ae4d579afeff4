/*
 * Holds the proxy settings while they are edited, for binding by a dialog. The constructor first
 * fills every field with a default and then, if the engine's environment info has a proxy setting,
 * copies its values in through the public setters. The port is kept as text, but its setter
 * accepts only integer text in the range 1 to 65535. CommitProxySetting writes the edited fields
 * back to that same proxy setting object. The remaining properties return localized labels and
 * messages.
 */
using GaldaLix.Model;

namespace GaldaLix.ViewModel
{
    internal class ProxySettingViewModel : ViewModelBase
    {
        private const int Port_Min_Value = 1;
        private const int Port_Max_Value = 65535;
        private const bool Def_EnableProxy = false;
        private const int Def_Port = 80;
        private const string Def_Address = "";
        private const string Def_UserName = "";
        private const string Def_Password = "";


        private bool enableProxy;
        private string address;
        /// <summary>
        /// Always integer text between 1 and 65535, because the port setter and CommitProxySetting
        /// both call int.Parse on it.
        /// </summary>
        private string port;
        private string user;
        private string pass;

        public bool EnaleProxyServer
        {
            get { return enableProxy; }
            set { SetProperty<bool>(ref enableProxy, value); }
        }
        public string ServerAddress
        {
            get { return address; }
            set { SetProperty<string>(ref address, value); }
        }
        public string ServerPortNum
        {
            get { return port; ; }
            // Accepted input is stored in parsed form, so "0123" becomes "123". Input that does
            // not parse, such as "abc", or that is out of range, such as "70000", falls back to
            // the current port. With port "80", either case stores "80" again.
            set
            {
                int tmpValue;

                //Check whether value is integer
                if (int.TryParse(value, out tmpValue))
                {
                    //Check value is in range.
                    if (tmpValue < Port_Min_Value || Port_Max_Value < tmpValue)
                    {
                        // This parse relies on port already holding valid text, which
                        // InitializeProperties sets before any setter runs.
                        tmpValue = int.Parse(port);
                    }
                }
                else
                {
                    tmpValue = int.Parse(port);
                }


                SetProperty<string>(ref port, tmpValue.ToString());
            }
        }
        public string UserName
        {
            get { return user; }
            set { SetProperty<string>(ref user, value); }
        }
        public string Password
        {
            get { return pass; }
            set { SetProperty<string>(ref pass, value); }
        }

        /// <summary>
        /// InitializeProperties must run before setInitialData, because the port setter parses the
        /// previous port; with a null port, int.Parse would throw.
        /// </summary>
        public ProxySettingViewModel()
        {
            //Initialize Properties
            InitializeProperties();
            //Set Initial Data
            setInitialData();
        }

        /// <summary>
        /// Initialize Properties.
        /// </summary>
        private void InitializeProperties()
        {
            enableProxy = Def_EnableProxy;
            address = Def_Address;
            port = Def_Port.ToString();
            user = Def_UserName;
            pass = Def_Password;
        }

        private void setInitialData()
        {
            // When no proxy setting exists, the defaults from InitializeProperties stay in place.
            if (MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting != null)
            {
                EnaleProxyServer = MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerFlag;
                ServerAddress = MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerAddress;
                // This value passes through the port setter, so a stored port of 0 is replaced by
                // the default 80.
                ServerPortNum = MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerPort.ToString();
                UserName = MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerUserName;
                Password = MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerPassword;
            }
        }

        /// <summary>
        /// Reads the backing fields directly, so it writes back exactly what the setters accepted;
        /// the port is turned back into a number.
        /// </summary>
        public void CommitProxySetting()
        {
            MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerFlag = this.enableProxy;
            MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerAddress = this.address;
            MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerPort = int.Parse(this.port);
            MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerUserName = this.user;
            MonitorEngine.engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerPassword = this.pass;
        }




        /// <summary>
        /// Each label reads its resource string on every get and keeps no state.
        /// </summary>
        public string TitleLabel
        {
            get
            {
                return Properties.Resources.LOC_PROXY_SETTING;
            }
        }
        public string UseProxyLabel
        {
            get
            {
                return Properties.Resources.LOC_USE_PROXY_AC;
            }
        }
        public string ServerLabel
        {
            get
            {
                return Properties.Resources.LOC_PROXY_SERVER_AC;
            }
        }
        public string PortLabel
        {
            get
            {
                return Properties.Resources.LOC_PORT_NUMBER_AC;
            }
        }
        public string UserLabel
        {
            get
            {
                return Properties.Resources.LOC_USERNAME_AC;
            }
        }
        public string PasswordLabel
        {
            get
            {
                return Properties.Resources.LOC_PASSWORD_AC;
            }
        }
        public string OKLabel
        {
            get
            {
                return Properties.Resources.LOC_OK;
            }
        }
        public string CancelLabel
        {
            get
            {
                return Properties.Resources.LOC_CANCEL;
            }
        }
        /// <summary>
        /// The two message properties return password-related resource strings next to the labels.
        /// </summary>
        public string OldPWErrorMsg
        {
            get
            {
                return Properties.Resources.LOC_MSG_PASSWORD_OLD_INCORRECT;
            }
        }
        public string NewPWErrorMsg
        {
            get
            {
                return Properties.Resources.LOC_MSG_PASSWORD_INCORRECT;
            }
        }
    }
}
