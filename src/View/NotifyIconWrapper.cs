/*
 * Wraps a Windows Forms tray icon for the WPF main window. The icon and tooltip switch between a
 * normal look and an error look, a left double-click brings the window forward, and releasing a
 * mouse button over the icon opens a two-item menu to show the window or exit. The menu is
 * attached to the icon only while it is being shown. A flag set by the double-click makes the
 * button release that follows skip the menu. Once the main window reports it is exiting, neither
 * the menu nor the window is shown any more.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using GaldaLix.Common;
using GaldaLix.Properties;
using MessageBox = System.Windows.MessageBox;

namespace GaldaLix.View
{
    public class NotifyIconWrapper : Component
    {
        /// <summary>
        /// Null is the field default, so the first SetNotifyStatus call with Normal or Error is
        /// always applied.
        /// </summary>
        public enum NotifyIconStatus { Null = 0x0, Normal = 0x1, Error = 0x2, };


        private MainWindow mainWindow;

        private NotifyIconStatus NotifyStatus;

        /// <summary>
        /// Set after a double-click shows the window; the next MouseUp clears it and returns
        /// without opening a menu.
        /// </summary>
        private bool CalledShowFlg;

        /// <summary>
        /// Static, so every instance shares the icons that the most recent constructor loaded.
        /// </summary>
        private static Icon IconStatusNormal;
        private static Icon IconStatusError;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
        private System.Windows.Forms.NotifyIcon notifyIcon;


        /// <summary>
        /// Registers with the container so it is disposed along with it; only the controls are
        /// built, with no window, status icons or handlers attached.
        /// </summary>
        public NotifyIconWrapper(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public NotifyIconWrapper(MainWindow mainWindow)
        {
            if (mainWindow == null)
            {
                throw new ArgumentNullException();
            }

            this.mainWindow = mainWindow;

            InitializeComponent();

            // Both icons are loaded at 16 by 16 pixels before the first status is set, because
            // SetNotifyStatus assigns one of them.
            IconStatusNormal = new Icon(ResourceIcon.tasktray_nml, 16, 16);
            IconStatusError = new Icon(ResourceIcon.tasktray_err, 16, 16);

            SetNotifyStatus(NotifyIconStatus.Normal);

            toolStripMenuItemOpen.Text = Resources.LOC_TASKTRAY_SHOW_MAINWINDOW_AC;
            toolStripMenuItemOpen.Click += ToolStripMenuItemClick;

            toolStripMenuItemExit.Text = Resources.LOC_TASKTRAY_END_AC;
            toolStripMenuItemExit.Click += ToolStripMenuItemClick;

            // The menu follows the main window's reading direction.
            if (mainWindow.FlowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                notifyIcon.ContextMenuStrip.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            }
            else
            {
                notifyIcon.ContextMenuStrip.RightToLeft = System.Windows.Forms.RightToLeft.No;
            }

            notifyIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon_MouseUp);
            notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon_DoubleClick);
        }

        /// <summary>
        /// Runs on the release of any mouse button, since the button is not checked.
        /// </summary>
        private void NotifyIcon_MouseUp(object sender, EventArgs e)
        {
            if (CalledShowFlg)
            {
                CalledShowFlg = false;
                return;
            }

            if (mainWindow.ApplicationExitFlag)
            {
                notifyIcon.ContextMenuStrip = null;
                return;
            }

            notifyIcon.ContextMenuStrip = contextMenuStrip;
            // The menu is attached, shown through NotifyIcon's non-public ShowContextMenu method,
            // then detached again, so outside this handler the icon carries no menu of its own.
            typeof(NotifyIcon).GetMethod("ShowContextMenu",BindingFlags.NonPublic | BindingFlags.Instance).Invoke(notifyIcon, null);
            notifyIcon.ContextMenuStrip = null;
        }

        private void NotifyIcon_DoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (notifyIcon.Visible)
                {
                    ShowMainWindow();
                    // Set after showing, so the button release that follows the double-click opens
                    // no menu over the window.
                    CalledShowFlg = true;
                }
            }
        }

        private void ToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (sender.Equals(toolStripMenuItemOpen))
            {
                // メインウィンドウを開く
                ShowMainWindow();
            }

            // Exit goes ahead only when the application has exactly one WPF window open; while any
            // other window is open, the click does nothing.
            if (sender.Equals(toolStripMenuItemExit))
            {
                // 終了処理を実行
                if (System.Windows.Application.Current.Windows.Count == 1)
                {
                    mainWindow.ApplicationExit();
                }
            }
        }

        /// <summary>
        /// メインウィンドウをアクティブにして、前面へ表示
        /// </summary>
        public void ShowMainWindow()
        {
            try
            {
                if (mainWindow.ApplicationExitFlag)
                {
                    return;
                }

                if (mainWindow.Visibility == Visibility.Collapsed)
                {
                    mainWindow.Visibility = Visibility.Visible;
                }

                mainWindow.Show();

                if (mainWindow.WindowState == WindowState.Minimized)
                {
                    mainWindow.WindowState = WindowState.Normal;
                }

                mainWindow.Activate();
            }
            catch
            {
                // Windows終了時は処理しない
            }
        }

        /// <summary>
        /// タスクトレイの表示/非表示
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisible(bool visible)
        {
            notifyIcon.Visible = visible;
        }

        public void SetNotifyStatus(NotifyIconStatus status)
        {
            // A repeated call with the current status returns without touching the text or the
            // icon.
            if (NotifyStatus.Equals(status))
            {
                return;
            }

            NotifyStatus = status;

            switch (NotifyStatus)
            {
                case NotifyIconStatus.Error:

                    notifyIcon.Text = Resources.LOC_MSG_OCCUR_WARNING_ABNORMAL;

                    notifyIcon.Icon = IconStatusError;

                    break;

                // Normal and Null both show the version text with the normal icon.
                default:

                    notifyIcon.Text = Resources.LOC_APP_VERSION;

                    notifyIcon.Icon = IconStatusNormal;

                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns the menu and tray icon created in InitializeComponent,
            // so disposing it releases both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifyIconWrapper));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOpen,
            this.toolStripMenuItemExit});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(69, 48);
            // 
            // toolStripMenuItemOpen
            // 
            this.toolStripMenuItemOpen.Name = "toolStripMenuItemOpen";
            this.toolStripMenuItemOpen.Size = new System.Drawing.Size(68, 22);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(68, 22);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.contextMenuStrip.ResumeLayout(false);
        }
    }
}
