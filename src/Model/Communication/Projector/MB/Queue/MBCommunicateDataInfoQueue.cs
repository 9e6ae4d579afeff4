/*
 * Thread-safe FIFO of MBDataInfo items: SetData enqueues and GetData dequeues, both under a lock
 * on the inner Queue. GetData returns 0 with the oldest item placed in info, or returns 1 and
 * leaves info as it was when the queue is empty.
 */
using GaldaLix.Model.Communication.Projector.MB.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaLix.Model.Communication.Projector.MB.Queue
{
    class MBCommunicateDataInfoQueue
    {
        private Queue<GaldaLix.Model.Communication.Projector.MB.Common.MBDataInfo> m_queueMBCommunicateDataInfo = new Queue<GaldaLix.Model.Communication.Projector.MB.Common.MBDataInfo>();

        public MBCommunicateDataInfoQueue()
        {
            m_queueMBCommunicateDataInfo.Clear();
        }
        ~MBCommunicateDataInfoQueue()
        {
            m_queueMBCommunicateDataInfo.Clear();
        }
        public void SetData(MBDataInfo info)
        {
            lock(m_queueMBCommunicateDataInfo)
            {
                m_queueMBCommunicateDataInfo.Enqueue(info);
            }
        }
        public int GetData(ref MBDataInfo info)
        {
            lock(m_queueMBCommunicateDataInfo)
            {
                if(m_queueMBCommunicateDataInfo.Count() == 0)
                {
                    // キューがカラの場合
                    return 1;
                }
                // The dequeue happens inside the same lock as the empty check, so another reader
                // cannot empty the queue between the two.
                info = m_queueMBCommunicateDataInfo.Dequeue();
            }
            return 0;
        }
    }
}
