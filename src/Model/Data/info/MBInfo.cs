/*
 * Holds message board settings as plain data. MBTextInfo carries text color, background, size and
 * alignment. MBImageInfo carries the board's kind, text and switch interval. MBInfo pairs a run
 * status with one MBImageInfo. The Copy methods chain downward: MBInfo.Copy fills its own
 * ImageInfo, which fills its own textInfo, writing field values into the existing objects rather
 * than replacing them. Brushes for colors come from one static dictionary that is built once and
 * shared by every instance.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// メッセージボード 文字情報
    /// </summary>
    public class MBTextInfo
    {
        /// <summary>
        /// Filled once by the static constructor and shared by all instances, so every caller of
        /// GetCharBrush or GetBackBrush gets the same Brush object for a given color.
        /// </summary>
        public static System.Collections.Generic.Dictionary<ColorInfoID, System.Drawing.Brush> ColorInfos;

        public const int TextImageWidth = 1280;
        public const int TextImageHeight = 800;

        public const MBFontsCharSize CHARSIZE_DEFAULT = MBFontsCharSize.Font24;

        public ColorInfoID CharColor = ColorInfoID.Black;					// 字の色
        public ColorInfoID BackColor = ColorInfoID.Black;					// 背景色
        public float CharSize = 24f;			// 文字のサイズ
        public StringAlignment StringAlignment = StringAlignment.Center;		// 文字の詰め方

        static MBTextInfo()
        {

            ColorInfos = new System.Collections.Generic.Dictionary<ColorInfoID, System.Drawing.Brush>();

            ColorInfos.Add(ColorInfoID.Black, new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0)));
            ColorInfos.Add(ColorInfoID.Yellow, new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 0)));
            ColorInfos.Add(ColorInfoID.Red, new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 80, 80)));
            ColorInfos.Add(ColorInfoID.Blue, new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 0, 255)));
            ColorInfos.Add(ColorInfoID.White, new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255)));
        }

        /// <summary>
        /// Looks up CharColor in ColorInfos; a ColorInfoID without an entry in the dictionary
        /// throws KeyNotFoundException.
        /// </summary>
        public System.Drawing.Brush GetCharBrush()
        {
            return ColorInfos[CharColor];
        }

        /// <summary>
        /// Same lookup as GetCharBrush but keyed by BackColor, so the text and background can share
        /// one brush when both IDs are equal.
        /// </summary>
        public System.Drawing.Brush GetBackBrush()
        {
            return ColorInfos[BackColor];
        }

        /// <summary>
        /// 文字情報のコピー
        /// </summary>
        public void Copy(ref MBTextInfo info)
        {
            this.CharColor = info.CharColor;
            this.BackColor = info.BackColor;
            this.CharSize = info.CharSize;
            this.StringAlignment = info.StringAlignment;
        }

        /// <summary>
        /// Returns 0 only when all four fields match and -1 at the first difference, so it tests
        /// equality and gives no ordering; CharSize is compared as an exact float.
        /// </summary>
        public int CompareTo(ref MBTextInfo info)
        {
            if (this.CharColor != info.CharColor)
            {
                return -1;
            }
            if (this.BackColor != info.BackColor)
            {
                return -1;
            }
            if (this.CharSize != info.CharSize)
            {
                return -1;
            }
            if (this.StringAlignment != info.StringAlignment)
            {
                return -1;
            }
            return 0;
        }

    }

    /// <summary>
    /// PJ : メッセージボード 画像情報
    /// </summary>
    public class MBImageInfo
    {
        #region===定数宣言===
        public const int PLUGIN_MB_INTERVAL_MIN = 1;
        public const int PLUGIN_MB_INTERVAL_MAX = 30;
        public const int PLUGIN_MB_INTERVAL_DEFAULT = 5;
        public const int PLUGIN_MB_TEXTLEN_MAX = 1024;
        #endregion


        #region === メッセージボードのデータ型===
        public MBKind Kind;							// 判別 メッセージボードのファイル種類
        public string String = "";
        public int FilesInterval = 0;				// 画面が切り替わる間隔の設定値（1～30）
        public MBTextInfo textInfo = new MBTextInfo();
        #endregion===

        /// <summary>
        /// Equality check on String alone, so Kind, FilesInterval and textInfo are not compared;
        /// the comparison is culture-sensitive, and a null target gives -1, the same as a differing
        /// string.
        /// </summary>
        public int Compare(ref MBImageInfo target)
        {
            if (target == null)
            {
                return -1;
            }
            if (String.CompareTo(target.String) != 0)
            {
                return -1;
            }
            return 0;
        }
        
        /// <summary>
        /// Copies into this instance's existing textInfo object; if the source has no textInfo, the
        /// current text settings are kept unchanged.
        /// </summary>
        public void Copy(ref MBImageInfo info)
        {
            this.Kind = info.Kind;
            this.String = info.String;
            this.FilesInterval = info.FilesInterval;
            if (info.textInfo != null)
            {
                textInfo.Copy(ref info.textInfo);
            }
        }
    }

    /// <summary>
    /// メッセージボード
    /// </summary>
    public class MBInfo
    {
        public MBRunStatus RunStatus;							// メッセージボードのステータス
        public MBImageInfo ImageInfo = new MBImageInfo();		// メッセージボード画面情報

        /// <summary>
        /// メッセージボード情報をコピーします
        /// </summary>
        /// <param name="info">メッセージボード情報</param>
        public void Copy(ref MBInfo info)
        {
            // A null source leaves this instance unchanged.
            if (info == null)
            {
                return;
            }

            // Any exception is swallowed, so RunStatus may already be overwritten when copying
            // ImageInfo fails partway.
            try
            {
                this.RunStatus = info.RunStatus;
                ImageInfo.Copy(ref info.ImageInfo);
            }
            catch { }
        }
    }
}
