/*
 * Groups an item's error, usage and temperature history lists under its UniqueID, which starts at
 * -1; the three lists start as null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GaldaLix.Model.Data.info
{
    public class ProjectorHistory
    {
        public int UniqueID = -1;
        public List<ErrorHistory> EerrorList;
        public List<UsageHistory> UsageList;
        public List<TemperatureInfo> TempInfoList;

        public ProjectorHistory() { }
    }
}
