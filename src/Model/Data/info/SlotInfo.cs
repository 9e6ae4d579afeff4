/*
 * Holds one slot's source ID, name and parameter, with SlotSourceID starting at NothingUniqueID
 * (-1). Copy reads from its argument into this instance and never reassigns the ref parameter.
 */
namespace GaldaLix.Model.Data.info
{
    public class SlotInfo
    {
        public const int NothingUniqueID = -1;

        public int SlotSourceID;
        public string SlotSourceName;
        public int SlotSourceParam;

        public SlotInfo() 
        {
            SlotSourceID = NothingUniqueID;
            SlotSourceName = "";
            SlotSourceParam = 0;
        }

        public void Copy(ref SlotInfo slotInfo)
        {
            SlotSourceID = slotInfo.SlotSourceID;
            SlotSourceName = slotInfo.SlotSourceName;
            SlotSourceParam = slotInfo.SlotSourceParam;
        }
    }
}
