namespace GaldaLix.ViewModel
{
    /// <summary>
    /// メール通知設定の項目番号。MailNotificationSetting のフラグ配列の添字で、
    /// メール送信側（Model.Data.info.Error/Warning/Notification/Network）と同じ番号
    /// </summary>
    public static class DEFINE
    {
        // 異常
        public enum ERROR : int
        {
            POWER_ON = (int)Model.Data.info.Error.LampPowerON,
            LAMP_COVER = (int)Model.Data.info.Error.LampCoverOpen,
            LAMP_CUT = (int)Model.Data.info.Error.LampError,
            LASER_ERROR = (int)Model.Data.info.Error.Laser,
            AIR_FILTER_SENSOR = (int)Model.Data.info.Error.AirFlowSensor,
            AIR_FILTER_SENSOR2 = (int)Model.Data.info.Error.AirFilterAirFlowSensor,
            AIR_FILTER_DOWN = (int)Model.Data.info.Error.LowAirFlow,
            TEMP_HIGHT = (int)Model.Data.info.Error.HightTemperature,
            TEMP_SENSER = (int)Model.Data.info.Error.Sensor,
            FAN_LOCK = (int)Model.Data.info.Error.Fun,
            BALLASE_POWER_ELECTRIC = (int)Model.Data.info.Error.RelatedPower,
            POWER_ELECTRIC = (int)Model.Data.info.Error.PowerElectoric,
            PELTIEIR = (int)Model.Data.info.Error.PeltierDevice,
            REFROGERATOR_DEVICE = (int)Model.Data.info.Error.Pump,
            LENS_WITHOUT = (int)Model.Data.info.Error.WithoutLens,
            LENS_SHIFT = (int)Model.Data.info.Error.LensShift,
            INTERACT = (int)Model.Data.info.Error.EasyIntractiveFunction,
            OBSTACLE = (int)Model.Data.info.Error.DetectBarricade,
            CINEMA_FILTER = (int)Model.Data.info.Error.CinemaFilter,
            SHUTTER = (int)Model.Data.info.Error.Shutter,
            AUTO_IRIS = (int)Model.Data.info.Error.AutoIris,
            INSIDE_ERR = (int)Model.Data.info.Error.Inside,
            EXHAUST_SHUTTER = (int)Model.Data.info.Error.ExhaustAirShutter,
            LENS_FREEZ = (int)Model.Data.info.Error.RetardationFilm,
            OTHER = (int)Model.Data.info.Error.OtherError,
            EXTERNAL_CAMERA = (int)Model.Data.info.Error.ExternalCamera,
            MAX = (int)Model.Data.info.Error.MaxNum,
        }

        // 警告
        public enum WARRNING : int
        {
            LAMP_REPLACE = (int)Model.Data.info.Warning.LampReplace,
            UPDOWN = (int)Model.Data.info.Warning.ProjectorDirection,
            UPDOWN_ANGLE = (int)Model.Data.info.Warning.ProjectorDirectionAngleInvalid,
            LAMP_MISSMATCH = (int)Model.Data.info.Warning.LampMissmatch,
            LASER = (int)Model.Data.info.Warning.Laser,
            AIR_FILTER_PROTECT = (int)Model.Data.info.Warning.NoAirFilter,
            AIR_FILTER_DOWN = (int)Model.Data.info.Warning.LowAirFlow,
            LAMP_FILTER = (int)Model.Data.info.Warning.AirFilterReplace,
            TEMPERATURE = (int)Model.Data.info.Warning.HightTemperature,
            POWER = (int)Model.Data.info.Warning.RelatedtoPower,
            CINEMA_FILTER = (int)Model.Data.info.Warning.CinemaFilter,
            SHUTTER = (int)Model.Data.info.Warning.Shutter,
            OBSTACLE = (int)Model.Data.info.Warning.DetectBarricade,
            POWER_OTHER = (int)Model.Data.info.Warning.OtherWarning,
            LAMP_POWER_ON = (int)Model.Data.info.Warning.LampPowerON,
            LAMP_ERROR = (int)Model.Data.info.Warning.LampError,
            MAX = (int)Model.Data.info.Warning.MaxNum,
        }

        // 通知
        public enum NOTIFY : int
        {
            AIRFILTER_CLEAN = (int)Model.Data.info.Notification.AirFilterClian,
            Constant_Brightness = (int)Model.Data.info.Notification.ConstantBrightnessMode,
            NO_SIGNAL = (int)Model.Data.info.Notification.NoSignal,
            LOW_BRIGHTNESS = (int)Model.Data.info.Notification.LowBrightness,
            LATEST_FIRMWARE = (int)Model.Data.info.Notification.LatestFirmware,
            REPLACE_EQUIPMENT = (int)Model.Data.info.Notification.ReplaceEquipment,
            MAX = (int)Model.Data.info.Notification.MaxNum,
        }

        // ネットワーク
        public enum NETWORK : int
        {
            TCP_CONNECT = (int)Model.Data.info.Network.TCPConnection,
            ESCVPNET = (int)Model.Data.info.Network.ESCVPnet,
            ESCVPNET_PASSWORD = (int)Model.Data.info.Network.MonitorPasswardAuthentication,
            WEB_PASSWORD = (int)Model.Data.info.Network.WebPasswardAuthentication,
            MAX = (int)Model.Data.info.Network.MaxNum,
        }
    }
}
