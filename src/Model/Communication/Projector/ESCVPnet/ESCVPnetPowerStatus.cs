using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using System;

/*
    Normal
         プロジェクターは起動し、通常の状態です。 
         プロジェクターの光源ランプは点灯し、画面を投影しています。
    Standby 
         プロジェクターは"電源オフ"状態です。光源ランプが消灯しているため、
         スクリーンへ投影されていません。
         プロジェクターはコマンドを受け付けられます。
    Abnormal 
         プロジェクターに異常が発生し、Warning ステータスの送信が行われます。
         プロジェクターの状態によってリトライの有無が決められます。
    Network Standby 
         ネットワーク待機モードです。プロジェクターは省電力の状態にあります。
         このモードは、プロジェクターのネットワークに接続した状態だけで操作ができます。
    WarmUp 
         プロジェクターの光源ランプは点灯しません。
         プロジェクターはランプを冷却するための冷却ファンを動作させながら、
         プロジェクターを暖機中です。
    CoolDown 
         プロジェクターの光源ランプは消灯しています。
         プロジェクターは光源ランプを冷却するための冷却ファンを動作させながら、
         プロジェクターを冷却中です。
         光源ランプが点灯していない、または冷却ファンが動作中に電源プラグをコンセントから抜いた場合、
         次のプロジェクターが起動する際に、焼き付きなどが発生する恐れがあり、ランプ寿命を縮めます。
*/
namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// プロジェクター本体のステータスを返すクエリーコマンド
    /// プロジェクターへPWR ? コマンドを送信して取得
    /// </summary>
    public class ESCVPnetPowerStatus
    {
        /// <summary>
        /// 電源ステータス Param3
        /// </summary>
        /// <param name="param"></param>
        /// <param name="resultStatus"></param>
        /// <returns></returns>
        public static bool ParseCommand(string param,ref PowerStatus resultStatus)
        {
            bool ret = true;

            try
            {
                int paramValue = Tools.StringToInt32(param, 16);
                if ((paramValue == 0x01) || (paramValue == 0x02) || (paramValue == 0x03) ||
                    (paramValue == 0x04) || (paramValue == 0x05) || (paramValue == 0x06) ||
                    (paramValue == 0xff))
                {
                    resultStatus = (PowerStatus)paramValue;
                }
                else
                {
                    // 認識できない場合はAbnormalityとする
                    resultStatus = PowerStatus.Abnormality;
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        public enum PowerStatus : byte
        {
            /// <summary>
            /// 値不明
            /// </summary>
            Null = 0x00,
            /// <summary>
            /// スタンバイ
            /// </summary>
            Standby = 0x01,
            /// <summary>
            /// ウォームアップ中
            /// </summary>
            WarmUp = 0x02,
            /// <summary>
            /// 通常
            /// </summary>
            Normal = 0x03,
            /// <summary>
            /// クールダウン中
            /// </summary>
            CoolDown = 0x04,
            /// <summary>
            /// 異常
            /// </summary>
            Abnormal = 0x05,
            /// <summary>
            /// ネットワークスタンバイ
            /// </summary>
            NetworkStandby = 0x06,
            /// <summary>
            /// 異常コード結果が戻ってきている時
            /// </summary>
            Abnormality = 0xff,
        }
    }
}
