/*
 * The same lock-protected FIFO pattern, here holding MBDataInfoQueue request entries. SetData and
 * GetData both lock the inner Queue. GetData returns 1 and leaves info unchanged when the queue is
 * empty; otherwise it returns 0 and places the oldest request in info.
 */
using GaldaLix.Model.Communication.Projector.MB.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaLix.Model.Communication.Projector.MB.Queue
{
    class MBControlDataInfoQueue
    {
        private Queue<MBDataInfoQueue> m_queueMBDataInfo = new Queue<MBDataInfoQueue>();

        public MBControlDataInfoQueue()
        {
            m_queueMBDataInfo.Clear();
        }
        ~MBControlDataInfoQueue()
        {
            m_queueMBDataInfo.Clear();
        }
        public void SetData(MBDataInfoQueue info)
        {
            lock(m_queueMBDataInfo)
            {
                m_queueMBDataInfo.Enqueue(info);
            }
        }
        public int GetData(ref MBDataInfoQueue info)
        {
            lock(m_queueMBDataInfo)
            {
                if(m_queueMBDataInfo.Count() == 0)
                {
                    // キューがカラの場合
                    return 1;
                }
                // Dequeuing under the same lock as the count check keeps two readers from both
                // passing the check for one last item.
                info = m_queueMBDataInfo.Dequeue();
            }
            return 0;
        }
    }
}
