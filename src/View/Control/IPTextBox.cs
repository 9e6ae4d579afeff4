using System.Windows.Controls;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// IPアドレス入力用TextBox（NumTextBox のフォーカス時全選択プロパティの所有型）
    /// </summary>
    class IPTextBox : TextBox
    {
    }
}
