/*
 * Acts as the entry point to the MB feature. It owns one MBControl, starts and stops it, and turns
 * outside requests either into Add, Del or Edit entries for a projector ID on that control's
 * queue, or into direct MBRunRequest calls. Projector status is fetched over ESCVPnet through
 * MonitorEngine's communication layer. The asynchronous reply comes back to
 * ESCVPCmdRequestResultDelegate, which retries on timeout and hands each ESCVPnet result to
 * MBControl for analysis. ESCVPCmdUpdateMBStatus mirrors the run state into the node's error
 * information as a MessageBroadcasting processing flag, and CreateBitmap separately renders text
 * into a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using GaldaLix.Common;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using GaldaLix.ViewModel;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.MB.Common;

namespace GaldaLix.Model.Communication.Projector.MB
{
    class MBMgr
    {
        /// <summary>
        /// Pixels per inch used as the reference resolution; font sizes are rescaled against the
        /// drawing surface's DpiX to match it.
        /// </summary>
        const int DEF_DPI_PIXEL = 96;
        /// <summary>
        /// Renders strText into a new bitmap: the whole area is filled with textInfo's background
        /// brush and the text is drawn with its character brush. Returns null after logging if any
        /// step throws. The caller owns the returned bitmap; only the Graphics, StringFormat and
        /// Font are disposed here.
        /// </summary>
        public static System.Drawing.Bitmap CreateBitmap(string strText, MBTextInfo textInfo, System.Drawing.Size imageSize = default(System.Drawing.Size))
        {
            Bitmap bitmap = null;
            try
            {
                // The default surface is 1280 by 800. Each side of imageSize replaces its default
                // only when positive, so default(Size) or a zero or negative side keeps the
                // default; for example, (1920, 0) gives 1920 by 800.
                int bitmapWidth = 1280;
                int bitmapHeight = 800;

                if (0 < imageSize.Width)
                {
                    bitmapWidth = imageSize.Width;
                }
                if (0 < imageSize.Height)
                {
                    bitmapHeight = imageSize.Height;
                }
                bitmap = new Bitmap(bitmapWidth,bitmapHeight);
                using (Graphics g = Graphics.FromImage(bitmap))
                using (System.Drawing.StringFormat sf = new System.Drawing.StringFormat())
                {

                // DEF_DPI_PIXEL / g.DpiX divides an int by a float, so the factor is fractional:
                // CharSize 24 at DpiX 120 gives 24 * 0.8 = 19.2, and at DpiX 96 the size is
                // unchanged.
                float fontSize = textInfo.CharSize * (DEF_DPI_PIXEL / g.DpiX); //convert to 96Dpi for WPF
                // The scaled size is written back into textInfo, so the caller's object keeps the
                // converted value, and a second call with the same object scales it again.
                textInfo.CharSize = fontSize;

                // The system default font family is the fallback; it is replaced only when the
                // application supplies a non-empty UI font family name.
                string fontfamilyname = System.Drawing.SystemFonts.DefaultFont.FontFamily.ToString();
                string uiFontFamilyName = GetUIFontFamilyName();
                if(!string.IsNullOrEmpty(uiFontFamilyName))
                {
                    fontfamilyname = uiFontFamilyName;
                }
                using (System.Drawing.Font font = new System.Drawing.Font(fontfamilyname, fontSize))
                {
                sf.Alignment = textInfo.StringAlignment;
                // Text is centered vertically in the whole bitmap, while its horizontal placement
                // follows textInfo.StringAlignment.
                sf.LineAlignment = System.Drawing.StringAlignment.Center;

                // The background is painted before the text so the text is drawn over it rather
                // than over the transparent pixels of a new Bitmap.
                g.FillRectangle(textInfo.GetBackBrush(), new System.Drawing.Rectangle(0, 0, bitmapWidth, bitmapHeight));

                g.DrawString(strText, font, textInfo.GetCharBrush(), new System.Drawing.Rectangle(0, 0, bitmapWidth, bitmapHeight), sf);
                }
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0}).", e.ToString()), "CreateBitmap");
                bitmap = null;
            }

            return bitmap;
        }

        // The WPF application is read in a method of its own: where WPF can't be loaded (Mono), or no
        // application runs, only this lookup fails and the default font is used.
        private static string GetUIFontFamilyName()
        {
            try
            {
                return UIFontFamilyNameOfApp();
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// NoInlining keeps the App cast and its type reference inside this method, so a failure to
        /// load WPF, or a current application that is absent or not an App, throws at the call in
        /// GetUIFontFamilyName, where it is caught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string UIFontFamilyNameOfApp()
        {
            return ((App)System.Windows.Application.Current).UIFontFamilyName;
        }

        /// <summary>
        /// Starts the MBControl this manager owns; UnInitialize below stops it.
        /// </summary>
        public void Initialize()
        {
            MBControl.Run();
        }
        public void UnInitialize()
        {
            MBControl.Stop();
        }
        /// <summary>
        /// Queues an Add request for the projector ID on MBControl's control queue. True means only
        /// that the request was queued, since the capability is handled later by whatever reads
        /// that queue; false means enqueueing threw.
        /// </summary>
        public bool GetMBCapability(int uniqueID)
        {
            try
            {
                MBDataInfoQueue mbDataInfoQueue = new MBDataInfoQueue();
                mbDataInfoQueue.ProcessKind = MBDataInfoQueueProcessFlg.Add;
                mbDataInfoQueue.uniqueID = uniqueID;
                MBControl.m_cMBControlDataInfoQueue.SetData(mbDataInfoQueue);
                return true;
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0}).", e.ToString()), "GetMBCapability");
                return false;
            }
        }
        /// <summary>
        /// Passes the request straight to MBControl.MBRunRequest; it returns false, after logging,
        /// only if that call throws.
        /// </summary>
        public bool SetMBItemData(int uniqueID, MBRunStatus runStatus, MBImageInfo mbImageInfo, bool callScheduleFlg)
        {
            try
            {
                MBControl.MBRunRequest(uniqueID, runStatus, mbImageInfo, callScheduleFlg);
                return true;
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0}).", e.ToString()), "SetMBItemData");
                return false;
            }
        }
        /// <summary>
        /// For GetStatus, returns the status call's own result, with the reply arriving later
        /// through ESCVPCmdRequestResultDelegate. For PowerOn, returns 0 only when SendCommand
        /// reports success. It returns -1 for an unknown node ID, any other command, a failed
        /// power-on or an exception.
        /// </summary>
        public int ESCVPCmdRequest(int uniqueID, FuncParamMBESCVPnetCmd cmd)
        {
            int result = -1;

            try
            {
                NodeItemData nData = MonitorEngine.Engine.GetNodeItemDataCopy(uniqueID);
                if (nData != null)
                {
                    if (cmd == FuncParamMBESCVPnetCmd.GetStatus)
                    {
                        result = MonitorEngine.Engine.Communication.GetMessageBroadcastingStatus(nData, ESCVPCmdRequestResultDelegate);
                    }
                    else if (cmd == FuncParamMBESCVPnetCmd.PowerOn)
                    {
                        if (MonitorEngine.engine.Communication.SendCommand(nData, ESCVPnetCommandControlEvent.EventKind.PowerOn) == true)
                        {
                            // パワーオンを送信
                            result = 0;
                        }
                    }
                }
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Callback for the asynchronous status request; exceptions are logged here and not passed
        /// back to the communication layer.
        /// </summary>
        public void ESCVPCmdRequestResultDelegate(ProjectorClientEvent result)
        {
            try
            {
                Tools.DebugLog("[MB]ESCVPCmdRequestResultDelegate", LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_INFO, "[{0}] [{1}]", result.client.ID, result.client.IpAddress);
                // On timeout the status request is sent again, but only while MBControl still
                // holds an entry for this projector (GetMBDataInfoMap returns 1). Each further
                // timeout repeats this, so the retries stop once the entry is gone.
                if (result.Status == ProjectorClientBase.ErrorCode.ErrorTimeout)
                {
                    int uniqueId = result.client.ID;
                    MBDataInfo tmpInfo = new MBDataInfo();
                    if (MBControl.GetMBDataInfoMap(uniqueId, ref tmpInfo) == 1)
                    {
                        Tools.DebugLog("[MB]ESCVPCmdRequestResultDelegate ReTry ESCVPCmdRequest(GetStatus)", LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_INFO, "[{0}] [{1}]", result.client.ID, result.client.IpAddress);
                        ESCVPCmdRequest(uniqueId, FuncParamMBESCVPnetCmd.GetStatus);
                    }
                    return;
                }
                else if (result.Status != ProjectorClientBase.ErrorCode.Success) { return; }

                if (result.Protocol != Projector.Common.ProjectorProtocol.ESCVPnet) { return; }
                foreach (var data in result.EventResultList)
                {
                    // A non-ESCVPnet entry inside the list ends processing, so any later entries
                    // in the same reply are skipped.
                    if (data.Protocol != Projector.Common.ProjectorProtocol.ESCVPnet) { return; }
                    // Each ESCVPnet event and its result go to MBControl together with the
                    // projector's ID.
                    MBControl.AnalysisEscVpRecvCommandData(result.client.ID, data.EventESCVPnet, data.Result);
                }
            }
            catch(Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "ESCVPCmdRequestResultDelegate", ex);
            }
        }

        /// <summary>
        /// Reflects the run state in the node's ESCVPnet error information. Start adds a
        /// MessageBroadcasting processing entry if it is absent, End removes every such entry, and
        /// any other status writes the information back unchanged. Unknown nodes are ignored and
        /// exceptions are swallowed silently.
        /// </summary>
        public void ESCVPCmdUpdateMBStatus(int uniqueID, MBRunStatus runStatus)
        {
            try
            {
                NodeItemData nData = MonitorEngine.Engine.NodeRootItem.FindChildItem(uniqueID);
                if (nData != null)
                {
                    ErrorInfoSourceESCVPnet info = new ErrorInfoSourceESCVPnet();
                    // The information is copied into info, edited there and written back to the
                    // node with SetErrorInformation below.
                    nData.ErrorInformationListESCVPnet.CopyTo(ref info);
                    if (runStatus == MBRunStatus.Start)
                    {
                        // Start
                        if (info.Processing.Contains(ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting) == false)
                        {
                            // 存在しないとき
                            info.Processing.Add(ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting);
                        }

                    }
                    else if (runStatus == MBRunStatus.End)
                    {
                        // Stop
                        if (info.Processing.Contains(ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting) == true)
                        {
                            // 存在するとき
                            info.Processing.RemoveAll(p => p == ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting);
                        }
                    }
                    nData.SetErrorInformation(info, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns a projector-list change into a queued Add, Del or Edit request for the ID. A kind
        /// outside these three still enqueues a request, with ProcessKind left at its default.
        /// Always returns 0, even when enqueueing throws.
        /// </summary>
        public int UpdatePrjectorList(UPDATE_PRJLIST_KIND kind, int nIuniqueID)
        {
            try
            {
                MBDataInfoQueue info = new MBDataInfoQueue();
                if (kind == UPDATE_PRJLIST_KIND.PLUGIN_FLG_UPDATEPRJKIND_ADD)
                {
                    info.ProcessKind = MBDataInfoQueueProcessFlg.Add;
                }
                else if (kind == UPDATE_PRJLIST_KIND.PLUGIN_FLG_UPDATEPRJKIND_DEL)
                {
                    info.ProcessKind = MBDataInfoQueueProcessFlg.Del;
                }
                else if (kind == UPDATE_PRJLIST_KIND.PLUGIN_FLG_UPDATEPRJKIND_CHANGE)
                {
                    info.ProcessKind = MBDataInfoQueueProcessFlg.Edit;
                }
                info.uniqueID = nIuniqueID;
                MBControl.m_cMBControlDataInfoQueue.SetData(info);
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0}).", e.ToString()), "UpdatePrjectorList");
            }
            return 0;
        }
        /// <summary>
        /// Created together with the manager; the queueing and run-request methods here all go
        /// through this one instance.
        /// </summary>
        public MBControl MBControl = new MBControl();
    }
}
