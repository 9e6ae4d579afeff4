using System;
using System.Collections.Generic;

using GaldaLix.Common;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// List column settings (error)
    /// </summary>
    class EnvironmentListColumnErrorInfo : ICloneable
    {
        /// <summary>
        /// Column ID
        /// </summary>
        public ListColumnItemErrorID ID;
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

        public EnvironmentListColumnErrorInfo(ListColumnItemErrorID id)
        {
            this.ID = id;
        }


        public EnvironmentListColumnErrorInfo()
        {
        }

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

    }
}
