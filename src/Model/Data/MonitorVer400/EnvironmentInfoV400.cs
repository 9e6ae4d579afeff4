/*
 * Wraps one EnvironmentBasicInfo in a sequential, Pack = 1 struct, so it marshals as that inner
 * layout with no padding added around it.
 */
using System.Runtime.InteropServices;
using System.Windows;
using GaldaLix.Model.Data.MonitorVer400;

namespace GaldaLix.Model.Data.MonitorVer400
{
    ///------------------------------------------------------------------
    /// <summary>
    /// Monitor 環境情報
    /// </summary>
    ///------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    internal struct EnvironmentInfoV400
    {
        public EnvironmentBasicInfo BasicInfo;
    }
}
