/*
 * Holds the logging enums plus Win32 constants and User32 imports for working with a window
 * handle. LOG_LEVEL and LOG_TYPE are what Tools.DebugLog and its overloads take to grade and route
 * messages. DefineWindowProc keeps message, system-command and key codes for comparing incoming
 * window messages. Win32API pairs style bits with GetWindowLong, SetWindowLong and SetWindowPos,
 * so a window's style can be read, changed and then reapplied.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Interop;

namespace GaldaLix.Common
{
    internal enum LOG_LEVEL
    {
        LOG_LEVEL_NOTIHNG,
        LOG_LEVEL_ERROR,
        LOG_LEVEL_INFO,
        LOG_LEVEL_TRACE,
    }

    internal enum LOG_TYPE
    {
        LOG_TYPE_APPLICATION,
        LOG_TYPE_VIEW,
        LOG_TYPE_COMMU_COMMON,
        LOG_TYPE_COMMU_MODEL,
        LOG_TYPE_COMMU_MB,
        LOG_TYPE_COMMU_DATA,
        LOG_TYPE_COMMU_PROJECTOR,
        LOG_TYPE_SCHEDULE,
        LOG_TYPE_MAIL,
        LOG_TYPE_SCHEDULE_FWUPDATE,
        LOG_TYPE_COMMU_UPDATESVR,
        LOG_TYPE_IMPORT,
        LOG_TYPE_MKSC,
        LOG_TYPE_DB,
    }

    public class DefineWindowProc
    {
        public const Int32 WM_SYSKEYDOWN = 0x0104;
        public const Int32 WM_KEYDOWN = 0x0100;
        public const Int32 SYSCOMMAND = 0x0112;
        public const Int32 SC_MOVE = 0xF010;
        public const Int32 SC_CLOSE = 0xF060;
        public const Int32 SC_MINIMIZE = 0xF020;
        public const Int32 SC_RESTORE = 0xF120;
        public const Int32 WINDOWPOSCHANGING = 0x0046;
        /// <summary>
        /// WM_SYSCOMMAND's wParam uses its low four bits internally, so AND it with this mask
        /// before comparing it to the SC_ values; for example, 0xF012 &amp; 0xFFF0 gives SC_MOVE.
        /// </summary>
        public const Int32 SYSCOMMAND_MASK = 0xFFF0;
        public const Int32 VK_F4 = 0x73;
        public const Int32 VK_ESCAPE = 0x1B;
    }

    internal static class Win32API
    {
        private const String DLL_NAME = "User32.dll";

        /// <summary>
        /// Indexes for GetWindowLong and SetWindowLong: -16 selects the window style and -20 the
        /// extended style.
        /// </summary>
        public const Int32 GWL_STYLE = -16;
        public const Int32 GWL_EXSTYLE = -20;

        public const Int32 WS_SYSMENU = 0x00080000;
        /** 「最大化」のスタイル */
        public const Int32 WS_MAXIMIZEBOX = 0x00010000;
        /** 「最小化」のスタイル*/
        public const Int32 WS_MINIMIZEBOX = 0x00020000;

        public const Int32 SWP_NOSIZE = 0x0001;
        public const Int32 SWP_NOMOVE = 0x0002;
        /** Z オーダーを維持します */
        public const Int32 SWP_NOZORDER = 0x0004;
        /// <summary>
        /// After styles change through SetWindowLong, calling SetWindowPos with this flag, usually
        /// together with NOSIZE, NOMOVE and NOZORDER, makes the system recalculate the frame so the
        /// new style takes effect.
        /// </summary>
        public const Int32 SWP_FRAMECHANGED = 0x0020;

        internal const int WS_EX_DLGMODALFRAME = 0x000001;

        [DllImport("User32.dll")]
        public static extern Int32 GetWindowLong(IntPtr hWnd, Int32 nIndex);

        /// <summary>
        /// Returns the previous value in the slot, or zero on failure.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern Int32 SetWindowLong(IntPtr hWnd, Int32 nIndex, Int32 dwNewLong);

        /// <summary>
        /// ウィンドウの位置とステータスを変更する場合に使います。
        /// </summary>
        /// <param name="hwnd">変更対象ウィンドウのハンドル</param>
        /// <param name="hwndInsertAfter">Zオーダーに置くウィンドウのハンドル</param>
        /// <param name="x">ウィンドウクライアントの左位置</param>
        /// <param name="y">ウィンドウクライアントの上位置</param>
        /// <param name="width">ウィンドウの幅</param>
        /// <param name="height">ウィンドウの高さ</param>
        /// <param name="flags">ウィンドウサイズ・位置のフラグ</param>
        [DllImport("User32.dll")]
        public static extern Boolean SetWindowPos(
            IntPtr hwnd,
            IntPtr hwndInsertAfter,
            Int32 x,
            Int32 y,
            Int32 width,
            Int32 height,
            UInt32 flags);
    }
}
