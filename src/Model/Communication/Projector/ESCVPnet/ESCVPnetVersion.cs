/*
 * Byte-sized version tag; NONE is zero, so default(ESCVPnetVersion) is NONE.
 */
namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public enum ESCVPnetVersion : byte
    {
        NONE = 0,
        V1 = 0x10,
        V2 = 0x20
    }
}
