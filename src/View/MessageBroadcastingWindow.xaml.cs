using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// メッセージブロードキャスト画面
    /// Broadcast mode (from the main window): pick a projector or group in the tree, set the message (a JPEG
    /// file, a folder of JPEG files shown in turn, or a text rendered to an image) and start or end it on the
    /// projectors that support it (MBMgr.SetMBItemData). Setting mode (from the schedule dialog): the same
    /// message settings, handed back through GetMBInfo.
    /// </summary>
    public partial class MessageBroadcastingWindow : Window
    {
        private readonly MessageBroadcastingViewModel ViewModel;
        private ObservableCollection<NodeItemData> TreeViewNodeItems = new ObservableCollection<NodeItemData>();
        private NodeItemData SelectedItem;
        private bool IsInitialized_;

        /// <summary>ブロードキャスト（メイン画面から）</summary>
        public MessageBroadcastingWindow(ObservableCollection<NodeItemData> nodeItems)
            : this((MBInfo)null)
        {
            NodeItemData.CopyObservableCollectionProjectorTree(nodeItems, true, true, ref TreeViewNodeItems);
            groupTreeView.ChangeSelectItemGroup(TreeViewNodeItems);
            ShowBroadcastMode();
            ViewModel.IsEnableMBStart = false;
            ViewModel.IsEnableMBEnd = false;
        }

        /// <summary>メッセージの設定（スケジュール作成画面から）</summary>
        public MessageBroadcastingWindow(MBInfo info)
        {
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            ViewModel = new MessageBroadcastingViewModel(info);
            if (ViewModel.size <= 0)
            {
                ViewModel.size = (int)MBTextInfo.CHARSIZE_DEFAULT;
            }
            this.DataContext = ViewModel;

            foreach (ColorInfoID color in Enum.GetValues(typeof(ColorInfoID)))
            {
                if (color != ColorInfoID.Max)
                {
                    comboCharColor.Items.Add(color);
                    comboBackColor.Items.Add(color);
                }
            }
            foreach (MBFontsCharSize size in Enum.GetValues(typeof(MBFontsCharSize)))
            {
                comboCharSize.Items.Add((int)size);
            }
            comboCharColor.SelectedItem = ViewModel.colorIDChar;
            comboBackColor.SelectedItem = ViewModel.colorIDBK;
            comboCharSize.SelectedItem = (int)ViewModel.size;
            comboAlignment.SelectedIndex = ViewModel.pos;

            // 設定モードではツリーと開始/終了ボタンを隠す
            groupTreeView.Visibility = Visibility.Collapsed;
            treeColumn.Width = new GridLength(0);
            panelTarget.Visibility = Visibility.Collapsed;
            panelBroadcastButtons.Visibility = Visibility.Collapsed;
            panelSettingButtons.Visibility = Visibility.Visible;
            IsInitialized_ = true;
        }

        /// <summary>ツリーの選択変更（ProjectorTreeControlから）</summary>
        public void GroupTreeSelectChanged(NodeItemData item)
        {
            SelectedItem = item;
            ViewModel.SetItem(item);
        }

        /// <summary>設定されたメッセージ</summary>
        public MBInfo GetMBInfo()
        {
            return ViewModel.GetMBInfo();
        }

        private void ShowBroadcastMode()
        {
            groupTreeView.Visibility = Visibility.Visible;
            treeColumn.Width = new GridLength(230);
            panelTarget.Visibility = Visibility.Visible;
            panelBroadcastButtons.Visibility = Visibility.Visible;
            panelSettingButtons.Visibility = Visibility.Collapsed;
        }

        private void ClickFileOpen(object sender, RoutedEventArgs e)
        {
            string path = ViewModel.FilePath;
            if (DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.MessageBroadcastFile, ref path))
            {
                ViewModel.FilePath = path;
            }
        }

        private void ClickFolderOpen(object sender, RoutedEventArgs e)
        {
            string path = ViewModel.FolderPath;
            if (DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.MessageBroadcastFolder, ref path))
            {
                ViewModel.FolderPath = path;
            }
        }

        private void TextMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdatePreview();
        }

        private void TextSetting_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized_)
            {
                return;
            }
            if (comboCharColor.SelectedItem is ColorInfoID)
            {
                ViewModel.colorIDChar = (ColorInfoID)comboCharColor.SelectedItem;
            }
            if (comboBackColor.SelectedItem is ColorInfoID)
            {
                ViewModel.colorIDBK = (ColorInfoID)comboBackColor.SelectedItem;
            }
            if (comboCharSize.SelectedItem is int)
            {
                ViewModel.size = (int)comboCharSize.SelectedItem;
            }
            ViewModel.pos = Math.Max(0, comboAlignment.SelectedIndex);
            UpdatePreview();
        }

        private void UpdatePreview()
        {
            if (!IsInitialized_ || string.IsNullOrEmpty(ViewModel.Text))
            {
                return;
            }
            ViewModel.target = ViewModel.Text;
            ViewModel.CreatePreviewBMP();
        }

        /// <summary>選択項目配下の、メッセージブロードキャスト対応プロジェクター</summary>
        private List<NodeItemData> GetTargetProjectors()
        {
            List<NodeItemData> targets = new List<NodeItemData>();
            if (SelectedItem == null)
            {
                return targets;
            }
            foreach (NodeItemData projector in MainWindow.ProjectorsOf(new NodeItemData[] { SelectedItem }))
            {
                if (projector.Protocol == PjProtocol.EscVp && projector.IsSupportMessageBroadcast)
                {
                    targets.Add(projector);
                }
            }
            return targets;
        }

        private void SendMessageBroadcast(MBRunStatus status)
        {
            MBInfo info = ViewModel.GetMBInfo();
            if (info == null)
            {
                return;
            }
            foreach (NodeItemData projector in GetTargetProjectors())
            {
                MBImageInfo imageInfo = new MBImageInfo();
                imageInfo.Copy(ref info.ImageInfo);
                MonitorEngine.Engine.Communication.MBMgr.SetMBItemData(projector.ID, status, imageInfo, false);
            }
        }

        private void ClickStartButton(object sender, RoutedEventArgs e)
        {
            SendMessageBroadcast(MBRunStatus.Start);
        }

        private void ClickStopButton(object sender, RoutedEventArgs e)
        {
            SendMessageBroadcast(MBRunStatus.End);
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            if (ViewModel.GetMBInfo() == null || !ViewModel.IsEnableMBStart)
            {
                return;
            }
            DialogResult = true;
        }
    }
}
