/*
 * Connection and transfer states of an ESCVPnet client as integer codes. Negative values mark no
 * data or an error, zero means disconnected, and positive values step through preparing, sending,
 * connecting and receiving.
 */
using System.Windows.Media.Media3D;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public enum ESCVPnetClientStatus
    {
        StatusNothing           = -1000,     // ★:データなし
        StatusError             = -1,           // ★:エラー
        StatusDissconnect       = 0,        // 切断
        StatusPreConnect        = 1,        // 接続準備中
        StatusSendWait          = 2,        // Send待ち

        StatusConnectSending    = 3,        // Send顺次接続中
        StatusSending           = 4,        // Send中

        StatusConnect           = 5,        // 接続
        StatusRecvWait          = 6,        // Recv待ち

        StausRecving            = 7,        // Recv中
        StatusRecved            = 8,        // Recv完了
        StatusInterruptRecving  = 9,        // 強制中断中

        Status5MinSend          = 10,       // Sendのみ(5分維持または直前のRecvが230h コマンダ専用)
    }
}
