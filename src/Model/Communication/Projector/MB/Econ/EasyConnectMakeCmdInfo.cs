/*
 * Holds the values gathered for one command: a command ID, frame-buffer width and height, the
 * projector's IPv4 address, a TCP port and a seven-byte ID buffer.
 */
using GaldaLix.Common;
using System;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    class EasyConnectMakeCmdInfo
    {
        public int nCmdID = 0;
        public UInt16 nFrameBufferWidth = 0;
        public UInt16 nFrameBufferHeight = 0;
        public uint ulPrjIP = 0;
        public UInt16 dwEasyConnectTCPPort;
        public byte[] byUniqueID = new byte[7];
    }
}
