using System;
using System.Collections.Generic;

using GaldaLix.Common;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// List column settings (FW update schedule)
    /// </summary>
    class EnvironmentListColumnFWUpdateScheduleInfo : ICloneable
    {
        /// <summary>
        /// Column ID
        /// </summary>
        public ListColumnItemFWUpdateScheduleID ID;
        /// <summary>
        /// Column display flags
        /// </summary>
        public bool IsShow;
        /// <summary>
        /// Column width
        /// </summary>
        public int ColumnWidth;
        /// <summary>
        /// Column sort priority
        /// </summary>
        public int SortPriority;
        /// <summary>
        /// Column sort order
        /// </summary>
        public SortOrder SortOrder;


        public EnvironmentListColumnFWUpdateScheduleInfo()
        {
        }

        public EnvironmentListColumnFWUpdateScheduleInfo(ListColumnItemFWUpdateScheduleID id)
        {
            this.ID = id;
        }

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
