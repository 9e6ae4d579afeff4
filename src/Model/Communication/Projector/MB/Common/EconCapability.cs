/*
 * Defines fixed binary layouts for a command protocol: command identifiers, and Pack = 1
 * sequential structs fit to be copied to and from byte buffers with Marshal, as
 * Tools.StructToBytes and BytesToStruct do. Pack = 1 removes alignment padding, so each struct's
 * marshalled size is the sum of its fields unless Size sets a larger one. EconCapabilityAllData
 * nests the capability blocks after the header in a fixed order and ends with a 512-byte tail, so
 * its field order is the byte order of the marshalled block.
 */
using System;
using System.Runtime.InteropServices;

namespace GaldaLix.Model.Communication.Projector.MB.Common
{
    /// <summary>
    /// The numbers are explicit and 11 is skipped, so reordering the members does not change any
    /// value.
    /// </summary>
    internal enum EconCommandID : int
    {
        Easysearch          = 1,
        Ipsearch            = 2,
        Clientinfo          = 3,
        Reqconnect          = 4,
        Connected           = 5,
        Reqrestart          = 6,
        Finishrestart       = 7,
        Disconclient        = 8,
        Interrupt           = 9,
        Keepalive           = 10,
        Sendrequests        = 12,
        Clienterror         = 13,
        Resendfullscrid     = 14,
        Displaywait         = 15,
        Sendkey             = 16,
        Breakintoinfo       = 17,
        Notbreak            = 18,
        Reqmovie            = 19,
        Reqcapability       = 20,
        Capability          = 21,
        Servercontrol       = 22,
    }

    /// <summary>
    /// Size = 44 makes the marshalled size at least 44 bytes, so any bytes beyond the listed fields
    /// are padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 44)]
    struct EconCommandClientInfo
    {
        /// <summary>
        /// Marshalled inline as 32 elements rather than as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
        public char[]   projName;
        public byte     projState;
        public byte     useKeyword;
        public byte     displayType;
        public byte     notInterrupt;
    };

    /// <summary>
    /// Two 4-byte fields padded out by Size, so Marshal.SizeOf reports 44 rather than 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 44)]
    struct EconCommandDisconnect
    {
        public UInt32   category;
        public UInt32   cause;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCommandHeader
    {
	    /// <summary>
	    /// With Pack = 1, this header is exactly 4 bytes.
	    /// </summary>
	    public byte recordCount;
        public byte reserve1;
        public byte reserve2;
        public byte reserve3;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilityHeader
    {
        public byte type;
        /// <summary>
        /// Pack = 1 puts size at offset 1 with no alignment gap, so the header is 4 bytes; the
        /// value is marshalled in machine byte order.
        /// </summary>
        public UInt16 size;
        public byte reserve01;
        /// <summary>
        /// EconCapabilitySubHeaderから始まる
        /// </summary>
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilitySubHeader
    {
        public byte type;
        public byte size;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilityClientIdentiier
    {
        public byte imtype;
        public byte variation;
        public byte reserved01;
        public byte reserved02;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilityImFirmwareVersion
    {
        /// <summary>
        /// Four raw bytes inline; together with the two reserved bytes, the block is 6 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ver_str;
        public byte reserved01;
        public byte reserved02;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilityPanelResolution
    {
        public UInt16 panel_width;
        public UInt16 panel_height;
        public byte reserved01;
        public byte reserved02;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilitySupportEncoding
    {
        public SupportEncoding support_encoding;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct ColorSpase
    {
        public byte color_id;
        public byte reserved;
        public UInt16 width;
        public UInt16 height;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EcocnCapabilitySupportFramebuffer
    {
        public ColorSpase color_spase;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilitySupportMovieEncoding
    {
        public byte enable;
        public byte encoding;
        public byte reserved01;
        public byte reserved02;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilitySupportAudioEncoding
    {
        public byte enable;
        public byte encoding;
        public byte reserved01;
        public byte reserved02;
    };

    // Response info struct
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct EconCapabilityAllData
    {
        /// <summary>
        /// Each capability block follows the header directly, in field order, with no gaps because
        /// of Pack = 1.
        /// </summary>
        public EconCapabilityHeader Header;
        public EconCapabilityClientIdentiier ClientIdentifer;
        public EconCapabilityImFirmwareVersion ImFirmWareVersion;
        public EconCapabilityPanelResolution PanelResolution;
        public EcocnCapabilitySupportFramebuffer SupportFramebuffer;
        public EconCapabilitySupportEncoding SupportEncoding;
        public EconCapabilitySupportMovieEncoding SupportMovieEncoding;
        public EconCapabilitySupportAudioEncoding SupportAudioEncoding;
        /// <summary>
        /// A fixed 512-byte tail; when marshalling out, the array must hold 512 elements or
        /// StructureToPtr throws.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] pMem;
    };
}
