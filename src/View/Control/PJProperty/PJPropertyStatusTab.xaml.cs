using System.Windows;
using System.Windows.Controls;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// プロジェクタープロパティ 状態情報タブ
    /// The projector's current state as the monitoring keeps it (power, A/V mute, input, light-source hours,
    /// temperatures, present errors), bound to the registered node so that it follows each poll.
    /// </summary>
    public partial class PJPropertyStatusTab : UserControl
    {
        public PJPropertyStatusTab()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PJPropertyWindow window = Window.GetWindow(this) as PJPropertyWindow;
            if (window != null)
            {
                this.DataContext = window.NodeItemOriginal;
            }
        }

        /// <summary>画面を閉じる時の後処理</summary>
        public void Closed()
        {
            this.DataContext = null;
        }
    }
}
