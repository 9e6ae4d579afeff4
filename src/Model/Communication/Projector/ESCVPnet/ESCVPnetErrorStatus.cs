namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// GaldaLix独自判断用フラグ
    /// </summary>
    public class ESCVPnetErrorStatus
    {
        /// <summary>
        /// 警告があっても、正常
        /// </summary>
        public const uint FLG_ITEM_WARNING_NONE = 0x00000000;

        /// <summary>
        /// ランプ寿命です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_LAMP = 0x00000001;// Warning

        /// <summary>
        /// 信号なし
        /// </summary>
        public const uint FLG_ITEM_WARNING_NOSIGNAL = 0x00000002;// Warning

        /// <summary>
        /// フィルター目詰まりです。
        /// </summary>
        public const uint FLG_ITEM_WARNING_AIRFILTER = 0x00000008;// Warning

        /// <summary>
        /// 本体温度上昇です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_HIGHTEMP = 0x00000010;// Warning

        /// <summary>
        /// フィルターをセットしてください。
        /// </summary>
        public const uint FLG_ITEM_WARNING_AIRFILTER_NOEQUIP = 0x00000020;// Warning

        /// <summary>
        /// フィルター目詰まりです。
        /// </summary>
        public const uint FLG_ITEM_WARNING_AIRFILTER_AIRDOWN = 0x00000040;// Warning

        /// <summary>
        /// フィルター状態不明です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_AIRFILTER_TROUBLE = 0x00000080;// Warning

        /// <summary>
        /// エアフィルター清掃時期です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_AIRFILTER_CLEAN = 0x00000100;// Warning

        /// <summary>
        /// シネマフィルター交換時期です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_CINEMAFILTER = 0x00000200;// Warning

        /// <summary>
        /// シャッターが閉じています。
        /// </summary>
        public const uint FLG_ITEM_WARNING_SHUTTER = 0x00000400;// Warning

        /// <summary>
        /// バラストの調整が必要です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_BALLAST = 0x00000800;// Warning

        /// <summary>
        /// 長時間点灯のためランプ消灯中です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_LAMP_PUTOUT = 0x00001000;// Warning

        /// <summary>
        /// 電子ペン通信異常です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_INTERACTIVE = 0x00008000;// Warning

        /// <summary>
        /// 周りの壁からの反射光に注意してください。
        /// </summary>
        public const uint FLG_ITEM_WARNING_OBSTACLE = 0x00010000;// Warning

        /// <summary>
        /// 光源が点灯する光源モードの組み合わせではありません。
        /// </summary>
        public const uint FLG_ITEM_WARNING_LAMP_KIND = 0x00020000;// Warning

        /// <summary>
        /// プロジェクター設定位置が投写に適していません。
        /// </summary>
        public const uint FLG_ITEM_WARNING_PJ_POSITION = 0x00040000;// Warning

        /// <summary>
        /// プロジェクターの設置角度が投写に適していません。
        /// </summary>
        public const uint FLG_ITEM_WARNING_PJ_ANGLE = 0x00080000;// Warning

        /// <summary>
        /// レーザー異常です。
        /// </summary>
        public const uint FLG_ITEM_WARNING_LASER = 0x00100000;// Warning

        /// <summary>
        /// CBR動作が終了しました。
        /// </summary>
        public const uint FLG_ITEM_WARNING_CBR_FINISH = 0x00200000;// Warning

        /// <summary>
        /// 明るさが低くなっています。周りの明るさを確認してください。
        /// </summary>
        public const uint FLG_ITEM_WARNING_LOW_BRIGHTNESS = 0x00400000;// Warning

        /// <summary>
        /// フィルター清掃時期です。
        /// (色としての定義のみ。扱いとしてはWarning)
        /// </summary>
        public const uint FLG_ITEM_NOTIFY_AIRFILTER_CLEAN = 0xF0000000;// Notify(Yellow)

        /// <summary>
        /// BYTE4+BYTE3配列値として評価
        /// </summary>
        public const uint FLG_ITEM_WARNING_FULLERROR = 0x007F9EFB;

        /// <summary>
        /// 異常
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_NONE = 0x00000000;

        /// <summary>
        /// ランプ点灯失敗です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_LAMP_TURNON = 0x00000001;// Abnormal

        /// <summary>
        /// 光源ランプの破裂/断線です。電源を切って、プロジェクターが冷却するのをお待ち頂いた後、新しい商品に交換して下さい。注意：カバーが外れると危険です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_LAMP_CAP = 0x00000002;// Abnormal

        /// <summary>
        /// 点灯失敗です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_LAMP_CUT = 0x00000004;// Abnormal

        /// <summary>
        /// ファン異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_FAN = 0x00000008;// Abnormal

        /// <summary>
        /// センサー異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_SENSOR = 0x00000010;// Abnormal

        /// <summary>
        /// 本体温度上昇です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_TEMP = 0x00000020;// Abnormal

        /// <summary>
        /// システム異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_SYSTEM = 0x00000040;// Abnormal

        /// <summary>
        /// シネマフィルター詰まりです。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_CINEMAFILTER = 0x00000080;// Abnormal

        /// <summary>
        /// コンデンサー異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_CAPACITOR = 0x00000100;// Abnormal

        /// <summary>
        /// フィルター目詰まりです。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_AIRFILTER_AIRDOWN = 0x00000200;// Abnormal

        /// <summary>
        /// フィルター状態不明です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_AIRFILTER_TROUBLE = 0x00000400;// Abnormal

        /// <summary>
        /// バラスト異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_BALLAST = 0x00000800;// Abnormal

        /// <summary>
        /// オートアイリス異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_AUTO_IRIS = 0x00001000;// Abnormal

        /// <summary>
        /// シャッター異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_SHUTTER = 0x00002000;// Abnormal

        /// <summary>
        /// 冷却ファン(ペルチェ)異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_COOLER_PELTIER = 0x00004000;// Abnormal

        /// <summary>
        /// 冷却ファン(水冷ポンプ＆ファン)異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_COOLER_PUMP = 0x00008000;// Abnormal

        /// <summary>
        /// 換気シャッター異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_EXHAUST_SHUTTER = 0x00020000;// Abnormal

        /// <summary>
        /// 投写対象物との距離が近いです。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_OBSTACLE = 0x00040000;// Abnormal

        /// <summary>
        /// レーザー異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_LASER = 0x00200000;// Abnormal

        /// <summary>
        /// レンズ装着異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_LENS_MOUNT = 0x00400000;// Abnormal

        /// <summary>
        /// レンズシフト異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_LENS_SHIFT = 0x00800000;// Abnormal

        /// <summary>
        /// 位相差板異常です。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_RETARDATIONPLATE = 0x01000000;// Abnormal

        /// <summary>
        /// 電源電圧が適正範囲を超えています。
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_SUPPLYVOLTAGE = 0x02000000;// Abnormal

        /// <summary>
        /// BYTE4+BYTE3配列値として評価
        /// </summary>
        public const uint FLG_ITEM_ABNORMAL_FULLEROR = 0x03E6FFFF;

        /// <summary>
        /// 未知
        /// </summary>
        public const uint PRJ_LAMPSTATUS_UNKNOWN = 0x80000000;

        /// <summary>
        /// ランプ状態警告(ユーザーへの推奨)
        /// </summary>
        public const uint PRJ_LAMPSTATUS_WARNING_LAMP = 0x00000001;// Warning

        /// <summary>
        /// ランプ点灯異常
        /// </summary>
        public const uint PRJ_LAMPSTATUS_ABNORMAL_LAMP_TURNON = 0x00000002;// Abnormal

        /// <summary>
        /// ランプ断線異常
        /// </summary>
        public const uint PRJ_LAMPSTATUS_ABNORMAL_LAMP_CUT = 0x00000004;// Abnormal

        /// <summary>
        /// ランプバラスト異常
        /// </summary>
        public const uint PRJ_LAMPSTATUS_ABNORMAL_BALLAST = 0x00000008;// Abnormal

        /// <summary>
        /// エラー状態
        /// PRJ_LAMPSTATUS_WARNING_LAMP
        /// PRJ_LAMPSTATUS_ABNORMAL_LAMP_TURNON
        /// PRJ_LAMPSTATUS_ABNORMAL_LAMP_CUT
        /// PRJ_LAMPSTATUS_ABNORMAL_BALLAST
        /// </summary>
        public const uint PRJ_LAMPSTATUS_FULLERROR = 0x0000000F;
    }
}
