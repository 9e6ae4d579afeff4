using System.Windows;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// 長押し（タッチ）イベントの引数
    /// </summary>
    public class LongTouchEventArgs : RoutedEventArgs
    {
        public LongTouchEventArgs()
        {
        }

        public LongTouchEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
