namespace GaldaLix.ViewModel
{
    /// <summary>
    /// 表示用のエラーレベル。値が小さいほど重大（NodeItemData の集約は小さい値を採る）。
    /// エラー履歴テーブルの ErrorLevel 列にも同じ値が入る
    /// （ErrorInfoSourceESCVPnet.ErrorLevel と ErrorInfo.ErrorLevel が同じ値を持つ）。
    /// </summary>
    public static class ErrorLevel
    {
        public enum Level : int
        {
            Abnormal = 0,
            Processing = 1,
            Warning = 2,
            Notify = 3,
            Normal = 4,
        }

        // エラーレベルの表示文字列
        public static string ErrorLevelString(Level level)
        {
            switch (level)
            {
                case Level.Abnormal:
                    return Properties.Resources.LOC_ABNORMAL;
                case Level.Warning:
                    return Properties.Resources.LOC_WARNING;
                case Level.Notify:
                    return Properties.Resources.LOC_NOTIFY;
                case Level.Normal:
                    return Properties.Resources.LOC_NORMAL;
                default:
                    // 処理中は履歴に残らないレベルのため文字列なし
                    return string.Empty;
            }
        }
    }
}
