using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.MB.Data
{
    /// <summary>
    /// 配信する1画面分の情報(画像ファイル、または文字列と文字情報)
    /// </summary>
    internal class MBSendDataInfo
    {
        public MBKind Kind = MBKind.File;

        /// <summary>File/Dir:画像ファイルのパス Text:表示する文字列</summary>
        public string String = "";

        public MBTextInfo textInfo = new MBTextInfo();

        public void Copy(MBSendDataInfo info)
        {
            Kind = info.Kind;
            String = info.String;
            textInfo = new MBTextInfo();
            textInfo.Copy(ref info.textInfo);
        }

        public bool IsSame(MBSendDataInfo info)
        {
            return info != null && Kind == info.Kind && String == info.String && textInfo.CompareTo(ref info.textInfo) == 0;
        }
    }
}
