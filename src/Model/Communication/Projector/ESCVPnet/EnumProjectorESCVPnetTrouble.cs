/*
 * Warning and abnormality bits of the PWSTATUS reply under the names the status analysis uses.
 * Warning* members are bits of the warning field, Abnormality* members bits of the abnormality
 * field, so equal values in the two groups are meant; the values are ESCVPnetErrorStatus's.
 */
namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public enum EnumProjectorESCVPnetTrouble : uint
    {
        WarningLamp = ESCVPnetErrorStatus.FLG_ITEM_WARNING_LAMP,
        WarningNosignal = ESCVPnetErrorStatus.FLG_ITEM_WARNING_NOSIGNAL,
        WarningAirFilter = ESCVPnetErrorStatus.FLG_ITEM_WARNING_AIRFILTER,
        WarningHighTemp = ESCVPnetErrorStatus.FLG_ITEM_WARNING_HIGHTEMP,
        WarningAirFilterNone = ESCVPnetErrorStatus.FLG_ITEM_WARNING_AIRFILTER_NOEQUIP,
        WarningAirFilterDown = ESCVPnetErrorStatus.FLG_ITEM_WARNING_AIRFILTER_AIRDOWN,
        WarningAirFilterTrouble = ESCVPnetErrorStatus.FLG_ITEM_WARNING_AIRFILTER_TROUBLE,
        WarningCinemaFilter = ESCVPnetErrorStatus.FLG_ITEM_WARNING_CINEMAFILTER,
        WarningShutter = ESCVPnetErrorStatus.FLG_ITEM_WARNING_SHUTTER,
        WarningBallast = ESCVPnetErrorStatus.FLG_ITEM_WARNING_BALLAST,
        WarningLampPutOut = ESCVPnetErrorStatus.FLG_ITEM_WARNING_LAMP_PUTOUT,
        WarningInteractiveModuleDetails = ESCVPnetErrorStatus.FLG_ITEM_WARNING_INTERACTIVE,
        WarningObstacleDetails = ESCVPnetErrorStatus.FLG_ITEM_WARNING_OBSTACLE,
        WarningLampKindDetails = ESCVPnetErrorStatus.FLG_ITEM_WARNING_LAMP_KIND,
        WarningPJPositionDetails = ESCVPnetErrorStatus.FLG_ITEM_WARNING_PJ_POSITION,
        WarningPJAngleDetails = ESCVPnetErrorStatus.FLG_ITEM_WARNING_PJ_ANGLE,
        WarningLaserDetails = ESCVPnetErrorStatus.FLG_ITEM_WARNING_LASER,
        NotifyLowBrightness = ESCVPnetErrorStatus.FLG_ITEM_WARNING_LOW_BRIGHTNESS,

        AbnormalityLampNotIttu = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_LAMP_TURNON,
        AbnormalityLampCap = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_LAMP_CAP,
        AbnormalityLampCut = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_LAMP_CUT,
        AbnormalityFan = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_FAN,
        AbnormalitySensor = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_SENSOR,
        AbnormalityTemp = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_TEMP,
        AbnormalitySystem = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_SYSTEM,
        AbnormalityCinemaFilter = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_CINEMAFILTER,
        AbnormalityAirFilterDown = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_AIRFILTER_AIRDOWN,
        AbnormalityAirFilterTrouble = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_AIRFILTER_TROUBLE,
        AbnormalityBallast = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_BALLAST,
        AbnormalityAutoIris = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_AUTO_IRIS,
        AbnormalityShutter = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_SHUTTER,
        AbnormalityCoolerPeltier = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_COOLER_PELTIER,
        AbnormalityCoolerPump = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_COOLER_PUMP,
        AbnormalityExhaustShutter = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_EXHAUST_SHUTTER,
        AbnormalityObstacleDetails = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_OBSTACLE,
        AbnormalityLaserDetails = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_LASER,
        AbnormalityLensMountDetails = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_LENS_MOUNT,
        AbnormalityLensShiftDetails = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_LENS_SHIFT,
        AbnormalityRetardationplateDetails = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_RETARDATIONPLATE,
        AbnormalitySupplyVoltageDefectionInformation = ESCVPnetErrorStatus.FLG_ITEM_ABNORMAL_SUPPLYVOLTAGE,
    }
}
