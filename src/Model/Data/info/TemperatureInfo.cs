/*
 * Holds one temperature reading for an item: its index and ID, the time, the temperature and its
 * level. ItemIndex starts at NothingUniqueID (-1). Copy pulls every field from the given instance
 * into this one, the opposite direction to the CopyTo methods of the history classes, and never
 * reassigns its ref argument.
 */
using System;

namespace GaldaLix.Model.Data.info
{
    public class TemperatureInfo
    {
        public const int NothingUniqueID = -1;
        
        // 温度リスト
        public long ItemIndex;                               // 機器のインデックス
        public int ItemID;
        public DateTime DateTime;                            // 日時
        public double Temperature;                           // 温度
        public int TemperatureLevel;                         // 温度レベル

        public TemperatureInfo() 
        {
            ItemIndex = NothingUniqueID;
            ItemID = 0;
            DateTime = new DateTime();
            Temperature = 0.0;
            TemperatureLevel = 0;
        }

        public void Copy(ref TemperatureInfo tempInfo)
        {
            ItemIndex = tempInfo.ItemIndex;
            ItemID = tempInfo.ItemID;
            DateTime = tempInfo.DateTime;
            Temperature = tempInfo.Temperature;
            TemperatureLevel = tempInfo.TemperatureLevel;
        }
    }
}
