using System;

namespace GaldaLix.Model.Communication.Projector.PJLink
{
    /// <summary>
    /// 入力切替クラス( Input change module )
    /// </summary>
    public class PJLinkInputSource
    {
        #region 列挙型
        /// <summary>
        /// Type of input source
        /// </summary>
        public enum SourceKind
        {
            /// <summary>
            /// Null on this class
            /// </summary>
            Null = 0,

            /// <summary>
            /// RGB Input
            /// </summary>
            RGB = 1,

            /// <summary>
            /// Video Input
            /// </summary>
            VIDEO = 2,

            /// <summary>
            /// Digital input
            /// </summary>
            DIGITAL = 3,

            /// <summary>
            /// Storage input
            /// </summary>
            STORAGE = 4,

            /// <summary>
            /// Network Input
            /// </summary>
            NETWORK = 5,

            /// <summary>
            /// Internal input
            /// </summary>
            INTERNAL = 6
        }

        #endregion

        /// <summary>
        /// 接続可能なプロジェクタの入力ソース データ種別
        /// </summary>
        public SourceKind kind;

        /// <summary>
        /// 接続可能なプロジェクタの入力ソース 端子番号
        /// </summary>
        public string source = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PJLinkInputSource()
        {
            Init();
        }

        /// <summary>
        /// フィールド変数を初期化する
        /// </summary>
        public void Init()
        {
            kind = SourceKind.Null;
            source = string.Empty;
        }

        /// <summary>
        /// 入力種別文字を元に 入力種別enumを返します。
        /// </summary>
        /// <param name="inputType">入力種別文字</param>
        /// <returns>PJLINK入力種別enum</returns>
        public static SourceKind Parse(char inputType)
        {
            SourceKind source = SourceKind.Null;

            switch (inputType)
            {
                case '1':
                    source = SourceKind.RGB;
                    break;

                case '2':
                    source = SourceKind.VIDEO;
                    break;

                case '3':
                    source = SourceKind.DIGITAL;
                    break;

                case '4':
                    source = SourceKind.STORAGE;
                    break;

                case '5':
                    source = SourceKind.NETWORK;
                    break;

                case '6':
                    source = SourceKind.INTERNAL;
                    break;
            }

            return source;
        }
    }
}
