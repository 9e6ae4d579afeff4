using System.Windows.Controls;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// 入力制限付きTextBoxの基底（IllegalCharTextBox / IllegalCharSpaceTextBox の添付プロパティの所有型）
    /// </summary>
    class CustomTextBox : TextBox
    {
    }
}
