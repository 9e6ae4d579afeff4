using System;

namespace GaldaLix.Model.Communication.Projector.PJLink
{
    public class PJLinkPowerStatus
    {
        #region 列挙型
        /// <summary>
        /// PowerStatus ( Status with the power status inquiry command )
        /// </summary>
        public enum PowerStatus
        {
            /// <summary>
            /// 不明
            /// </summary>
            Null = -1,

            /// <summary>
            /// 電源OFF
            /// </summary>
            PowerOFF = 0,

            /// <summary>
            /// 電源ON
            /// </summary>
            PowerON,

            /// <summary>
            /// 冷却中
            /// </summary>
            Cooling,

            /// <summary>
            /// ウォームアップ中
            /// </summary>
            WarmUp
        }
        #endregion

        /// <summary>
        /// PowerStatus
        /// </summary>
        /// <param name="param">[i ] PowerStatus param</param>
        /// <param name="resultStatus">[o ] Parse Result POWR_STATUS enum</param>
        public static bool ParseCommand(string param, ref PowerStatus resultStatus)
        {
            bool tf = true;

            try
            {
                int state;
                tf = int.TryParse(param, out state);
                if (!tf)
                {
#if DEBUG
                    Console.WriteLine("!!PJLinkPowerStatus.ParseCommand can not parse to int param: " + param);
#endif
                    resultStatus = PowerStatus.Null;
                    return tf;
                }

                if ((0 <= state) && (state <= 3))
                {
                    resultStatus = (PowerStatus)state;
                }
                else
                {
#if DEBUG
                    Console.WriteLine("!!PJLinkPowerStatus.ParseCommand unexpected state: " + state.ToString());
#endif
                    resultStatus = PowerStatus.Null;
                }
            }
            catch (Exception e)
            {
#if DEBUG
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.StackTrace);
#endif
                tf = false;
                resultStatus = PowerStatus.Null;
            }

            return tf;
        }
    }
}
