/*
 * A toggle button that opens its DropDownContextMenu below itself when clicked, with a pressed
 * state that mirrors whether that menu is open.
 */
using System.Windows;
using System.Windows.Controls;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// ドロップダウンボタン
    /// </summary>
    public sealed class DropDownMenuButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public static readonly DependencyProperty DropDownContextMenuProperty = DependencyProperty.Register("DropDownContextMenu", typeof(ContextMenu), typeof(DropDownMenuButton), new UIPropertyMetadata(null));
        public DropDownMenuButton()
        {
            // Binding IsChecked to the menu's IsOpen keeps the button checked exactly while the
            // menu is open, including when the menu closes by itself.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("DropDownContextMenu.IsOpen");
            binding.Source = this;
            SetBinding(IsCheckedProperty, binding);
        }
        public ContextMenu DropDownContextMenu
        {
            get
            {
                return GetValue(DropDownContextMenuProperty) as ContextMenu;
            }
            set
            {
                SetValue(DropDownContextMenuProperty, value);
            }
        }
        protected override void OnClick()
        {
            // Without a menu the click does nothing; base.OnClick is never called, so IsChecked
            // changes only through the binding and no Click event is raised.
            if (DropDownContextMenu == null) return;

            DropDownContextMenu.PlacementTarget = this;
            DropDownContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            DropDownContextMenu.IsOpen = !DropDownContextMenu.IsOpen;
        }
    }
}
