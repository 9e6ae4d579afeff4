/*
 * Plain mutable holder for one log entry: an index, a log text and a detail text.
 */
using System;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public class ESCVPnetProjectorStatusMonitorLog
    {
        public int Index;

        public string Log;

        public string LogDetail;

        public ESCVPnetProjectorStatusMonitorLog() { }
    }
}
