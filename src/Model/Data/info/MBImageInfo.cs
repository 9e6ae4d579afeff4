using System;
using System.Runtime.InteropServices;

namespace GaldaLix.Model.Data.info
{
    ///------------------------------------------------------------------
    /// <summary>
    /// 映像配信向け画像処理情報
    /// </summary>
    ///------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public unsafe struct MBImageInfo
    {
        /// <summary>
        /// 画像形式 0:JPEG
        /// </summary>
        public byte byEncodeType;

        /// <summary>
        /// 32bit情報領域
        /// </summary>
        public UInt32 uiBit32;

        /// <summary>
        /// 配信画像サイズ1
        /// </summary>
        public byte bySize1Bottom;

        /// <summary>
        /// 配信画像サイズ
        /// </summary>
        public byte bySize2;

        /// <summary>
        /// 配信画像サイズt
        /// </summary>
        public byte bySize3Top;

        /// <summary>
        /// 矩形左上指定点X
        /// </summary>
        public UInt16 usX;

        /// <summary>
        /// 矩形左上指定点Y
        /// </summary>
        public UInt16 usY;

        /// <summary>
        /// 矩形W横幅
        /// </summary>
        public UInt16 usW;

        /// <summary>
        /// 矩形H幅
        /// </summary>
        public UInt16 usH;

        /// <summary>
        /// 画像送信向けデータ
        /// </summary>
        public byte[] byData111920;

        /// <summary>
        /// JPEG情報ヘッダー部分
        /// </summary>
        /// <remarks>
        /// 画像送信時以外は存在しない
        /// </remarks>
        public byte* pHeader;

        /// <summary>
        /// JPEG画像部分
        /// </summary>
        /// <remarks>
        /// 画像送信時以外は存在しない
        /// </remarks>
        public byte* pData32_5;

    };
}
