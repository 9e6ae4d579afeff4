/*
 * Carries the version fields that FWInfo cuts out of a firmware comment, plus a type string,
 * together with a list position and a unique ID whose -1 default means no list item. The
 * constructor and Init set every string to empty and both indexes to -1, so a fresh object never
 * holds null strings. Copy overwrites every field from another instance.
 */
namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// 情報構造体
    /// </summary>
    public class PJVersionData
    {
        /// <summary>
        /// List項目なしを表す値(固定)
        /// </summary>
        public const int NothingItemIndex = -1;

       #region プロパティ
       public string Type {
           get;
           set;
       }
       public string Series {
           get;
           set;
       }
       public string Model {
           get;
           set;
       }
       public string Destination {
           get;
           set;
       }
       public string EModel {
           get;
           set;
       }
       public string Revision {
           get;
           set;
       }
       /// <summary>
       /// Filled only for IML4 parts and non-config Ontario main parts; empty otherwise.
       /// </summary>
       public string PackageNumber {
           get;
           set;
       }
       public string CustomCode {
           get;
           set;
       }
        #endregion
       /// <summary>
		/// PJData情報のリスト項目位置情報(GUI専用)
		/// </summary>
        public int ItemIndex = PJVersionData.NothingItemIndex;

        /// <summary>
        /// PJData情報のユニークID(GUI専用)
        /// </summary>
        public int UniqueID = PJVersionData.NothingItemIndex;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PJVersionData()
        {
            Init();
        }

        /// <summary>
        /// 全変数を初期化する
        /// </summary>
        public void Init()
        {
            this.ItemIndex = PJVersionData.NothingItemIndex;
            this.UniqueID = PJVersionData.NothingItemIndex;
            this.Type = string.Empty;
            this.Series = string.Empty;
            this.Model = string.Empty;
            this.Destination = string.Empty;
            this.EModel = string.Empty;
            this.Revision = string.Empty;
            this.PackageNumber = string.Empty;
            this.CustomCode = string.Empty;
        }

        /// <summary>
        /// 保存データからの復元用
        /// </summary>
        /// <param name="pjversiondata"></param>
        public void Copy(ref PJVersionData pjversiondata)
        {
            // Copies ints and string references one by one; a null source throws on its first read
            // and the exception is discarded, leaving this instance unchanged.
            try
            {
                this.ItemIndex = pjversiondata.ItemIndex;
                this.UniqueID = pjversiondata.UniqueID;
                this.Type = pjversiondata.Type;
                this.Series = pjversiondata.Series;
                this.Model = pjversiondata.Model;
                this.Destination = pjversiondata.Destination;
                this.EModel = pjversiondata.EModel;
                this.Revision = pjversiondata.Revision;
                this.PackageNumber = pjversiondata.PackageNumber;
                this.CustomCode = pjversiondata.CustomCode;
            }
            catch
            {
            }
        }
    }
}
