/*
 * Defines the plain data types used for projector status display. StatusInfoCategory names a group
 * by filter, tag and name. StatusInfoItem holds one displayed value with its filter, name, text
 * and an optional temperature level.
 */
using GaldaLix.Common;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    //************************************************************************

    /// <summary>
    /// ステータス情報カテゴリ定義クラス
    /// </summary>
    //************************************************************************
    public class StatusInfoCategory
    {
        public int Filter { get; set; }
        public string Tag { get; set; }
        public string Name  { get; set; }
        public StatusInfoCategory(int filter, string tag, string name)
        {
            Filter = filter;
            Tag = tag;
            Name = name;
        }
    }

    //************************************************************************

    /// <summary>
    /// ステータス情報データ定義クラス
    /// </summary>
    //************************************************************************
    public class StatusInfoItem
    {
        /// <summary>
        /// Each filter is a distinct bit, so several can be combined into one int. For example,
        /// FILTER_SOURCE | FILTER_MAINTENANCE gives 18, and (Filter &amp; FILTER_SOURCE) != 0 picks
        /// out the source bit.
        /// </summary>
        public const int FILTER_STATUS_MONITOR      = 1;
        public const int FILTER_SOURCE              = 2;
        public const int FILTER_NETWORK_WIRED       = 4;
        public const int FILTER_NETWORK_WIRELESS    = 8;
        public const int FILTER_MAINTENANCE         = 16;
        public const int FILTER_VERSION             = 32;
        public const int FILTER_ANDROIDTV           = 64;

        public int Filter { get; set; }
        public string Tag { get; set; }
        public string Name  { get; set; }
        public string StatusInfo { get; set; }
        public ESCVPnetTemperatureLevel.TempLevel TempLevel { get; set; }
        public StatusInfoItem(int filter, string itemName, string statusInfo)
        {
            Filter = filter;
            // Both constructors leave Tag empty; it can only be set afterwards through the
            // property.
            Tag = string.Empty;
            Name = itemName;
            StatusInfo = statusInfo;
            // Null marks an item that carries no temperature level, unlike items built with the
            // second constructor, which take one as an argument.
            TempLevel = ESCVPnetTemperatureLevel.TempLevel.Null;
        }
        public StatusInfoItem(int filter, string itemName, ESCVPnetTemperatureLevel.TempLevel tempLevel, string statusInfo = "")
        {
            Filter = filter;
            Tag = string.Empty;
            Name = itemName;
            StatusInfo = statusInfo;
            TempLevel = tempLevel;
        }
    }
}
