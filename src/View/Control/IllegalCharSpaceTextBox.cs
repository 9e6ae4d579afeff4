/*
 * Adds an attached bool property that cleans a TextBox after every change when set true. It first
 * strips leading whitespace, then removes backslash, slash, colon, asterisk, question mark, double
 * quote, angle brackets and vertical bar, and moves the caret back by the number of removed
 * characters that sat before it. The change callback attaches or detaches the TextChanged handler,
 * and that handler queues the actual cleanup on the control's dispatcher.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using static GaldaLix.Common.Tools;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// 使用不可文字・先頭空白禁止TextBox
    /// </summary>
    class IllegalCharSpaceTextBox : CustomTextBox
    {
        /// <summary>
        /// 添付プロパティ
        /// </summary>
        public static readonly DependencyProperty IsIllegalCharSpace =
            DependencyProperty.RegisterAttached(
                "IsIllegalCharSpace",
                typeof(bool),
                typeof(CustomTextBox),
                new UIPropertyMetadata(false, IsIllegalCharSpaceChanged));

        [AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.TextBox))]
        public static bool GetIsIllegalCharSpace(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsIllegalCharSpace);
        }

        [AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.TextBox))]
        public static void SetIsIllegalCharSpace(DependencyObject obj, bool value)
        {
            obj.SetValue(IsIllegalCharSpace, value);
        }

        /// <summary>
        /// プロパティを指定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void IsIllegalCharSpaceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The property can be set on any DependencyObject, but only TextBox instances get the
            // behavior.
            var tb = sender as TextBox;
            if (tb == null) return;

            try
            {
                // Removing first keeps the handler attached at most once when the property is set
                // true repeatedly, and leaves it detached when the property is set false.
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
                if (tb.Text.Length <= 0) return;

                // The cleanup runs later on the UI thread, after the current text change has been
                // handled, instead of rewriting Text inside its own TextChanged event.
                tb.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // 先頭の空白を削除
                    tb.Text = Regex.Replace(tb.Text, @"^[\s\t]+", "");

                    // Text made only of whitespace is now empty, so there is nothing left to
                    // filter.
                    if (tb.Text.Length <= 0) return;

                    int caretIndex = tb.SelectionStart;

                    // 正規表現で入力禁止文字を取得
                    string pattern = @"[\\/:*?\u0022<>|]";

                    // 入力禁止文字が存在するかをチェック
                    if (Regex.IsMatch(tb.Text, pattern))
                    {
                        // The count comes from the text before removal: for "ab:c|" with the caret
                        // at 5, two forbidden characters precede it, so the caret becomes 3 in
                        // "abc".
                        caretIndex -= Regex.Matches(tb.Text.Substring(0, caretIndex), pattern).Count;
                        tb.Text = Regex.Replace(tb.Text, pattern, "");
                    }

                    tb.SelectionStart = caretIndex;

                }), null);
            }
            catch (Exception e1)
            {
                // Only errors raised while queuing land here; the queued action runs later,
                // outside this try block.
                DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW,
                            GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("Exception Error!!({0}).", e1.ToString()),
                            MethodInfo.GetCurrentMethod().Name);
            }
        }
    }
}
