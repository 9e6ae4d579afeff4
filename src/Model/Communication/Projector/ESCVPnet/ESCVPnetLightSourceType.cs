/*
 * Light source kind; Null is the zero default, distinct from Lamp and Laser.
 */
namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public enum ESCVPnetLightSourceType
    {
        Null,
        Lamp,
        Laser
    }
}
