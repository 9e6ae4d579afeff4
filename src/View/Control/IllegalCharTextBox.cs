/*
 * Adds an attached bool property that, when set true on a TextBox, removes backslash, slash,
 * colon, asterisk, question mark, double quote, angle brackets and vertical bar after every text
 * change. The caret stays next to the same remaining character. The change callback attaches or
 * detaches the TextChanged handler, and the handler defers the removal to the control's
 * dispatcher. Unlike the leading-space variant, this one leaves leading whitespace alone.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using static GaldaLix.Common.Tools;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// 使用不可文字禁止TextBox
    /// キー入力、キーダウン、キーアップ、
    /// ドラッグ、ドロップ、カット、コピー、ペースト、右クリック
    /// </summary>
    class IllegalCharTextBox : CustomTextBox
    {
        /// <summary>
        /// 添付プロパティ
        /// </summary>
        public static readonly DependencyProperty IsIllegalChar =
            DependencyProperty.RegisterAttached(
                "IsIllegalChar",
                typeof(bool),
                typeof(CustomTextBox),
                new UIPropertyMetadata(false, IsIllegalCharChanged));

        /// <summary>
        /// The attribute limits designer listing to TextBox, and this getter and the setter below
        /// are the accessors XAML uses for the attached property.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.TextBox))]
        public static bool GetIsIllegalChar(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsIllegalChar);
        }

        [AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.TextBox))]
        public static void SetIsIllegalChar(DependencyObject obj, bool value)
        {
            obj.SetValue(IsIllegalChar, value);
        }
        /// <summary>
        /// プロパティを指定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void IsIllegalCharChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Set on anything other than a TextBox, the property has no effect.
            var tb = sender as TextBox;
            if (tb == null) return;

            try
            {
                // Detaching first means repeated true values never stack the handler, and a false
                // value leaves it removed.
                tb.TextChanged -= OnTextChanged;
                if ((bool)e.NewValue)
                {
                    tb.TextChanged += OnTextChanged;
                }
            }
            catch (Exception e1)
            {
                DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW,
                            GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("Exception Error!!({0}).", e1.ToString()),
                            MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// テキストが変更された時に呼ばれるイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var tb = sender as TextBox;
                if (tb == null) return;

                // 文字数が 0 以下ならなにもしない
                if (System.Linq.Enumerable.Count<char>(tb.Text) <= 0) return;

                //テキストが変更された時に呼ばれるイベントハンドラ
                tb.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Checked again because the text may have been cleared between queuing and
                    // running the action.
                    if (tb.Text.Length <= 0) return;

                    int caretIndex = tb.SelectionStart;

                    // 正規表現で入力禁止文字を取得
                    string pattern = @"[\\/:*?\u0022<>|]";

                    // 入力禁止文字が存在するかをチェック
                    if (Regex.IsMatch(tb.Text, pattern))
                    {
                        // The count comes from the text before the removal: for "a*b?" with the
                        // caret at 4, two matches precede it, so the caret ends at 2 in "ab".
                        int removedBeforeCaret = Regex.Matches(tb.Text.Substring(0, caretIndex), pattern).Count;
                        tb.Text = Regex.Replace(tb.Text, pattern, "");
                        if (caretIndex > 0)
                        {
                            caretIndex -= removedBeforeCaret;
                        }
                    }

                    // Putting the caret back places it after the same kept character it followed
                    // before the removal.
                    tb.SelectionStart = caretIndex;

                }), null);
            }
            catch (Exception e1)
            {
                // Exceptions inside the queued action are not caught here, since it runs after
                // this method returns.
                DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW,
                            GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("Exception Error!!({0}).", e1.ToString()),
                            MethodInfo.GetCurrentMethod().Name);
            }
        }
    }
}
