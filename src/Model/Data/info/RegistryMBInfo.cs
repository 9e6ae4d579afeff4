/*
 * Holds the port numbers used by the message board's EasyConnect UDP and TCP connections and its
 * PictureControl connection.
 */
namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// メッセージボードのレジストリに保存する情報
    /// </summary>
    class RegistryMBInfo
    {
        public const int PLUGIN_MB_EASYCONNECT_UDP_PORT = 5116;					// メッセージボードのEasyConnectがUDP通信を実施するときのデフォルトのポート番号
        public const int PLUGIN_MB_EASYCONNECT_TCP_PORT = 56181;				// メッセージボードのEasyConnectがTCP通信を実施するときのデフォルトのポート番号
        public const int PLUGIN_MB_PICTURECONTROL_PORT = 3621;					// メッセージボードのPictureControlがTCP通信を実施するときのデフォルトのポート番号

        /// <summary>
        /// Each instance field starts at its matching constant, so a new object carries the default
        /// ports until they are set.
        /// </summary>
        public int m_nEasyConnectUDPPort = PLUGIN_MB_EASYCONNECT_UDP_PORT;		// メッセージボードのEasyConnectがUDP通信を実施するときに使用するポート番号
        public int m_nEasyConnectTCPPort = PLUGIN_MB_EASYCONNECT_TCP_PORT;		// メッセージボードのEasyConnectがTCP通信を実施するときに使用するポート番号
        public int m_nPictureControlPort = PLUGIN_MB_PICTURECONTROL_PORT;		// メッセージボードのPictureControlがTCP通信を実施するときに使用するポート番号
    }
}
