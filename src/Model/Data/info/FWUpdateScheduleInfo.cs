/*
 * Holds one firmware update schedule entry: current and new versions, the firmware file path,
 * start and end dates, elapsed time, status and IDs linking it to other records. The constructor
 * runs Init, which puts every field into a not-set value, and Copy overwrites every field from
 * another entry.
 */
using System;

namespace GaldaLix.Model.Data.info
{
    public class FWUpdateScheduleInfo
    {
        public long FWUpdateScheduleID;
        public FWUpdateScheduleKind.Kind Kind;
        public FWUpdateScheduleStatus Status;
        public DateTime StartDate;
        public DateTime EndDate;
        public TimeSpan ProcessingTime;
        /// <summary>
        /// 一意キー
        /// (0:指定なし)
        /// </summary>
        public const int NothingUniqueID = 0;
        public int UniqueID;

        public string MainVersion;
        public string SubVersion;
        public string NewMainVersion;
        public string NewSubVersion;

        public string FWFilePath;

        /// <summary>
        /// バージョンアップ対象一覧ID
        /// </summary>
        public long FWLatestUniqueID;

        /// <summary>
        /// バージョンアップ履歴アイテムID
        /// </summary>
        public long FWUpdateHistoryItemID;

        public FWUpdateScheduleInfo()
        {
            Init();
        }

        public void Init()
        {
            // -1 marks each ID field as not yet assigned.
            FWUpdateScheduleID = -1;
            Kind = FWUpdateScheduleKind.Kind.Null;
            Status = FWUpdateScheduleStatus.Null;
            StartDate = new System.DateTime(0);
            // SqlDateTime.MinValue is the earliest value SQL Server's datetime type stores, so
            // EndDate can be written to such a column as is, unlike the DateTime(0) given to
            // StartDate, which is below that range.
            EndDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            ProcessingTime = new System.TimeSpan(0);

            UniqueID = -1;
            MainVersion = "";
            SubVersion = "";
            NewMainVersion = "";
            NewSubVersion = "";
            FWFilePath = "";
            FWLatestUniqueID = -1;
            FWUpdateHistoryItemID = -1;
        }

        /// <summary>
        /// Copies field by field; strings are immutable, so sharing their references still gives an
        /// independent copy, and the ref parameter is never reassigned. A null argument throws at
        /// the first read, and the empty catch swallows it, leaving this entry unchanged.
        /// </summary>
        public void Copy(ref FWUpdateScheduleInfo fwScheduleInfo)
        {
            try
            {
                this.FWUpdateScheduleID = fwScheduleInfo.FWUpdateScheduleID;
                this.Kind = fwScheduleInfo.Kind;
                this.Status = fwScheduleInfo.Status;
                this.StartDate = fwScheduleInfo.StartDate;
                this.EndDate = fwScheduleInfo.EndDate;
                this.ProcessingTime = fwScheduleInfo.ProcessingTime;
                this.UniqueID = fwScheduleInfo.UniqueID;
                this.MainVersion = fwScheduleInfo.MainVersion;
                this.SubVersion = fwScheduleInfo.SubVersion;
                this.NewMainVersion = fwScheduleInfo.NewMainVersion;
                this.NewSubVersion = fwScheduleInfo.NewSubVersion;

                this.FWFilePath = fwScheduleInfo.FWFilePath;
                this.FWLatestUniqueID = fwScheduleInfo.FWLatestUniqueID;
                this.FWUpdateHistoryItemID = fwScheduleInfo.FWUpdateHistoryItemID;
            }
            catch
            {

            }
        }

    }
}
