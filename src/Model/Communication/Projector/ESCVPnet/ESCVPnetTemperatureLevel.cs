using System;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// プロジェクターの温度レベル通知
    /// </summary>
    public class ESCVPnetTemperatureLevel
    {
        /// <summary>
        /// 温度ステータス Param4
        /// </summary>
        /// <param name="param"></param>
        /// <param name="resultLevel"></param>
        /// <returns></returns>
        public static bool ParseCommand(String param,ref TempLevel resultLevel)
        {
            bool ret = true;
            if (param.Equals("T1")) { resultLevel = TempLevel.Level1; return ret; }
            if (param.Equals("T2")) { resultLevel = TempLevel.Level2; return ret; }
            if (param.Equals("T3")) { resultLevel = TempLevel.Level3; return ret; }
            if (param.Equals("T4")) { resultLevel = TempLevel.Level4; return ret; }
            if (param.Equals("T5")) { resultLevel = TempLevel.Level5; return ret; }

            // 認識できない場合はNullとする
            resultLevel = TempLevel.Null;
            return ret;
        }

        /// <summary>
        /// プロジェクター温度レベル
        /// </summary>
        public enum TempLevel
        {
            /// <summary>
            /// 値不明
            /// </summary>
            Null,
            /// <summary>
            /// レベル1				
            /// </summary>
            Level1,
            /// <summary>
            /// レベル2
            /// </summary>
            Level2,
            /// <summary>
            /// レベル3
            /// </summary>
            Level3,
            /// <summary>
            /// レベル4
            /// </summary>
            Level4,
            /// <summary>
            /// レベル5
            /// </summary>
            Level5
        };
    }
}
