/*
 * Groups the message board values kept in the registry under one field.
 */
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// レジストリに保存する情報
    /// </summary>
    class RegistryInfo
    {
        public RegistryMBInfo MBInfo = new RegistryMBInfo();
    }
}
