// Stand-in for the Extended WPF Toolkit's TimePicker (Xceed.Wpf.Toolkit, not served as a package).
// A text box that holds a time of day: the text is parsed into Value (DateTime?) with the
// current culture, Value is shown back in FormatString ("HH:mm" by default), and ValueChanged
// is raised whenever Value changes. No drop-down list of times.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.Zoombox")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(DateTime?), typeof(TimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register(nameof(FormatString), typeof(string), typeof(TimePicker),
                new PropertyMetadata("HH:mm", (d, e) => ((TimePicker)d).ShowValue()));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(ValueChanged), RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<object>), typeof(TimePicker));

        private bool showing;

        public DateTime? Value
        {
            get { return (DateTime?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public string FormatString
        {
            get { return (string)this.GetValue(FormatStringProperty); }
            set { this.SetValue(FormatStringProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (TimePicker)d;
            picker.ShowValue();
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private void ShowValue()
        {
            this.showing = true;
            this.Text = this.Value.HasValue ? this.Value.Value.ToString(this.FormatString, CultureInfo.CurrentCulture) : string.Empty;
            this.showing = false;
        }

        // 入力文字列を時刻として確定する（解釈できない場合は元の値を表示し直す）
        private void CommitText()
        {
            if (this.showing)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(this.Text))
            {
                this.Value = null;
                return;
            }
            DateTime parsed;
            if (DateTime.TryParseExact(this.Text.Trim(), this.FormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed)
                || DateTime.TryParse(this.Text.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
            {
                DateTime date = this.Value ?? DateTime.Today;
                this.Value = date.Date.Add(parsed.TimeOfDay);
            }
            else
            {
                this.ShowValue();
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            this.CommitText();
            base.OnLostKeyboardFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.CommitText();
            }
            base.OnKeyDown(e);
        }
    }
}
