/*
 * Adds two attached bool properties for TextBox controls. IsNumeric hooks TextChanged so that,
 * after each edit, a queued dispatcher action strips every non-digit character and moves the caret
 * back by the number stripped before it. It also limits the box to one line.
 * NtbEnableFocusSelectAll hooks GotFocus so that an enabled box selects all its text when it
 * receives focus. Each change callback detaches its handlers before reattaching them, so a handler
 * is never attached twice.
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
    /// 数字のみTextBox
    /// キー入力、キーダウン、キーアップ、
    /// ドラッグ、ドロップ、カット、コピー、ペースト、右クリック
    /// </summary>
    class NumTextBox : TextBox
    {
        /// <summary>
        /// 添付プロパティ
        /// </summary>
        public static readonly DependencyProperty IsNumericProperty =
            DependencyProperty.RegisterAttached(
                "IsNumeric",
                typeof(bool),
                typeof(NumTextBox),
                new UIPropertyMetadata(false, IsNumericChanged));

        /// <summary>
        /// The getter and setter are the accessors XAML uses for IsNumeric, and the attribute lists
        /// the property in designers only for TextBox.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetIsNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetIsNumeric(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericProperty, value);
        }
        /// <summary>
        /// プロパティを指定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void IsNumericChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-TextBox targets are ignored.
            var tb = sender as TextBox;
            if (tb == null) return;

            try
            {
                // Detaching before attaching keeps at most one TextChanged subscription per box.
                tb.TextChanged -= OnTextChanged;
                if ((bool)e.NewValue)
                {
                    tb.TextChanged += OnTextChanged;
                }

                // Applied whenever the property changes, for both true and false values.
                tb.MaxLines = 1;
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
                    //「Empty」が入力された場合は「０」を設定
                    if (string.IsNullOrEmpty(tb.Text))
                    {
                        // Only reached when the text was non-empty when the action was queued but
                        // empty when it runs; the box then shows 0 instead of nothing.
                        tb.Text = "0";
                    }
                    // カーソルの位置を取得
                    int caretIndex = tb.SelectionStart;

                    // カーソルの位置が0以下なら何もしない
                    if (caretIndex <= 0) return;

                    // 正規表現で数字以外の文字を取得
                    string pattern = @"[^0-9]";

                    // カーソルの移動が必要かどうかのチェック
                    if (Regex.IsMatch(tb.Text, pattern))
                    {
                        // Reached only with the caret past position 0, because at 0 the action has
                        // already returned and the text stays as typed. For "1a2b" with the caret
                        // at 4, two non-digits precede it, so the caret becomes 2 in "12".
                        caretIndex -= Regex.Matches(tb.Text.Substring(0, caretIndex), pattern).Count;
                    }

                    // 数字以外の文字を空文字に置き換える
                    tb.Text = Regex.Replace(tb.Text, pattern, "");

                    // カーソルの位置を反映
                    tb.SelectionStart = caretIndex;
                }), null);
            }
            catch (Exception e1)
            {
                // Errors are logged rather than rethrown; errors in the queued action occur later
                // and are not caught here.
                DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW,
                            GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("Exception Error!!({0}).", e1.ToString()),
                            MethodInfo.GetCurrentMethod().Name);
            }
           
        }

        /// <summary>
        /// 添付プロパティ
        /// </summary>
        public static readonly DependencyProperty NtbEnableFocusSelectAllProperty =
            DependencyProperty.RegisterAttached(
                "NtbEnableFocusSelectAll",
                typeof(bool),
                typeof(IPTextBox),
                new UIPropertyMetadata(false, OnPropertyChangedNtbEnableFocusSelectAll));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetNtbEnableFocusSelectAll(DependencyObject obj)
        {
            return (bool)obj.GetValue(NtbEnableFocusSelectAllProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetNtbEnableFocusSelectAll(DependencyObject obj, bool value)
        {
            obj.SetValue(NtbEnableFocusSelectAllProperty, value);
        }

        /// <summary>
        /// Attaches the focus handlers when the value becomes true and leaves them detached when it
        /// becomes false.
        /// </summary>
        private static void OnPropertyChangedNtbEnableFocusSelectAll(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null) return;

            try
            {
                bool isSelectTextOnFocus = (bool)e.NewValue;

                // Both handlers are removed first so that setting true again does not add
                // duplicates.
                tb.GotFocus -= OnGotFocus;
                tb.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;

                if (isSelectTextOnFocus)
                {
                    tb.GotFocus += OnGotFocus;
                    tb.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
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
        /// Selecting everything on focus lets typed input replace the whole value at once.
        /// </summary>
        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            // Disabled boxes keep their current selection.
            if (tb.IsEnabled == true)
            {
                tb.SelectAll();
            }
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

    }
}
