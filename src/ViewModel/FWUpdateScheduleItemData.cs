/*
 * One row of the firmware-update schedule list. It is a copy of the scheduled projector's node
 * (name, group, model, IP, MAC, comment, serial for the list columns) that also holds the schedule
 * itself: FWUpdateScheduleInfo is its data part, the record written to the database, and every
 * schedule property below reads or writes that record. The estimated start and end times, the
 * running flag and the cancellation of a run are kept only here.
 */
using System;
using System.Data.SqlTypes;
using System.Threading;
using GaldaLix.Model.Data.info;

namespace GaldaLix.ViewModel
{
    public class FWUpdateScheduleItemData : NodeItemData
    {
        private const string DateTimeFormat = "yyyy/MM/dd HH:mm";

        /// <summary>
        /// スケジュール情報(データベース格納内容)
        /// </summary>
        private FWUpdateScheduleInfo scheduleInfo;

        private DateTime startEstimateDateTime;
        private DateTime endEstimateDateTime;
        private volatile bool isRunning = false;
        private volatile bool isCancelAppExit = false;
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info">スケジュール情報</param>
        /// <param name="node">対象機器</param>
        public FWUpdateScheduleItemData(FWUpdateScheduleInfo info, NodeItemData node)
            : base(node)
        {
            this.scheduleInfo = info;
            this.IsSelected = false;
            this.Parent = node.Parent;

            // 予測時刻は終了予測演算までの間、開始日時と処理時間から求めておく
            this.startEstimateDateTime = info.StartDate;
            this.endEstimateDateTime = info.StartDate + info.ProcessingTime;

            this.FWUpdateScKindString = FWUpdateScheduleKind.GetString(info.Kind);
            this.FWFileName = GetFileName(info.FWFilePath);
            this.FWVersion = info.MainVersion;
            this.FWSubVersion = info.SubVersion;
            this.FWVersionNew = info.NewMainVersion;
            this.FWSubVersionNew = info.NewSubVersion;
            UpdateStatusString();
            UpdateDateTimeString();
        }

        /// <summary>
        /// スケジュール情報(データ部)
        /// </summary>
        public FWUpdateScheduleInfo FWUpdateScheduleInfo
        {
            get { return this.scheduleInfo; }
        }

        /// <summary>
        /// スケジュール固有ID
        /// </summary>
        public long ScheduleID
        {
            get { return this.scheduleInfo.FWUpdateScheduleID; }
        }

        /// <summary>
        /// 対象機器のユニークID
        /// </summary>
        public int UniqueID
        {
            get { return this.scheduleInfo.UniqueID; }
        }

        public FWUpdateScheduleKind.Kind FWUpdateScKind
        {
            get { return this.scheduleInfo.Kind; }
        }

        public FWUpdateScheduleStatus FWUpdateScStatus
        {
            get { return this.scheduleInfo.Status; }
            set
            {
                if (this.SetProperty(ref this.scheduleInfo.Status, value))
                {
                    UpdateStatusString();
                }
            }
        }

        public DateTime StartDateTime
        {
            get { return this.scheduleInfo.StartDate; }
            set
            {
                if (this.SetProperty(ref this.scheduleInfo.StartDate, value))
                {
                    UpdateDateTimeString();
                }
            }
        }

        /// <summary>
        /// 終了日時(未終了はSqlDateTime.MinValue)
        /// </summary>
        public DateTime EndDateTime
        {
            get { return this.scheduleInfo.EndDate; }
            set
            {
                if (this.SetProperty(ref this.scheduleInfo.EndDate, value))
                {
                    UpdateDateTimeString();
                }
            }
        }

        public DateTime StartEstimateDateTime
        {
            get { return this.startEstimateDateTime; }
            set { this.SetProperty(ref this.startEstimateDateTime, value); }
        }

        public DateTime EndEstimateDateTime
        {
            get { return this.endEstimateDateTime; }
            set
            {
                if (this.SetProperty(ref this.endEstimateDateTime, value))
                {
                    UpdateDateTimeString();
                }
            }
        }

        public TimeSpan ProcessingTime
        {
            get { return this.scheduleInfo.ProcessingTime; }
        }

        public string FWFilePath
        {
            get { return this.scheduleInfo.FWFilePath; }
        }

        public long FWLatestUniqueID
        {
            get { return this.scheduleInfo.FWLatestUniqueID; }
        }

        /// <summary>
        /// 実行中かどうか
        /// </summary>
        public bool IsRunning
        {
            get { return this.isRunning; }
            set { this.isRunning = value; }
        }

        /// <summary>
        /// 実行を止めるためのトークン
        /// </summary>
        public CancellationToken CancelToken
        {
            get { return this.cancelTokenSource.Token; }
        }

        /// <summary>
        /// アプリケーション終了による停止かどうか
        /// </summary>
        public bool IsCancelAppExit
        {
            get { return this.isCancelAppExit; }
        }

        /// <summary>
        /// スケジュールの実行を止める
        /// </summary>
        /// <param name="appExit">アプリケーション終了による停止</param>
        public void Cancel(bool appExit)
        {
            this.isCancelAppExit = appExit;
            this.cancelTokenSource.Cancel();
        }

        /// <summary>
        /// 実行中のステータスかどうか
        /// </summary>
        public bool IsFWUpdateScStatusRunning()
        {
            FWUpdateScheduleStatus status = this.FWUpdateScStatus;
            return (status == FWUpdateScheduleStatus.RunningUpload)
                || (status == FWUpdateScheduleStatus.RunningDownload)
                || (status == FWUpdateScheduleStatus.RunningUpdate);
        }

        /// <summary>
        /// 機器情報の変更を反映する
        /// </summary>
        public void UpdateProjectorInformation(NodeItemData node)
        {
            this.RegMethod = node.RegMethod;
            this.Name = node.Name;
            this.Comment = node.Comment;
            this.IpAddress = node.IpAddress;
            this.ProjectorName = node.ProjectorName;
            this.MacAddress = node.MacAddress;
            this.SerialNumber = node.SerialNumber;
            this.ModelNumber = node.ModelNumber;
            this.Parent = node.Parent;
            this.NotifyPropertyChanged("ParentName");
        }

        private void UpdateStatusString()
        {
            this.FWUpdateScStatusString = this.scheduleInfo.Status.ToString();
            this.NotifyPropertyChanged("FWUpdateScStatusString");
        }

        private void UpdateDateTimeString()
        {
            this.StartDateTimeString = this.scheduleInfo.StartDate.ToString(DateTimeFormat);
            // 終了前は終了予測日時を表示する
            DateTime end = (this.scheduleInfo.EndDate != (DateTime)SqlDateTime.MinValue) ? this.scheduleInfo.EndDate : this.endEstimateDateTime;
            this.EndDateTimeString = end.ToString(DateTimeFormat);
            this.NotifyPropertyChanged("StartDateTimeString");
            this.NotifyPropertyChanged("EndDateTimeString");
        }

        private static string GetFileName(string path)
        {
            try
            {
                return System.IO.Path.GetFileName(path);
            }
            catch
            {
                return path;
            }
        }
    }
}
