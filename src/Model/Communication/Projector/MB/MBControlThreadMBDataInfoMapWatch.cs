/*
 * Starts a background watcher for an MBControl. Run wraps the given control in an
 * MBControlThreadMBDataInfoMapWatchObject, installs it as the BaseThread's thread object and
 * starts it. It returns 0, or logs and returns -1 if that setup throws.
 */
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using System;

namespace GaldaLix.Model.Communication.Projector.MB
{
    class MBControlThreadMBDataInfoMapWatch : BaseThread
    {
        public MBControlThreadMBDataInfoMapWatch()
            : base(null)
        {
        }
        /// <summary>
        /// Finalization calls Stop, so the thread is asked to end when the watcher is collected.
        /// </summary>
        ~MBControlThreadMBDataInfoMapWatch()
        {
            Stop();
        }
        public int Run(MBControl mbControlTmp)
        {
            try
            {
                ThreadObject = new MBControlThreadMBDataInfoMapWatchObject(mbControlTmp);
                this.Start();
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0}).", e.ToString()), "Run");
                return -1;
            }
            return 0;
        }
    }
}
