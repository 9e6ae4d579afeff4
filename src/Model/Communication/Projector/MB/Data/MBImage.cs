/*
 * The picture sent to a projector over picture control (VNES). CreateImage draws the screen at the
 * projector's panel size (a text screen through MBMgr.CreateBitmap, a picture file scaled to fit
 * on black), encodes it as JPEG and keeps one frame-buffer update for it in m_MBSendImageVector:
 * FramebufferUpdateMsg (type 0, one rectangle) + JpegHeader (0, 0, width, height, the projector's
 * encoding, JPEG size in size1 (low) .. size3 (high)) + the JPEG data. Multi-byte fields are in
 * network order, as in the VNES header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.MB.Data
{
    internal class MBImage
    {
        /// <summary>送信データ(VNESヘッダー1つ分ずつ)</summary>
        public List<MBSendImageData> m_MBSendImageVector = new List<MBSendImageData>();

        /// <summary>作成元の画面情報</summary>
        private MBSendDataInfo m_SendDataInfo = null;

        /// <summary>
        /// 配信画像を作成する
        /// </summary>
        /// <returns>0:成功 -1:画像作成失敗 -2:エンコード失敗</returns>
        public int CreateImage(MBSendDataInfo sendDataInfo, UInt16 nPanelX, UInt16 nPanelY, ref SupportEncoding supportEncoding)
        {
            DeleteAllMBSendImage();
            m_SendDataInfo = null;

            Bitmap bitmap = null;
            byte[] jpeg = null;
            try
            {
                bitmap = CreateBitmap(sendDataInfo, nPanelX, nPanelY);
                if (bitmap == null)
                {
                    return -1;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    jpeg = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", e.ToString()));
                return -2;
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }

            FramebufferUpdateMsg updateMsg = new FramebufferUpdateMsg();
            updateMsg.type = 0;
            updateMsg.nRects = EconDefine.Swap16IfLE(1);

            JpegHeader jpegHeader = new JpegHeader();
            jpegHeader.x = 0;
            jpegHeader.y = 0;
            jpegHeader.w = EconDefine.Swap16IfLE(nPanelX);
            jpegHeader.h = EconDefine.Swap16IfLE(nPanelY);
            jpegHeader.encoding = EconDefine.Swap32IfLE(supportEncoding.rfb_encoding);
            jpegHeader.encodetype = supportEncoding.tight_encoding;
            jpegHeader.size1 = (byte)(jpeg.Length & 0xFF);
            jpegHeader.size2 = (byte)((jpeg.Length >> 8) & 0xFF);
            jpegHeader.size3 = (byte)((jpeg.Length >> 16) & 0xFF);

            MBSendImageData sendData = new MBSendImageData();
            sendData.buff = new byte[Tools.GetStructSize(typeof(FramebufferUpdateMsg)) + Tools.GetStructSize(typeof(JpegHeader)) + jpeg.Length];
            ulong pos = 0;
            Tools.StructToBytes(ref sendData.buff, ref pos, ref updateMsg);
            Tools.StructToBytes(ref sendData.buff, ref pos, ref jpegHeader);
            Tools.BlockCopy(jpeg, 0, sendData.buff, (int)pos, jpeg.Length);
            m_MBSendImageVector.Add(sendData);

            m_SendDataInfo = new MBSendDataInfo();
            m_SendDataInfo.Copy(sendDataInfo);
            return 0;
        }

        private static Bitmap CreateBitmap(MBSendDataInfo sendDataInfo, int width, int height)
        {
            if (sendDataInfo.Kind == MBKind.Text)
            {
                MBTextInfo textInfo = new MBTextInfo();
                textInfo.Copy(ref sendDataInfo.textInfo);
                return MBMgr.CreateBitmap(sendDataInfo.String, textInfo, new Size(width, height));
            }

            Bitmap bitmap = new Bitmap(width, height);
            using (Image image = Image.FromFile(sendDataInfo.String))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                int w = (int)(image.Width * scale);
                int h = (int)(image.Height * scale);
                g.Clear(Color.Black);
                g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
            }
            return bitmap;
        }

        /// <summary>同じ画面から作った画像か</summary>
        /// <returns>0:同じ -1:異なる</returns>
        public int ChkSameImage(MBSendDataInfo sendDataInfo)
        {
            return (m_SendDataInfo != null && m_SendDataInfo.IsSame(sendDataInfo)) ? 0 : -1;
        }

        public void Copy(ref MBImage mbImage)
        {
            DeleteAllMBSendImage();
            if (mbImage == null)
            {
                return;
            }
            m_MBSendImageVector.AddRange(mbImage.m_MBSendImageVector);
            m_SendDataInfo = mbImage.m_SendDataInfo;
        }

        public void DeleteAllMBSendImage()
        {
            m_MBSendImageVector = new List<MBSendImageData>();
        }
    }
}
