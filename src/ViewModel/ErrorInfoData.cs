/*
 * Packages an error level, a numeric priority and a message into one object. The static factories
 * choose the level and shift the caller's number into a band for that level: Abnormal keeps errNo,
 * Processing adds 50, Warning adds 100 and Notify adds 200, so Warning(3, text) gets priority 103.
 */
namespace GaldaLix.ViewModel
{
    public class ErrorInfoData
    {
        private ErrorLevel.Level Level { get; set; }
        private int Priority { get; set; }
        private string Information { get; set; }


        public ErrorInfoData(ErrorLevel.Level level, int priority, string information)
        {
            this.Level = level;
            this.Priority = priority;
            this.Information = information;
        }

        // ReSharper disable InconsistentNaming
        public static ErrorInfoData Abnormal(int errNo, string errData)
        // ReSharper restore InconsistentNaming
        {
            // Abnormal uses the number unchanged, so its band starts at zero. The bands stay apart
            // only while errNo is between 0 and 49; for example, Abnormal(60) and Processing(10)
            // both give priority 60.
            int priority = (errNo);
            return new ErrorInfoData(ErrorLevel.Level.Abnormal, priority, errData);
        }

        // ReSharper disable InconsistentNaming
        public static ErrorInfoData Warning(int errNo, string errData)
        // ReSharper restore InconsistentNaming
        {
            int priority = (100 + errNo);
            return new ErrorInfoData(ErrorLevel.Level.Warning, priority, errData);
        }

        // ReSharper disable InconsistentNaming
        public static ErrorInfoData Notify(int errNo, string errData)
        // ReSharper restore InconsistentNaming
        {
            int priority = (200 + errNo);
            return new ErrorInfoData(ErrorLevel.Level.Notify, priority, errData);
        }

        // ReSharper disable InconsistentNaming
        public static ErrorInfoData Processing(int errNo, string errData)
        // ReSharper restore InconsistentNaming
        {
            int priority = (50 + errNo);
            return new ErrorInfoData(ErrorLevel.Level.Processing, priority, errData);
        }

    }
}
