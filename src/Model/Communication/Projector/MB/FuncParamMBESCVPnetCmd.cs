/*
 * Selects an ESCVPnet command; Unknown is zero, so a default value selects it.
 */
namespace GaldaLix.Model.Communication.Projector.MB
{
    internal enum FuncParamMBESCVPnetCmd
    {
        Unknown    = 0,
        GetStatus   = 1,
        PowerOn     = 2,
    }
}
