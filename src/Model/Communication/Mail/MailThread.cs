/*
 * Holds the mail thread wrapper and the notification data passed to it. CreateMailThread runs a
 * new CreateMailThreadObject through BaseThread and exposes it with its concrete type.
 * NotifyMailData bundles a display name, an IP address and a list of NotifyInfo entries, each with
 * occurrence and recovery details and a timestamp.
 */
using System.Collections.Generic;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Communication.Mail
{
    class CreateMailThread : Common.BaseThread
    {
        /// <summary>
        /// The cast holds because the constructor always passes a CreateMailThreadObject to the
        /// base.
        /// </summary>
        public CreateMailThreadObject CreateMailThreadObject
        {
            get { return (CreateMailThreadObject)ThreadObject; }
        }

        public CreateMailThread() : base(new CreateMailThreadObject())
        {
        }

        ~CreateMailThread()
        {
        }
    }

    public class NotifyMailData
    {
        public string                DisplayName = string.Empty;
        public string                IpAddress   = string.Empty;

        public List<NotifyInfo> NotifyList  = new List<NotifyInfo>();
        public NotifyMailData(string displayName, string ipAddress, List<NotifyInfo> infoList)
        {
            DisplayName = displayName;
            IpAddress   = ipAddress;
            
            // AddRange copies the element references into this object's own list, so later changes
            // to infoList itself do not affect it; a null infoList throws ArgumentNullException.
            NotifyList.AddRange(infoList);
        }
    }

    public class NotifyInfo
    {
        public System.DateTime UpdateDatetime;
        public ErrorInfoSourceESCVPnet OccurInfo    = new ErrorInfoSourceESCVPnet();
        public ErrorInfoSourceESCVPnet RecoveryInfo = new ErrorInfoSourceESCVPnet();

        /// <summary>
        /// Fills its own ErrorInfoSourceESCVPnet instances through CopyFrom instead of keeping the
        /// caller's objects, and stamps the local time of construction.
        /// </summary>
        public NotifyInfo(ErrorInfoSourceESCVPnet occur, ErrorInfoSourceESCVPnet recovery)
        {
            OccurInfo.CopyFrom(occur);
            RecoveryInfo.CopyFrom(recovery);
            UpdateDatetime = System.DateTime.Now;
        }
    }
}
