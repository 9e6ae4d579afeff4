/*
 * Holds one environment temperature record (date, temperature and level) and writes it into
 * another instance. Temperature starts at -1 and InfoDate at DateTime's default value.
 */
using System;

namespace GaldaLix.Model.Data.info
{
    public class EnvTempHistory
    {
        public DateTime InfoDate;
        public int Temperature;
        public int Level;

        public EnvTempHistory()
        {
            InfoDate = new DateTime();
            Temperature = -1;
            Level = 0;
        }

        //データベースデータ コピー
        public void CopyTo(ref EnvTempHistory dest)
        {
            dest.InfoDate = InfoDate;
            dest.Temperature = Temperature;
            dest.Level = Level;
        }
    }
}
