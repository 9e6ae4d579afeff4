/*
 * Holds an SMF firmware model, version and custom code taken from comment text, along with a list
 * position and unique ID that default to -1 to mean no list item. Init resets the strings to empty
 * and both indexes to -1, and Copy overwrites all five fields from another instance.
 */
namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// 情報構造体
    /// </summary>
    public class SMFVersionData
    {
        /// <summary>
        /// List項目なしを表す値(固定)
        /// </summary>
        public const int NothingItemIndex = -1;

        /// <summary>
        /// 型番(Comment内容)
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// バージョン(Comment内容)
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// カスタムコード(Comment内容)
        /// </summary>
        public string CustomCode { get; set; }

        /// <summary>
        /// SMFFWFileInfo情報のリスト項目位置情報(GUI専用)
        /// </summary>
        public int ItemIndex = SMFVersionData.NothingItemIndex;

        /// <summary>
        /// SMFFWFileInfo情報のユニークID(GUI専用)
        /// </summary>
        public int UniqueID = SMFVersionData.NothingItemIndex;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SMFVersionData()
        {
            Init();
        }

        /// <summary>
        /// 全変数を初期化する
        /// </summary>
        public void Init()
        {
            this.ItemIndex = SMFVersionData.NothingItemIndex;
            this.UniqueID = SMFVersionData.NothingItemIndex;
            this.Model = string.Empty;
            this.Version = string.Empty;
            this.CustomCode = string.Empty;
        }

        /// <summary>
        /// 保存データからの復元用
        /// </summary>
        /// <param name="smfversiondata"></param>
        public void Copy(ref SMFVersionData smfversiondata)
        {
            // A null source throws on its first read and the catch discards it, so nothing is
            // copied; otherwise the string references are shared with the source.
            try
            {
                this.ItemIndex = smfversiondata.ItemIndex;
                this.UniqueID = smfversiondata.UniqueID;
                this.Model = smfversiondata.Model;
                this.Version = smfversiondata.Version;
                this.CustomCode = smfversiondata.CustomCode;
            }
            catch
            {
            }
        }
    }
}
