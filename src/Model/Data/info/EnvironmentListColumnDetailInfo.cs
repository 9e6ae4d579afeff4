using System;

using System.Xml.Serialization;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// List column setting (details)
    /// </summary>
    class EnvironmentListColumnDetailInfo : ICloneable
    {
        /// <summary>
        /// Column  ID
        /// </summary>
        public ListColumnItemDetailID ID;
        /// <summary>
        /// Column  display flag
        /// </summary>
        public bool IsShow;
        /// <summary>
        /// Column width
        /// </summary>
        public int ColumnWidth;
        /// <summary>
        /// Column  sort priority
        /// </summary>
        public int SortPriority;
        /// <summary>
        /// Column  sort order
        /// </summary>
        public SortOrder SortOrder;


        public EnvironmentListColumnDetailInfo()
        {

        }

        public EnvironmentListColumnDetailInfo(ListColumnItemDetailID id)
        {
            this.ID = id;
        }

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
