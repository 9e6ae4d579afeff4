/*
 * Backs the dialog that changes the application password. It holds the old, new and confirmation
 * entries as bindable properties and checks them against a copy of the stored password. It then
 * writes the new password through the engine and the registry. The expected password is read once
 * when the view model is built, so CheckOldPassword compares against that copy, not any later
 * value.
 */
using System;
using GaldaLix.Common;
using GaldaLix.Model;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.Properties;

namespace GaldaLix.ViewModel
{
    internal class AppPasswordEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Snapshot of the stored application password taken in InitializeProperties. Nothing in
        /// this class refreshes it, not even SetNewPassword.
        /// </summary>
        private string appPass;

        private string oldPass;
        private string newPass;
        private string confirmPass;

        public AppPasswordEditViewModel()
            : base()
        {
            InitializeProperties();
        }

        #region -------- property

        public string OldPassword
        {
            get
            {
                return this.oldPass;
            }
            set
            {
                this.SetProperty(ref this.oldPass, value, "OldPassword");
            }
        }

        public string NewPassword
        {
            get
            {
                return this.newPass;
            }
            set
            {
                this.SetProperty(ref this.newPass, value, "NewPassword");
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return this.confirmPass;
            }
            set
            {
                this.SetProperty(ref this.confirmPass, value, "ConfirmPassword");
            }
        }

        #endregion

        #region -------- initialize

        private void InitializeProperties()
        {
            appPass = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationPassword;
            oldPass = "";
            newPass = "";
            confirmPass = "";
        }

        #endregion

        /// <summary>
        /// Check old password.
        /// </summary>
        public bool CheckOldPassword()
        {
            bool ret = true;

            // Plain ordinal string equality, so case and spaces matter. On a mismatch the entry is
            // cleared through the field, not through the OldPassword setter.
            if (appPass != oldPass)
            {
                this.oldPass = "";
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Check New password.
        /// </summary>
        public bool CheckNewPassword()
        {
            bool ret = true;

            // Same pattern for the new entry: on a mismatch only the confirmation is cleared, and
            // the new password itself is kept.
            if (newPass != confirmPass)
            {
                this.confirmPass = "";
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Set new application password.
        /// </summary>
        /// <param name="newPassword">New application password.</param>
        /// <returns>false when it could not be stored; the previous password then stays.</returns>
        public bool SetNewPassword(string newPassword)
        {
            // Kept so that every failure path can restore both the in-memory value and the
            // engine's password.
            string previousPassword = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationPassword;
            try
            {
                // Set new application password.
                MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationPassword = newPassword;
                // The && stops early, so the registry is written only after the engine has
                // accepted the password. If either step fails, the engine is set back to the
                // previous password.
                if (MonitorEngine.Engine.SetApplicationPassword(newPassword) &&
                    MonitorEngine.Engine.DataMgr.SetRegKeyAppPassword(newPassword))
                {
                    return true;
                }
                MonitorEngine.Engine.SetApplicationPassword(previousPassword);
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "SetNewPassword", e);
            }
            // Reached after a failed store or an exception; this puts the in-memory copy back to
            // the previous password.
            MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationPassword = previousPassword;
            return false;
        }

        #region -------- Language

        /// <summary>
        /// Display texts for the dialog, read from the localized resources on each get.
        /// </summary>
        public string TitleLabel
        {
            get { return Resources.LOC_APPLICATION_PASSWORD_CHANGE; }
        }

        public string OldPassLabel
        {
            get { return Resources.LOC_PASSWORD_OLD_AC; }
        }

        public string NewPassLabel
        {
            get { return Resources.LOC_PASSWORD_NEW_AC; }
        }

        public string NewPassConfirmLabel
        {
            get { return Resources.LOC_PASSWORD_NEW_CONFIRM_AC; }
        }

        public string OKLabel
        {
            get { return Resources.LOC_OK; }
        }

        public string CancelLabel
        {
            get { return Resources.LOC_CANCEL; }
        }

        public string OldPWErrorMsg
        {
            get { return Resources.LOC_MSG_PASSWORD_OLD_INCORRECT; }
        }

        public string NewPWErrorMsg
        {
            get { return Resources.LOC_MSG_PASSWORD_INCORRECT; }
        }

        #endregion
    }
}
