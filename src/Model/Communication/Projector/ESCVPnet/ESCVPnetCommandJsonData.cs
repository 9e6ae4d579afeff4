/*
 * Holds the result of parsing a JSON-style command expression: an index that stays -1 when none
 * was given, and the parsed members as untyped objects, excluding Param.
 */
using System;
using System.Collections.Generic;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// JSON形式記述式パース結果格納用クラス
    /// </summary>
    public class ESCVPnetCommandJsonData
    {
        /// <summary>
        /// 指定なしの場合は-1を保持する
        /// </summary>
        public int Index = -1;

        /// <summary>
        /// パース結果(Paramは含まない)
        /// </summary>
        public List<object> Members = new List<object>();

        public ESCVPnetCommandJsonData()
        {
            Index = -1;
            Members.Clear();
        }
    }
}
