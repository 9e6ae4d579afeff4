/*
 * Runs a BaseThreadObject on a dedicated thread, using the object's Start as the thread body and
 * its Stop as the request for that body to return. BaseThread.Stop calls the object's Stop and
 * then joins the thread. CancelThreadExit lets a Stop override signal a CancellationTokenSource
 * even after the loop has disposed it.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace GaldaLix.Model.Common
{
    public class BaseThreadObject
    {
        public BaseThreadObject()
        {
        }

        public virtual void Start() { }
        public virtual void Stop() { }

        /// <summary>
        /// スレッド終了要求。ループが終了時に破棄した後でも例外にしない(nullなら何もしない)
        /// </summary>
        public static void CancelThreadExit(CancellationTokenSource cancelSource)
        {
            if (cancelSource == null)
            {
                return;
            }
            try
            {
                // ObjectDisposedException is caught because the thread body may dispose the source
                // as it exits, at the same moment as this call.
                cancelSource.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // The loop has just ended and disposed the source; the exit flag alone suffices.
            }
        }
    }

    public class BaseThread
    {
        protected Thread ThreadBase;
        protected BaseThreadObject ThreadObject;

        public BaseThread(BaseThreadObject threadObject)
        {
            ThreadBase = null;
            ThreadObject = threadObject;
        }

        ~BaseThread()
        {
            Stop();
            ThreadObject = null;
            ThreadBase = null;
        }

        /// <summary>
        /// Returns 0 on success; on any failure (null ThreadObject, apartment or start errors) it
        /// calls Stop and returns -1. Passing ApartmentState.Unknown keeps the default apartment.
        /// </summary>
        public int Start(ApartmentState status = ApartmentState.Unknown)
        {
            int ret = 0;
            try
            {
                if (ThreadObject == null)
                {
                    throw new ArgumentNullException();
                }
                ThreadBase = new Thread(ThreadObject.Start);
                if (ThreadBase == null)
                {
                    throw new InvalidOperationException();
                }

                if (status != ApartmentState.Unknown)
                {
                    ThreadBase.SetApartmentState(status);
                }

                // After Start, the loop below spins until the thread is alive or no longer marked
                // Unstarted, so this method returns only once the body has begun.
                ThreadBase.Start();

                // スレッドが開始するまで、処理を進ませない
                while (!ThreadBase.IsAlive && (ThreadBase.ThreadState & System.Threading.ThreadState.Unstarted) != 0) ;
            }
            catch (Exception)
            {
                Stop();
                ret = -1;
            }

            return ret;
        }

        public void Stop()
        {
            try
            {
                // ThreadObject.Stop runs before Join so the body can be told to finish; Join then
                // blocks until it has.
                if (ThreadObject != null)
                {
                    ThreadObject.Stop();
                }

                if (ThreadBase != null)
                {
                    ThreadBase.Join();
                }

                ThreadBase = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
