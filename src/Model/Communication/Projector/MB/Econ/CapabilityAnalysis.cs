/*
 * Reads the body of a CAPABILITY reply (EasyConnect command 21), the part after the projector
 * record. The body is an EconCapabilityHeader followed by blocks, each an EconCapabilitySubHeader
 * (type, size) and then `size` bytes. The block types follow the order of EconCapabilityAllData:
 * 1 client identifier, 2 firmware version, 3 panel resolution, 4 frame buffer (ColorSpase),
 * 5 supported (JPEG) encoding, 6 movie encoding, 7 audio encoding. The header's size counts the bytes
 * of the blocks that follow it. Unknown types are skipped.
 */
using System;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    internal class CapabilityAnalysis
    {
        public const byte SubTypeClientIdentifier = 1;
        public const byte SubTypeFirmwareVersion = 2;
        public const byte SubTypePanelResolution = 3;
        public const byte SubTypeFramebuffer = 4;
        public const byte SubTypeEncoding = 5;
        public const byte SubTypeMovieEncoding = 6;
        public const byte SubTypeAudioEncoding = 7;

        /// <summary>映像配信に使うフレームバッファ(色空間とサイズ)</summary>
        public ColorSpase ColorSpase;

        /// <summary>Jpeg圧縮対応情報</summary>
        public SupportEncoding SupportEncodingJpeg;

        /// <summary>
        /// nStartPosから能力情報を解析する。
        /// </summary>
        /// <returns>0:フレームバッファ情報あり -1:なし／データ不正</returns>
        public int SetAnalysisData(byte[] buff, ulong nStartPos)
        {
            ulong pos = nStartPos;
            ulong buffSize = (ulong)buff.Length;
            EconCapabilityHeader header = new EconCapabilityHeader();
            bool bFramebuffer = false;

            if (Tools.BytesToStruct(ref header, ref buff, buffSize, ref pos) <= 0)
            {
                return -1;
            }
            ulong end = Math.Min(buffSize, pos + header.size);

            while (pos + 2 <= end)
            {
                EconCapabilitySubHeader sub = new EconCapabilitySubHeader();
                Tools.BytesToStruct(ref sub, ref buff, end, ref pos);
                ulong next = pos + sub.size;
                if (next > end)
                {
                    return -1;
                }
                if (sub.type == SubTypeFramebuffer)
                {
                    bFramebuffer = Tools.BytesToStruct(ref ColorSpase, ref buff, next, ref pos) > 0;
                }
                else if (sub.type == SubTypeEncoding)
                {
                    Tools.BytesToStruct(ref SupportEncodingJpeg, ref buff, next, ref pos);
                }
                pos = next;
            }

            return bFramebuffer ? 0 : -1;
        }
    }
}
