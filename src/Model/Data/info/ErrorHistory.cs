/*
 * Holds one error history record for an item: a level, start and end times, and an information
 * value. ItemIndex starts at NothingUniqueID (-1) to mark an unset item, and the database-copy
 * method writes the record's values into an existing instance.
 */
using System;

namespace GaldaLix.Model.Data.info
{
    public class ErrorHistory
    {
        public const int NothingUniqueID = -1;

        public long ItemIndex;
        public int Level;
        public DateTime Start;
        public DateTime End;
        public int Information;

        public ErrorHistory()
        {
            ItemIndex = NothingUniqueID;
            Level = 0;
            Start = new DateTime();
            End = new DateTime();
            Information = 0;
        }

        //データベースデータ コピー
        public void CopyTo(ref ErrorHistory dest)
        {
            dest.Level = Level;
            dest.Start = Start;
            dest.End = End;
            dest.Information = Information;
        }
    }
}
