using System;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// Mail notification Setting
    /// </summary>
    public class MailNotificationSetting : ICloneable
    {
        /// <summary>
        /// Flag number of error alert
        /// </summary>
        public enum EventWarningFlg : int
        {
            //Lamp
            FlgWarningLamp = 0,
            //No input signal
            FlgWarningNoSignal,
            //Unsupported signal
            FlgWarningUnsupportedSignal,
            //Cleaning air filter
            FlgWarningAirFilter,
            //Temperature rise
            FlgWarningHighTemp,
            //Error of air filter not installation error
            FlgWarningAirfilterNoEquip,
            //Error of air filter wind stop
            FlgWarningAirfilterAirdown,
            //Error of air filter failure
            FlgWarningAirfilterTrouble,
            //Cleaning of air filter completion
            FlgWarningAirfilterClean,
            //Alert of cinema filter playing time
            FlgWarningCinemaFilter,
            //Playing error of Shutter
            FlgWarningShutter,
            //Error of lamp ballast
            FlgWarningBallast,
            //Error of lamp cutting the circuit
            FlgWarningLampCut,
            //Error of lens iris
            FlgWarningLensIris,
            //Error of static iris
            FlgWarningStaticIris,
            //Error of contactless operation, battery
            FlgWarningInteractive,
            //Error of obstacle detection camera
            FlgWarningObstacle,
            //Abnormal lamp number
            FlgWarningLampKind,
            //Warning of projector position
            FlgWarningPjPosition,
            //Warning of projector installation angle
            FlgWarningPjAngle,
            //Temperature anomaly of Laser
            FlgWarningLaser,
            //Warning of other alert
            FlgWarningOtherWarning,
            //Max
            Max
        }

        /// <summary>
        /// Flag number of abnormality
        /// </summary>
        public enum EventAbnormalityFlg : int
        {
            //Failed in light bulb lighting
            FlgAbnormalLampTurnOn = 0,
            //Light bulb adhesion
            FlgAbnormalLampCap,
            //Disconnection of lamp circuit
            FlgAbnormalLampCut,
            //Fan system error
            FlgAbnormalFan,
            //Reset the control circuit
            FlgAbnormalSensor,
            //Temperature abnormality detection
            FlgAbnormalTemp,
            //System temperature abnormality detection
            FlgAbnormalSystem,
            //Cinema filter failure
            FlgAbnormalCinemaFilter,
            //Oscillation capacitor of ballast circuit
            FlgAbnormalCapacitor,
            //Air filter wind stop
            FlgAbnormalAirfilterAirdown,
            //Air filter failure
            FlgAbnormalAirfilterTrouble,
            //Lamp ballast failure
            FlgAbnormalBallast,
            //Lens Iris adjustmentfailure
            FlgAbnormalAutoIris,
            //Shutter failure
            FlgAbnormalShutter,
            //Peltier cooler failure
            FlgAbnormalCoolerPeltier,
            //Pump cooler failure
            FlgAbnormalCoolerPump,
            //Exhaust shutter failure
            FlgAbnormalExhaustShutter,
            //Abstacle detection error
            FlgAbnormalObstacle,
            //Abnormality of interactive operation
            FlgAbnormalIFBoard,
            //Error of stack projection,Abnormal humidity detection sensor
            FlgAbnormalStackProjection,
            //Laser system abnormality
            FlgAbnormalLaser,
            //Lens Mount Far-side Black Screen
            FlgAbnormalLensMount,
            //Lens Shift
            FlgAbnormalLensShift,
            //Re-tardation Plate
            FlgAbnormalRetardationPlate,
            //Supply Voltage Power fault
            FlgAbnormalSupplyVoltage,
            //Error with other abnormality
            FlgAbnormalOtherAbnormal,
            //Max
            Max
        }

        #region Flag number const value

        //Maximum item count
        public const int MaxItemCount = 10;

        //Number of event flags
        public const int EventWarningFlgCount = 32;
        public const int EventAbnormalityFlgCount = 32;
        #endregion

        #region Public: Member variable

        //Address to send an e-mail
        public string MailSendAddress;

        //Mail account ID (linked with t_mail_setting_info.ID)
        public int MailAccountID = NothingAccountID;    //default -1:No account setting
        public const int NothingAccountID = -1;

        //Abnormality event notification specification flag
        public bool[] EventAbnormality = new bool[(int)EventAbnormalityFlg.Max];

        // Alert event notification specification flag
        public bool[] EventWarnings = new bool[16];

        // Status event notification specification flag
        public bool[] EventNotification = new bool[6];

        // Network event notification specification flag
        public bool[] EventNetwork = new bool[4];
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public MailNotificationSetting()
        {
        }

        public virtual object Clone()
        {
            MailNotificationSetting newClone = (MailNotificationSetting)this.MemberwiseClone();
            newClone.EventAbnormality = (bool[])this.EventAbnormality.Clone();
            newClone.EventWarnings = (bool[])this.EventWarnings.Clone();
            newClone.EventNotification = (bool[])this.EventNotification.Clone();
            newClone.EventNetwork = (bool[])this.EventNetwork.Clone();
            return newClone;
        }

    }
}
