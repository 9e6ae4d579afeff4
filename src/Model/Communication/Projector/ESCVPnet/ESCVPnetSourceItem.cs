/*
 * Pairs the string used to select a projector input source with the name the projector reports for
 * it, and derives a display name and a slot flag from that reported name each time they are read.
 */
using System;
using System.Linq;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>    
    /// プロジェクター情報取得コマンド用指定可能な入力源
    /// </summary>
    /// <remarks>
    /// 以下はAPI文書準拠の1行コメント
    /// 指定可能な入力源はプロジェクターごとに異なります
    /// </remarks>
    public class ESCVPnetSourceItem
    {
        /// <summary>
        /// 入力源の指定用文字列
        /// </summary>
        public String Param = String.Empty;

        /// <summary>
        /// プロジェクターに表示される入力源の名称
        /// </summary>
        /// <remarks>
        /// - プロジェクター側の出力をそのまま格納
        /// - GaldaLix表示用要求に応じて強制編集して使うのでViewとすぐ使えるようにしておく
        /// </remarks>
        public String OrgName = String.Empty;

        public bool IsSlotSource
        {
            get
            {
                // The name is uppercased first, so a name such as "Slot1" also counts as a slot
                // source.
                return OrgName.ToUpper().Contains("SLOT");
            }
        }

        public String Name
        {
            get
            {
                // Each caret becomes a space, so a reported name of "HDMI^1" displays as "HDMI 1".
                string tmp = OrgName.Replace("^", " ");
                return tmp;
            }
        }

        public ESCVPnetSourceItem(String param, String orgName)
        {
            Param = param;
            OrgName = orgName;
        }
    }
}
