/*
 * Class with only a parameterless constructor; it holds no data.
 */
using System.Xml.Serialization;

namespace GaldaLix.Model.Data.info
{
    class MailNotificationInfo
    {
        public MailNotificationInfo() { }
    }
}
