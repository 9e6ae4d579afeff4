/*
 * Holds one usage-history record for an item: date, usage time and non-allocated time, with
 * ItemIndex starting at -1. CopyTo writes all four fields into an existing instance, overwriting
 * dest's ItemIndex as well.
 */
using System;

namespace GaldaLix.Model.Data.info
{
    public class UsageHistory
    {
        public long ItemIndex;
        public DateTime InfoDate;
        public int UsageTime;
        public int NonAllocateTime;

        public UsageHistory()
        {
            ItemIndex = -1;
            InfoDate = new DateTime();
            UsageTime = 0;
            NonAllocateTime = 0;
        }

        //データベースデータ コピー
        public void CopyTo(ref UsageHistory dest)
        {
            dest.ItemIndex = ItemIndex;
            dest.InfoDate = InfoDate;
            dest.UsageTime = UsageTime;
            dest.NonAllocateTime = NonAllocateTime;
        }
    }
}
