/*
 * Runs a splash window in a nested WPF message loop on whichever thread calls Start, which blocks
 * until the window closes. Other threads reach the window only through the frame's dispatcher:
 * Stop posts a close request, and the two Show methods run dialogs on the window's thread and wait
 * for their results. When the loop ends, Start clears the window, frame and flag.
 */
namespace GaldaLix.View
{
    using GaldaLix.Model.Common;
    using GaldaLix.View.Common;
    using System;
    using System.Windows;
    using System.Windows.Threading;

    // SplashWindow 관리 클래스
    public class SplashWindowThreadObject : BaseThreadObject
    {
        private SplashWindow window;
        private DispatcherFrame dispacherFrame;
        /// <summary>
        /// Set on the window's thread by ContentRendered and read from other threads through
        /// IsWindowInitialized.
        /// </summary>
        private bool isWindowInitialized;

        #region For Native 

        public SplashWindowThreadObject()
        {
            Init();
        }
        ~SplashWindowThreadObject()
        {
            Stop();
        }

        public void Init()
        {
            this.window = null;
            this.dispacherFrame = null;
            this.isWindowInitialized = false;
        }
        #endregion

        #region For BaseThreadObject

        public override void Start()
        {
            try
            {
                // The frame takes the calling thread's dispatcher, so the window and every later
                // Invoke run on this thread.
                dispacherFrame = new DispatcherFrame(true);

                window = new SplashWindow();

                window.Show();

                window.ContentRendered += (o, args) =>
                {
                    // Window 생성 및 Drawing 완료
                    isWindowInitialized = true;
                };

                window.Closed += (o, args) =>
                {
                    // Ending the frame lets PushFrame return, which unblocks Start.
                    dispacherFrame.Continue = false;
                };

                // Dispatcher Frame을 통한 작업 처리 수행
                Dispatcher.PushFrame(dispacherFrame);
            }
            catch(Exception ex)
            {
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "SplashWindowThreadObject.Start", ex);
            }

            // Runs after the loop ends or after an exception, so IsWindowInitialized reads false
            // again and Stop does nothing.
            Init();
        }

        public override void Stop()
        {
            try
            {
                // BeginInvoke only queues the close, so Stop returns before the window is gone;
                // the Closed handler then ends the loop in Start.
                if (window != null)
                    // 다른 thread에서 controll 하기 때문에
                    // Dispatcher.Invoke 형식으로 Dispatcher Frame을 통한 Thread 작업 처리
                    dispacherFrame.Dispatcher.BeginInvoke(new Action(window.Close));
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        public bool IsWindowInitialized() => this.isWindowInitialized;
        public MSG_RESULT ShowMessage(MSG_TYPE type, string msg, MSG_BUTTON button = MSG_BUTTON.OK, string title = null)
        {
            MSG_RESULT rtn = MSG_RESULT.OK;

            try
            {
                // Invoke blocks the caller until the dialog returns; on any exception, including
                // one raised when Start has not run, the result stays OK.
                rtn = dispacherFrame.Dispatcher.Invoke(() =>
                {
                    return window.ShowMessageBox(type, msg, button, title);
                });
            }
            catch (Exception ex)
            {

            }

            return rtn;
        }

        public bool ShowAppPasswordUnlockWindow()
        {
            bool isSuccess = false;

            try
            {
                // Same pattern as ShowMessage, but any failure yields false.
                isSuccess = dispacherFrame.Dispatcher.Invoke(() =>
                {
                    return window.ShowAppPasswordUnlockWindow();
                });
            }
            catch (Exception ex)
            {

            }

            return isSuccess;
        }
    }
}
