/*
 * Removes a window's minimize or maximize title-bar button by clearing the matching bit in its
 * Win32 window style. The window handle exists only once the window's source has been created, so
 * these helpers must be called from SourceInitialized or later. Any exception is swallowed, and
 * the window then keeps its buttons.
 */
using GaldaLix.Common;
using System.Windows;
using System.Windows.Interop;

namespace GaldaLix.View.Common
{
    class WindowBase
    {
        /// <summary>
        /// Reads the current style and writes it back without WS_MINIMIZEBOX. ANDing with the
        /// inverted flag keeps every other style bit as it was.
        /// </summary>
        public static void HideSystemButtonMinimize(Window window)
        {
            try
            {
                //ウィンドウハンドルを取得
                System.IntPtr handle = new WindowInteropHelper(window).Handle;
                //ウィンドウスタイルを取得
                int styles = Win32API.GetWindowLong(handle, Win32API.GWL_STYLE);

                //「WS_MINIMIZEBOX」属性を取り外す
                Win32API.SetWindowLong(handle, Win32API.GWL_STYLE, styles & (~Win32API.WS_MINIMIZEBOX));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same steps as HideSystemButtonMinimize, but clears WS_MAXIMIZEBOX, so the two helpers
        /// can be combined in either order.
        /// </summary>
        public static void HideSystemButtonMaximize(Window window)
        {
            try
            {
                //ウィンドウハンドルを取得
                System.IntPtr handle = new WindowInteropHelper(window).Handle;
                //ウィンドウスタイルを取得
                int styles = Win32API.GetWindowLong(handle, Win32API.GWL_STYLE);

                //「WS_MAXIMIZEBOX」属性を取り外す
                Win32API.SetWindowLong(handle, Win32API.GWL_STYLE, styles & (~Win32API.WS_MAXIMIZEBOX));
            }
            catch
            {
            }
        }
    }
}
