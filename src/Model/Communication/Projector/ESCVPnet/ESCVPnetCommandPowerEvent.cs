namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public class ESCVPnetCommandPowerEvent
    {
        /// <summary>
        /// 電源状態 param3
        /// </summary>
        public ESCVPnetPowerStatus.PowerStatus Power;
        
        /// <summary>
        /// PJ温度レベル param4
        /// </summary>
        public ESCVPnetTemperatureLevel.TempLevel TempLevel;

        /// <summary>
        /// 未使用 param5(過去の機種で使用していた可能性あり)
        /// </summary>
        public uint Param1 { get; set; }

        /// <summary>
        /// 異常状態 Warningビットフラグ param4,
        /// </summary>
        public uint Warning { get; set; }
        
        /// <summary>
        /// 異常状態 Abnormalityビットフラグ param3
        /// </summary>
        public uint Abnormality { get; set; }

        /// <summary>
        /// フィルター使用レベル
        /// </summary>
        public string FilterLevel { get; set; }

        public void Init()
        {
            Param1   = 0;
            Power    = ESCVPnetPowerStatus.PowerStatus.Null;
            Warning  = 0;
            Abnormality = 0;
            TempLevel   = ESCVPnetTemperatureLevel.TempLevel.Null;
            FilterLevel = string.Empty;
        }

    }
}
