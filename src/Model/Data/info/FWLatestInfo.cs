/*
 * Holds the request codes and the response details of a latest-firmware lookup, and estimates in
 * seconds how long applying that firmware takes. Each estimate starts from CalcDownloadTime, which
 * divides the file size by a fixed rate, then adds fixed waits and rounds down to whole minutes.
 */
using GaldaLix.Properties;

namespace GaldaLix.Model.Data.info
{
    class FWLatestInfo
    {
        public const long NothingUniqueID = -1;

        public string HeaderCode
        {
            get;
            set;
        }

        public string CustomCode
        {
            get;
            set;
        }

        public long UniqueID = NothingUniqueID;

        public string Response_FileName
        {
            get;
            set;
        }

        public string Response_FileURL
        {
            get;
            set;
        }

        public int Response_FileSize
        {
            get;
            set;
        }

        public string Response_HistoryURL
        {
            get;
            set;
        }

        public int Response_PackageNumber
        {
            get;
            set;
        }

        public string Response_CustomCode
        {
            get;
            set;
        }

        public int Response_UpdateTime
        {
            get;
            set;
        }

        public string Response_HashType
        {
            get;
            set;
        }

        public string Response_HashValue
        {
            get;
            set;
        }

        /// <summary>
        /// Divisor that turns Response_FileSize into a download time in CalcDownloadTime.
        /// </summary>
        private const int DownloadSpeed_1BytePS = 625000;

        public FWLatestInfo() { }

        public FWLatestInfo(string header, string custom)
        {
            HeaderCode = header;
            CustomCode = custom;
        }

        /// <summary>
        /// Integer division truncates: a size of 1,500,000 gives 2, and any size below 625000 gives
        /// 0.
        /// </summary>
        public int CalcDownloadTime()
        {
            return Response_FileSize / DownloadSpeed_1BytePS;
        }

        /// <summary>
        /// Example: size 1,500,000 and UpdateTime 100 give 2 + 120 + 100 = 222; 222 % 60 is 42, so
        /// the result is 180.
        /// </summary>
        public int CalcProcessingTime()
        {
            int procTime = 0;

            // ダウンロード時間
            procTime += CalcDownloadTime();
            // システム＋ネットワーク安定動作待ち
            procTime += 120;
            // アップデート時動作
            procTime += Response_UpdateTime;

            // 1分単位で切り捨て
            return (procTime - procTime % 60);
        }

        /// <summary>
        /// Ignores Response_UpdateTime and adds a fixed 300 instead; for example, size 0 gives 0 +
        /// 300 + 120 = 420, which is already a whole number of minutes.
        /// </summary>
        public int CalcProcessingTimeForSmfFwWebUpdate()
        {
            int procTime = 0;

            // ダウンロード時間
            procTime += CalcDownloadTime();
            // スマートフォルダの待機時間
            procTime += 300;
            // システム＋ネットワーク安定動作待ち
            procTime += 120;

            // 1分単位で切り捨て
            return (procTime - procTime % 60);
        }
    }
}
