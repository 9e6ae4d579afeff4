/*
 * Holds shared constants for a binary protocol (marker bytes, port number and field lengths),
 * together with byte-order swap helpers, and declares a fixed-layout command record for
 * marshalling.
 */
using System;

namespace GaldaLix.Model.Communication.Projector.MB.Common
{
    class EconDefine
    {
        public static readonly byte[] EconMagicNumber = { 0x45, 0x45, 0x4D, 0x50 }; // Magic number
        public const int EconPortNumber = 3620;
        public const int EconMagicNumSize = 4;
        public static readonly byte[] EconProtoVersion = { 0x30, 0x31, 0x30, 0x30 }; // Version number
        public const int EconProtoverMaxLen = 4;

        public const int EconIPAddressSize = 4; //IPv4 only(don't consider IPv6)
        public const int EconUniqinfoLength = 6; // MAC address 6 Bytes
        public const int EconProjNameMaxLen = 32; // Actual project name + 1(end of string)
        public const int EconKeywordMaxLen = 16;
        public const int EconEncryptionMaxLen = 8;
        public const int EconCmdDataSize = 44;

        public static ushort Swap16IfLE(ushort s)
        {
            // Moves the low byte up and the high byte down, so 0x1234 becomes 0x3412; the swap
            // happens on every call.
            return (ushort)(((s & 0xFF) << 8) | ((s >> 8) & 0xFF));
        }

        public static uint Swap32IfLE(uint l)
        {
            // Masks out each byte and shifts it to the mirrored position, so 0x11223344 becomes
            // 0x44332211.
            return (l & 0xFF00_0000) >> 24 |
                (l & 0x00FF_0000) >> 8 |
                (l & 0x0000_FF00) << 8 |
                (l & 0x0000_00FF) << 24;
        }
    }

    /// <summary>
    /// Pack = 1 removes padding between fields, and Size pins the marshalled record at
    /// EconCmdDataSize (44) bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1, Size = EconDefine.EconCmdDataSize)]
    class EconCommandConnected
    {
        /// <summary>
        /// Marshalled inline as a fixed run of EconProjNameMaxLen elements rather than as a
        /// pointer.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = EconDefine.EconProjNameMaxLen)]
        public char[] projName;         // Project name
        public byte projState;          // Avaiable(0) / Not usable(1),
        public byte KeepAliveMode;      // Enabled(0) / Disaabled(1)
    }
}
