namespace GaldaLix.Model.Communication.Projector.PJLink
{
    /// <summary>
    /// エラー状態照会(ERST)の応答: ファン、ランプ、温度、カバー、フィルター、その他の6桁
    /// (0:正常 1:警告 2:異常)
    /// </summary>
    public class PJLinkErrorStatus
    {
        public enum Status
        {
            Normal = 0,
            Warning = 1,
            Abnormal = 2,
        }

        public Status Fun = Status.Normal;
        public Status Lamp = Status.Normal;
        public Status Temp = Status.Normal;
        public Status Cover = Status.Normal;
        public Status Filter = Status.Normal;
        public Status Other = Status.Normal;

        /// <summary>
        /// ERST応答パラメータをパースする
        /// </summary>
        /// <param name="param">6桁のパラメータ</param>
        /// <param name="result">パース結果</param>
        /// <returns>true:成功／false:失敗(ERRxを含む)</returns>
        public static bool ParseErrorStatus(string param, ref PJLinkErrorStatus result)
        {
            if (param == null || param.Length != 6)
            {
                return false;
            }
            Status[] values = new Status[6];
            for (int i = 0; i < 6; i++)
            {
                if (param[i] < '0' || '2' < param[i])
                {
                    return false;
                }
                values[i] = (Status)(param[i] - '0');
            }
            result.Fun = values[0];
            result.Lamp = values[1];
            result.Temp = values[2];
            result.Cover = values[3];
            result.Filter = values[4];
            result.Other = values[5];
            return true;
        }
    }
}
