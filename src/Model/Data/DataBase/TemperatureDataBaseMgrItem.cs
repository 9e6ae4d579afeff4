using System;
using System.Collections.Concurrent;

namespace GaldaLix.Model.Data.DataBase
{
    internal class TemperatureDataBaseMgrItem : ICloneable
    {
        // Item identifier
        public int id;
        // Item process
        public ItemProcess itemProcess;
        // Data
        public object data;

        /// <summary>
        /// Constructor
        /// </summary>
        public TemperatureDataBaseMgrItem()
        {
            id = 0;
            itemProcess = ItemProcess.Unknown;
            data = null;
        }

        /// <summary>
        /// Get shallow clone object
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            return MemberwiseClone() as TemperatureDataBaseMgrItem;
        }

        /// <summary>
        /// Item process state
        /// </summary>
        public enum ItemProcess
        {
            Unknown = -1,
            Register = 0,
            Remove,
        }
    }
}
