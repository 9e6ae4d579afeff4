/*
 * Wraps one entry of the monitored tree (the root, a group, the holder for ungrouped projectors,
 * or a projector) as a bindable view model over an ItemInfo record, and derives from that record
 * every icon, colour, tooltip, sort key and visibility that the group and list views bind to.
 * Entries link into a tree through Parent and Nodes, and AddChild and RemoveChild keep the
 * ItemInfo child lists and parent IDs in step with that tree. Status changes made on a projector,
 * such as watch state, acquiring state and error information, are recomputed and pushed upward
 * through each ancestor until the Root raises NodeItemDataErrorEvent with the worst level in the
 * tree. Several getters also set companion Visible* properties as a side effect, so those only
 * become current after the matching icon has been read. Static helpers copy the tree into filtered
 * group-only or projector-only trees for other views.
 */
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GaldaLix.Common;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// Bindable node of the monitoring tree. All persistent values live in the wrapped ItemInfo.
    /// Selection, the error summary, list colours and cached icons are kept only in this object and
    /// are rebuilt from the record and the children.
    /// </summary>
    public class NodeItemData : ViewModelBase
    {
        /// <summary>
        /// Direct children in display order. SortChildNodes keeps them ordered by Name, and every
        /// group and projector enumeration below reads from this collection.
        /// </summary>
        private ObservableCollection<NodeItemData> nodeChilds = new ObservableCollection<NodeItemData>();

        // グループビューのアイコンサイズ
        private static double groupViewIconWidth = 58;
        private static double groupViewIconHeight = 58;

        // グループビューの表示名高さ
        private static double groupViewDisplayNameHeight = 24;

        // グループビューの表示エリアサイズ
        public static double groupViewItemWidth = groupViewIconWidth + 20;
        /// <summary>
        /// Cell sizes on the group view canvas. The width is 58 + 20 = 78 and the height is 58 + 24
        /// = 82. ChangePosition uses them to grow the canvas size, and GroupViewIconCenterX uses
        /// half the width.
        /// </summary>
        public static double groupViewItemHeight = groupViewIconHeight + groupViewDisplayNameHeight;

        // グループビューのBkアイコン
        private static System.Windows.Media.Imaging.BitmapImage[] bitmapImagesBKBase = new BitmapImage[6];
        /// <summary>
        /// Background images shared by every instance. The static constructor fills them once, and
        /// they are indexed by the int value of ResourceCollection.GroupViewIconBk.Type, so every
        /// Type value used here must stay below the array length of 6.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage[] bitmapImagesBK = new BitmapImage[6];
        /// <summary>
        /// Shared counter that hands each new node a rising zindex, so nodes created later get a
        /// higher stacking value than earlier ones.
        /// </summary>
        private static int nextZindex = 0;

        /// <summary>
        /// Relative resource path passed to every ResourceCollection loader in this class,
        /// including the computed icon getters.
        /// </summary>
        private const string path = "../../../";

        /// <summary>
        /// Handler type for the worst error level in the tree, which the Root branch of the private
        /// SetErrorInformation raises.
        /// </summary>
        public delegate void NodeItemDataErrorEventDelegate(ErrorLevel.Level level);
        public delegate void NodeItemUpdateParentInfo();
        /// <summary>
        /// Both events start with an empty handler, so UpdateParentEvent and the Root branch of
        /// SetErrorInformation can raise them even when no one has subscribed.
        /// </summary>
        public event NodeItemUpdateParentInfo NodeItemUpdateParentEvent = delegate
        {
        };
        public event NodeItemDataErrorEventDelegate NodeItemDataErrorEvent = delegate
        {
        };

        // データ情報存在しない場合の文字列
        public const string InformationUnKnown = "-----";
        // プロジェクター情報
        private GroupItemSubInfo groupItemSubInfo = new GroupItemSubInfo();
        /// <summary>
        /// Backing record for every persisted value. The properties below read and write its
        /// basicInfo, viewInfo, projectorInfo and projectorDetailInfo parts directly, so all
        /// constructors must set it before any property is touched.
        /// </summary>
        private GaldaLix.Model.Data.info.ItemInfo info;
        private NodeItemData nodeParent;
        /// <summary>
        /// Reused by NodesItemGroupView, which clears and refills this same instance on every read
        /// instead of creating a new collection.
        /// </summary>
        private ObservableCollection<NodeItemData> _NodesItemGroupView = new ObservableCollection<NodeItemData>();
        private AcquiringFlg acquiringFlg = GaldaLix.ViewModel.AcquiringFlg.Off;
        /// <summary>
        /// Summary error level shown for this node. For projectors it comes from analysing the
        /// protocol error lists. For groups and the root it is the most severe level among the
        /// children.
        /// </summary>
        private ErrorLevel.Level _ErrorInfoLevel = ErrorLevel.Level.Normal;
        private string _ErrorInfoString = string.Empty;
        private string _ErrorInfoTooltip = string.Empty;
        /// <summary>
        /// Cache for IpAddressSortKey. An empty value means the key has not been computed yet.
        /// </summary>
        private string _IpAddressSortKey = string.Empty;
        /// <summary>
        /// Starting priority. It matches the value that ResetErrorInformation and the
        /// SetErrorInformation overloads start their analysis with.
        /// </summary>
        private int _ErrorInformationPriority = 300;
        private bool isSelected = false;
        private bool isSelectedTreeView = false;
        /// <summary>
        /// Creation order taken from nextZindex. ZIndex adds a large offset to it while the node is
        /// selected.
        /// </summary>
        private int zindex = 0;
        /// <summary>
        /// While false, a RootNonGroup node reports and stores IsExpanded as true. The
        /// projector-tree copies and MoveNoGroupItem turn it on so the holder can be collapsed.
        /// </summary>
        private bool isEnableNonGroupExpand = false;
        /// <summary>
        /// One transparent brush shared by all unselected labels.
        /// </summary>
        private static Brush textBackgroundColor = new SolidColorBrush(Colors.Transparent);
        /// <summary>
        /// Gate for IconGroupViewTempLevel. While it is false, that getter returns null whatever
        /// the temperature level is.
        /// </summary>
        private bool isVisibleGroupViewIconTemperature = false;
        /// <summary>
        /// ListColorParams values stored as int. setListColor recomputes both fields from watch
        /// state, error level and selection.
        /// </summary>
        private int listColor = (int)GaldaLix.ViewModel.ListColorParams.PJAndGroupCommon;
        private int listColorHover = (int)GaldaLix.ViewModel.ListColorParams.NormalHover;
        /// <summary>
        /// The icon fields below are caches. The computed getters overwrite them on each read, and
        /// the plain properties keep whatever UpdateIcon or a tree copy last assigned.
        /// </summary>
        System.Windows.Media.Imaging.BitmapImage iconGroupViewBk;
        System.Windows.Media.Imaging.BitmapImage iconGroupViewBkBase;
        System.Windows.Media.Imaging.BitmapImage icon;
        System.Windows.Media.Imaging.BitmapImage iconGroupViewStatus;
        System.Windows.Media.Imaging.BitmapImage iconGroupViewPjLink;
        System.Windows.Media.Imaging.BitmapImage iconGroupViewTempLevel;
        System.Windows.Media.Imaging.BitmapImage iconGroupViewNonMonitor;
        System.Windows.Media.Imaging.BitmapImage iconListViewStatus;
        System.Windows.Media.Imaging.BitmapImage iconListViewPjLink;
        System.Windows.Media.Imaging.BitmapImage iconListViewTempLevel;
        System.Windows.Media.Imaging.BitmapImage iconListViewPowerStatus;
        System.Windows.Media.Imaging.BitmapImage iconListViewAVMuteStatus;
        System.Windows.Media.Imaging.BitmapImage iconErrorInformation;
        System.Windows.Media.Imaging.BitmapImage iconSmall;
        System.Windows.Media.Imaging.BitmapImage iconMedium;

        // プロジェクターリスト()のエラー情報
        private int _ErrorInfoCount = 0;

        // 情報取得機能の最新ファームウェア通知設定（ローカル）
        private bool _IsNotifyLatestFW = false;
        /// <summary>
        /// Firmware IDs stored by SetNotifyLatestFirmware. The initial -1 is also what that method
        /// stores for the firmware ID while the notice is off.
        /// </summary>
        private long _LatestFWInfoUniqueID = -1;
        private long _LatestSmfFWInfoUniqueID = -1;

        /// <summary>
        /// ビット検索　定数
        /// </summary>
        public const uint NodeItemFilterALL = 0xFFFFFFFF;
        /// <summary>
        /// Bit filters for EnumNodeItemProjector, one bit per error level. A filter is built by
        /// OR-ing them: for example, Normal | Error = 0x3 selects projectors whose level is Normal
        /// or Abnormal.
        /// </summary>
        public const uint NodeItemFilterNormal = 0x00000001;
        public const uint NodeItemFilterError = 0x00000002;
        public const uint NodeItemFilterWarning = 0x00000004;
        public const uint NodeItemFilterNotify = 0x00000008;
        /// <summary>
        /// Processing has no bit of its own. Its value is 0xF, and EnumNodeItemProjector admits
        /// Processing projectors only when all four low bits are set in the filter, as they are in
        /// NodeItemFilterALL.
        /// </summary>
        public const uint NodeItemFilterProcess = 0x0000000F;

        /// <summary>
        /// リストプロジェクタ一覧表示の表示/非表示
        /// </summary>
        private System.Windows.Visibility _ItemVisibilityListViewError = System.Windows.Visibility.Visible;


        /// <summary>
        /// Loads the six shared background images once, before any instance exists. UpdateIcon and
        /// IconGroupViewNonMonitor can then index the arrays without loading anything.
        /// </summary>
        static NodeItemData()
        {
            for (int i = 0; i < 6; i++)
            {
                // Entry i of both arrays corresponds to GroupViewIconBk.Type value i. The base
                // image and the overlay image are loaded separately for each type.
                bitmapImagesBKBase[i] = ResourceCollection.GroupViewIconBk.GetBitmapImageBase((ResourceCollection.GroupViewIconBk.Type)i, path);
                bitmapImagesBK[i] = ResourceCollection.GroupViewIconBk.GetBitmapImage((ResourceCollection.GroupViewIconBk.Type)i, path);
            }
        }

        /// <summary>
        /// Wraps an existing record. Icons are loaded first, then list colours and firmware strings
        /// are derived from the record, so a freshly loaded node is ready to display without
        /// further calls.
        /// </summary>
        public NodeItemData(GaldaLix.Model.Data.info.ItemInfo info)
        {
            this.info = info;
            UpdateIcon(path);
            setListColor();
            UpdateFWVersionString();

            // Post-increment: the first node gets 0, the next gets 1, and so on. The counter is
            // shared by both constructors that assign it.
            zindex = nextZindex++;
        }

        /// <summary>
        /// Creates a node over a new empty record. Name and Kind go through their setters, so
        /// change notification runs and the children are told about the name.
        /// </summary>
        public NodeItemData(GaldaLix.Model.Data.info.MonitorItemKind kind, string name, int iconID)
        {
            info = new GaldaLix.Model.Data.info.ItemInfo();
            this.Name = name;
            this.Kind = kind;
            this.info.basicInfo.IconIndex = iconID;
            // A negative icon index means there is no icon. UpdateIcon(path) also treats -1 as
            // none, so loading is skipped here.
            if (0 <= this.info.basicInfo.IconIndex)
            {
                UpdateIcon(path);
            }

            zindex = nextZindex++;
        }

        /// <summary>
        /// Copy constructor used by the tree-copy helpers. It builds a new ItemInfo from src.info
        /// and replays the view flags through the setters. Children, Parent, icons and zindex are
        /// not taken over, so callers set what they need themselves.
        /// </summary>
        public NodeItemData(NodeItemData src)
        {
            // info is assigned first because each setter below reads or writes it.
            this.info = new GaldaLix.Model.Data.info.ItemInfo(src.info);
            this.IsExpanded = src.IsExpanded;
            this.IsSelected = src.IsSelected;
            this.IsSelectedTreeView = src.IsSelectedTreeView;
            this.ProcessedItem = src.ProcessedItem;
            this.EnableAutoCorrection = src.EnableAutoCorrection;
        }

        /// <summary>
        /// Identity used by FindChildItem and by the tree copies to match nodes across separate
        /// copies of the tree.
        /// </summary>
        public int ID
        {
            get { return this.info.UniqueID; }
        }

        public GaldaLix.Model.Data.info.MonitorItemKind Kind
        {
            get { return info.basicInfo.ItemKind; }
            set { this.SetProperty(ref info.basicInfo.ItemKind, value); }
        }

        public string Name
        {
            get { return info.basicInfo.DisplayName; }
            set
            {
                // Children show this node's name as their ParentName, so the whole subtree is told
                // to refresh it.
                this.SetProperty(ref info.basicInfo.DisplayName, value);
                NotifyPropertyChangedChildren("ParentName");
            }
        }

        public NodeItemData Parent
        {
            get { return nodeParent; }
            set { this.SetProperty(ref nodeParent, value); }
        }

        public int ParentID
        {
            get
            {
                // Returns -1 when no record is attached. That is the same value RemoveChild writes
                // for a detached node.
                if (null != info)
                {
                    return info.basicInfo.ParentUniqueID;
                }
                return -1;
            }
        }

        public string ParentName
        {
            get
            {
                // Top-level nodes, and projectors directly under the ungrouped holder, show no
                // parent name.
                if (null == Parent)
                {
                    return string.Empty;
                }
                if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == Parent.Kind)
                {
                    return string.Empty;
                }
                return nodeParent.Name;
            }
        }

        public bool IsEnableNonGroupExpand
        {
            get { return isEnableNonGroupExpand; }
            set { this.SetProperty(ref isEnableNonGroupExpand, value); }
        }

        public bool IsExpanded
        {
            get
            {
                // A RootNonGroup node with expansion disabled always reads as expanded, whatever
                // viewInfo holds.
                if (Kind == GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup &&
                    this.isEnableNonGroupExpand == false)
                {
                    return true;
                }
                else
                {
                    // A missing record or missing view data reads as collapsed.
                    return null != info && null != info.viewInfo && info.viewInfo.Expanded;
                }
            }
            set
            {
                // Without view data the setter does nothing, including no icon refresh and no
                // notices.
                if (null != info && null != info.viewInfo)
                {
                    if (Kind == GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup &&
                        this.isEnableNonGroupExpand == false)
                    {
                        // Forces the stored flag to true as well, so it stays consistent with the
                        // getter.
                        value = true;
                    }
                    this.SetProperty(ref info.viewInfo.Expanded, value, "IsExpanded");
                    // A child's VisibilityGroupView depends on the expanded state of every
                    // ancestor, so both this node and its whole subtree are notified. The icon
                    // refresh then swaps between the expanded and collapsed artwork.
                    NotifyPropertyChanged("VisibilityGroupView");
                    NotifyPropertyChangedChildren("VisibilityGroupView");
                    UpdateIcon(path);
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The follow-up work runs only when SetProperty returns true for the new value.
                if (this.SetProperty(ref isSelected, value))
                {
                    NotifyPropertyChanged("TextBackground");
                    NotifyPropertyChanged("TextWrapping");
                    NotifyPropertyChanged("TextTrimming");
                    // ZIndex depends on IsSelected, so a newly selected node is restacked above
                    // the others.
                    NotifyPropertyChanged("ZIndex");
                    if (GaldaLix.Model.Data.info.MonitorItemKind.Group == this.Kind)
                    {
                        // Groups also reload their main icons, because the Icon getter picks the
                        // plain artwork for a selected group. The parameterless UpdateIcon then
                        // refreshes the background images for every kind, and the list colours
                        // follow.
                        UpdateIcon(path);
                    }
                    UpdateIcon();
                    setListColor();
                }
            }
        }

        public bool IsSelectedTreeView
        {
            get { return isSelectedTreeView; }
            set { this.SetProperty(ref isSelectedTreeView, value); }
        }

        public int IconID
        {
            get { return this.info.basicInfo.IconIndex; }
            set
            {
                // Changing the index reloads every icon size and raises the names of all three
                // icon properties explicitly.
                this.SetProperty(ref info.basicInfo.IconIndex, value);
                UpdateIcon(path);
                NotifyPropertyChanged("Icon");
                NotifyPropertyChanged("IconSmall");
                NotifyPropertyChanged("IconMedium");
            }
        }

        public string Comment
        {
            get { return this.info.basicInfo.Comment; }
            set { this.SetProperty(ref this.info.basicInfo.Comment, value); }
        }

        public System.Windows.Visibility VisibilityGroupView
        {
            // Visibility depends only on the ancestors' expanded state; see GetVisibility.
            get { return GetVisibility(true); }
        }

        public int ZIndex
        {
            get
            {
                // Selected nodes get int.MaxValue / 2 added, which lifts them above every
                // unselected node. For example, zindex 5 becomes 1073741828 while selected and
                // goes back to 5 afterwards.
                if (IsSelected)
                {
                    return int.MaxValue / 2 + zindex;
                }
                return zindex;
            }
        }

        public double Left
        {
            get
            {
                // Position on the group view canvas. It reads 0.0 and ignores writes when no view
                // data exists.
                if (null != info && null != info.viewInfo)
                {
                    return info.viewInfo.PositionX;
                }
                return 0.0;
            }
            set
            {
                if (null != info && null != info.viewInfo)
                {
                    this.SetProperty(ref info.viewInfo.PositionX, value);
                }
            }
        }

        public double Top
        {
            get
            {
                if (null != info && null != info.viewInfo)
                {
                    return info.viewInfo.PositionY;
                }
                return 0.0;
            }
            set
            {
                if (null != info && null != info.viewInfo)
                {
                    this.SetProperty(ref info.viewInfo.PositionY, value);
                }
            }
        }

        /// <summary>
        /// アイコンが表示される座標X
        /// </summary>
        public double GroupViewIconCenterX
        {
            // Adds half of the 78-unit item width, so an item at Left 100 has its icon centre at X
            // 139.
            get { return Left + NodeItemData.groupViewItemWidth / 2.0; }
        }

        /// <summary>
        /// アイコンが表示される座標Y
        /// </summary>
        public double GroupViewIconCenterY
        {
            // Uses the 58-unit icon height, not the 82-unit item height, so Top 40 gives Y 69: the
            // middle of the icon, above the name label.
            get { return Top + GroupViewIconHeight / 2.0; }
        }

        public double GroupViewItemWidth { get { return NodeItemData.groupViewItemWidth; } }
        public double GroupViewItemHeight { get { return NodeItemData.groupViewItemHeight; } }

        /// <summary>
        /// グループビューのアイコンサイズ
        /// アイコンの幅と高さはこの値から計算
        /// </summary>
        public double GroupViewIconWidth { get { return NodeItemData.groupViewIconWidth; } }
        public double GroupViewIconHeight { get { return NodeItemData.groupViewIconHeight; } }

        public System.Windows.TextWrapping TextWrapping
        {
            get
            {
                // Selected items wrap their name and drop trimming so the full name shows.
                // Unselected ones stay on one line with word ellipsis.
                if (IsSelected)
                {
                    return System.Windows.TextWrapping.Wrap;
                }
                else
                {
                    return System.Windows.TextWrapping.NoWrap;
                }
            }
        }

        public Brush TextBackground
        {
            get
            {
                if (IsSelected)
                {
                    // The selected label uses the system inactive-caption brush. Unselected labels
                    // share one static transparent brush.
                    return System.Windows.SystemColors.InactiveCaptionBrush;
                }
                else
                {
                    return textBackgroundColor;
                }
            }
        }

        public System.Windows.TextTrimming TextTrimming
        {
            get
            {
                if (IsSelected)
                {
                    return System.Windows.TextTrimming.None;
                }
                else
                {
                    return System.Windows.TextTrimming.WordEllipsis;
                }
            }
        }

        public System.Windows.Visibility GetVisibility(bool bGroupView)
        {
            // Walks up the ancestors. Any collapsed ancestor below the Root hides this node, and
            // reaching the Root or a missing parent ends the walk as visible. For example, Root >
            // G1 (expanded) > G2 (collapsed) > P gives Collapsed for P, while G2 itself stays
            // Visible.
            if (null != nodeParent && GaldaLix.Model.Data.info.MonitorItemKind.Root != nodeParent.Kind)
            {
                if (false == nodeParent.IsExpanded)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                return nodeParent.GetVisibility(bGroupView);
            }
            else
            {
                return System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Moves this node by the given offsets and widens size so it still covers the item's far
        /// corner. size is shared by ref across the recursion, so it ends up covering every moved
        /// node. For example, Left 100 moved by 10 becomes 110, so size.Width grows to at least 110
        /// + 78 = 188.
        /// </summary>
        public void ChangePosition(double horizontalChange, double verticalChange, ref System.Windows.Size size, bool moveChild = false)
        {
            Left += horizontalChange;
            Top += verticalChange;
            if (size.Width < (Left + GroupViewItemWidth))
            {
                size.Width = Left + GroupViewItemWidth;
            }
            if (size.Height < (Top + GroupViewItemHeight))
            {
                size.Height = Top + GroupViewItemHeight;
            }

            // A collapsed group or holder drags its whole subtree along. The recursive call passes
            // moveChild as true, so descendants move even when they are expanded. An expanded
            // group moves alone, and its children keep their own positions.
            if (GaldaLix.Model.Data.info.MonitorItemKind.Projector != Kind &&
                (false == this.IsExpanded ||
                moveChild))
            {
                foreach (var child in nodeChilds)
                {
                    child.ChangePosition(horizontalChange, verticalChange, ref size, true);
                }
            }
        }

        #region 特殊プロパティ
        public System.Windows.Media.Imaging.BitmapImage IconGroupViewBkBase
        {
            get { return this.iconGroupViewBkBase; }
            set { this.SetProperty(ref this.iconGroupViewBkBase, value); }
        }

        public System.Windows.Media.Imaging.BitmapImage IconGroupViewBk
        {
            get { return this.iconGroupViewBk; }
            set { this.SetProperty(ref this.iconGroupViewBk, value); }
        }


        /// <summary>
        /// プロジェクターアイコン
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage Icon
        {
            // Projectors return the image UpdateIcon stored. Other kinds with an icon index
            // rebuild the large group icon on every read, checking in this order: expanded,
            // selected, Abnormal, Processing, Warning, otherwise normal. For example, a collapsed,
            // unselected group with a Warning child shows the warning artwork.
            get
            {
                if (GaldaLix.Model.Data.info.MonitorItemKind.Projector != this.Kind &&
                    null != this.info && -1 != this.info.basicInfo.IconIndex)
                {
                    string path = NodeItemData.path;
                    if (IsExpanded)
                    {
                        icon = ResourceCollection.GroupIconLarge.GetBitmapImage((ResourceCollection.GroupIconLarge.Type)this.info.basicInfo.IconIndex, path);
                    }
                    else if (IsSelected)
                    {
                        icon = ResourceCollection.GroupIconLarge.GetBitmapImageNormal((ResourceCollection.GroupIconLarge.Type)this.info.basicInfo.IconIndex, path);
                    }
                    else if (ErrorLevel.Level.Abnormal == ErrorInfoKind)
                    {
                        icon = ResourceCollection.GroupIconLarge.GetBitmapImageError((ResourceCollection.GroupIconLarge.Type)this.info.basicInfo.IconIndex, path);
                    }
                    else if (ErrorLevel.Level.Processing == ErrorInfoKind)
                    {
                        icon = ResourceCollection.GroupIconLarge.GetBitmapImageProcess((ResourceCollection.GroupIconLarge.Type)this.info.basicInfo.IconIndex, path);
                    }
                    else if (ErrorLevel.Level.Warning == ErrorInfoKind)
                    {
                        icon = ResourceCollection.GroupIconLarge.GetBitmapImageWarning((ResourceCollection.GroupIconLarge.Type)this.info.basicInfo.IconIndex, path);
                    }
                    else
                    {
                        icon = ResourceCollection.GroupIconLarge.GetBitmapImageNormal((ResourceCollection.GroupIconLarge.Type)this.info.basicInfo.IconIndex, path);
                    }
                }
                // With icon index -1, the last cached image is returned, which may be null.
                return icon;
            }
            // Used by UpdateIcon for projectors and by the projector-tree copy, which starts
            // without the original's icons.
            set { this.SetProperty(ref icon, value); }
        }


        /// <summary>
        /// グループビューのステータス表示アイコン
        /// 情報取得中か？エラー/ワーニング/インフォメーション か
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconGroupViewStatus
        {
            // Acquiring takes precedence over any error level. Processing shares the reload image
            // with acquiring, and Normal shows no status icon.
            get
            {
                string path = NodeItemData.path;
                if (GaldaLix.ViewModel.AcquiringFlg.On == this.AcquiringFlg)
                {
                    iconGroupViewStatus = ResourceCollection.GroupIconOthers.GetBitmapImage(ResourceCollection.GroupIconOthers.Type.Reload, path);
                }
                else if (ErrorLevel.Level.Abnormal == ErrorInfoKind)
                {
                    iconGroupViewStatus = ResourceCollection.GroupIconOthers.GetBitmapImage(ResourceCollection.GroupIconOthers.Type.Error, path);
                }
                else if (ErrorLevel.Level.Processing == ErrorInfoKind)
                {
                    iconGroupViewStatus = ResourceCollection.GroupIconOthers.GetBitmapImage(ResourceCollection.GroupIconOthers.Type.Reload, path);
                }
                else if (ErrorLevel.Level.Warning == ErrorInfoKind)
                {
                    iconGroupViewStatus = ResourceCollection.GroupIconOthers.GetBitmapImage(ResourceCollection.GroupIconOthers.Type.Warning, path);
                }
                else if (ErrorLevel.Level.Notify == ErrorInfoKind)
                {
                    iconGroupViewStatus = ResourceCollection.GroupIconOthers.GetBitmapImage(ResourceCollection.GroupIconOthers.Type.Information, path);
                }
                else
                {
                    iconGroupViewStatus = null;
                }
                return iconGroupViewStatus;
            }
        }

        /// <summary>
        /// グループビューのプロトコル表示アイコン
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconGroupViewPjLink
        {
            get { return this.iconGroupViewPjLink; }
            set { this.SetProperty(ref this.iconGroupViewPjLink, value); }
        }

        /// <summary>
        /// グループビューの温度情報表示アイコン
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconGroupViewTempLevel
        {
            get
            {
                string path = NodeItemData.path;

                // Shown only when enabled through IsVisibleGroupViewIconTemperature and only for
                // EscVp projectors. Levels outside LV1 to LV5 give no icon.
                if (false == IsVisibleGroupViewIconTemperature)
                {
                    iconGroupViewTempLevel = null;
                    return iconGroupViewTempLevel;
                }

                if (PjProtocol.EscVp == Protocol)
                {
                    switch (TemperatureLevel)
                    {
                        case GaldaLix.Model.Data.info.TemperatureLv.LV1:
                            iconGroupViewTempLevel = ResourceCollection.TemperatureGroupIcons.GetBitmapImage(ResourceCollection.TemperatureGroupIcons.Type.Level1, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV2:
                            iconGroupViewTempLevel = ResourceCollection.TemperatureGroupIcons.GetBitmapImage(ResourceCollection.TemperatureGroupIcons.Type.Level2, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV3:
                            iconGroupViewTempLevel = ResourceCollection.TemperatureGroupIcons.GetBitmapImage(ResourceCollection.TemperatureGroupIcons.Type.Level3, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV4:
                            iconGroupViewTempLevel = ResourceCollection.TemperatureGroupIcons.GetBitmapImage(ResourceCollection.TemperatureGroupIcons.Type.Level4, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV5:
                            iconGroupViewTempLevel = ResourceCollection.TemperatureGroupIcons.GetBitmapImage(ResourceCollection.TemperatureGroupIcons.Type.Level5, path);
                            break;
                        default:
                            iconGroupViewTempLevel = null;
                            break;
                    }
                }
                else
                {
                    iconGroupViewTempLevel = null;
                }
                return iconGroupViewTempLevel;
            }
        }

        /// <summary>
        /// グループビューの監視対象外
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconGroupViewNonMonitor
        {
            get
            {
                // Unwatched nodes get the shared NotMonitoring image from the base array. Watched
                // nodes get none.
                if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF == WatchStatus)
                {
                    iconGroupViewNonMonitor = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.NotMonitoring];
                }
                else
                {
                    iconGroupViewNonMonitor = null;
                }
                return iconGroupViewNonMonitor;
            }
        }

        /// <summary>
        /// リスト表示のプロジェクターのステータス表示アイコン
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconListViewStatus
        {
            get
            {
                string path = NodeItemData.path;
                // The list view only marks acquiring here. Error states have their own
                // ErrorInformationIcon.
                if (AcquiringFlg.On == this.AcquiringFlg)
                {
                    iconListViewStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.Reload, path);
                }
                else
                {
                    iconListViewStatus = null;
                }
                return iconListViewStatus;
            }
        }

        /// <summary>
        /// グループビューのプロトコル表示アイコン
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconListViewPjLink
        {
            get { return this.iconListViewPjLink; }
            set { this.SetProperty(ref this.iconListViewPjLink, value); }
        }

        /// <summary>
        /// リストビューの温度情報表示アイコン
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage IconListViewTempLevel
        {
            get
            {
                string path = NodeItemData.path;
                // Same level-to-image mapping as the group view, but without the enable gate.
                if (PjProtocol.EscVp == Protocol)
                {
                    switch (TemperatureLevel)
                    {
                        case GaldaLix.Model.Data.info.TemperatureLv.LV1:
                            iconListViewTempLevel = ResourceCollection.TemperatureListIcons.GetBitmapImage(ResourceCollection.TemperatureListIcons.Type.Level1, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV2:
                            iconListViewTempLevel = ResourceCollection.TemperatureListIcons.GetBitmapImage(ResourceCollection.TemperatureListIcons.Type.Level2, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV3:
                            iconListViewTempLevel = ResourceCollection.TemperatureListIcons.GetBitmapImage(ResourceCollection.TemperatureListIcons.Type.Level3, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV4:
                            iconListViewTempLevel = ResourceCollection.TemperatureListIcons.GetBitmapImage(ResourceCollection.TemperatureListIcons.Type.Level4, path);
                            break;
                        case GaldaLix.Model.Data.info.TemperatureLv.LV5:
                            iconListViewTempLevel = ResourceCollection.TemperatureListIcons.GetBitmapImage(ResourceCollection.TemperatureListIcons.Type.Level5, path);
                            break;
                        default:
                            iconListViewTempLevel = null;
                            break;
                    }
                }
                else
                {
                    iconListViewTempLevel = null;
                }

                // Side effect: when no icon applies, the text column is shown instead. The two
                // Visible properties are plain auto-properties, so their change is raised here,
                // every time the icon is read.
                if (null == iconListViewTempLevel)
                {
                    VisibleIconTemperature = System.Windows.Visibility.Collapsed;
                    VisibleTextTemperature = System.Windows.Visibility.Visible;
                }
                else
                {
                    VisibleIconTemperature = System.Windows.Visibility.Visible;
                    VisibleTextTemperature = System.Windows.Visibility.Collapsed;
                }
                NotifyPropertyChanged("VisibleIconTemperature");
                NotifyPropertyChanged("VisibleTextTemperature");
                return iconListViewTempLevel;
            }
        }

        public string StringTemperatureLevel
        {
            get
            {
                // Always returns the unknown marker, whatever the temperature level is.
                return InformationUnKnown;
            }
        }

        public System.Windows.Visibility VisibleIconTemperature { get; set; }
        public System.Windows.Visibility VisibleTextTemperature { get; set; }

        public bool IsVisibleGroupViewIconTemperature
        {
            get { return this.isVisibleGroupViewIconTemperature; }
            set
            {
                // The group view temperature icon depends on this flag, so its change is announced
                // as well.
                this.SetProperty(ref this.isVisibleGroupViewIconTemperature, value);
                NotifyPropertyChanged("IconGroupViewTempLevel");
            }
        }

        public System.Windows.Media.Imaging.BitmapImage IconListviewPowerStatus
        {
            get
            {
                string path = NodeItemData.path;
                // Maps each power state to an icon. Null and unlisted states give no icon, and the
                // string column, which always reads as the unknown marker, is made visible
                // instead.
                switch (StatusPower)
                {
                    case GaldaLix.Model.Data.info.PowerStatus.On:
                        iconListViewPowerStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.PowerOn, path);
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.Off:
                        iconListViewPowerStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.PowerOff, path);
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.WarmUp:
                        iconListViewPowerStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.PowerWarmUp, path);
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.CoolDown:
                        iconListViewPowerStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.PowerCoolDown, path);
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.StandbyError:
                        iconListViewPowerStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.PowerStandbyError, path);
                        break;
                    default:
                        iconListViewPowerStatus = null;
                        break;
                }

                if (null == iconListViewPowerStatus)
                {
                    VisibleIconListviewPowerStatus = System.Windows.Visibility.Collapsed;
                    VisibleStringListviewPowerStatus = System.Windows.Visibility.Visible;
                }
                else
                {
                    VisibleIconListviewPowerStatus = System.Windows.Visibility.Visible;
                    VisibleStringListviewPowerStatus = System.Windows.Visibility.Collapsed;
                }
                NotifyPropertyChanged("VisibleIconListviewPowerStatus");
                NotifyPropertyChanged("VisibleStringListviewPowerStatus");
                return iconListViewPowerStatus;
            }
        }

        public string StringListviewPowerStatus
        {
            get { return InformationUnKnown; }
        }

        public string TooltipIconListviewPowerStatus
        {
            get
            {
                // Localized tooltip for each power state. States without an icon get an empty
                // tooltip.
                string strTooltip = string.Empty;
                switch (StatusPower)
                {
                    case GaldaLix.Model.Data.info.PowerStatus.On:
                        strTooltip = Properties.Resources.LOC_POWER_STATUS_ON;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.Off:
                        strTooltip = Properties.Resources.LOC_POWER_STATUS_OFF;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.WarmUp:
                        strTooltip = Properties.Resources.LOC_POWER_STATUS_WARMUP;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.CoolDown:
                        strTooltip = Properties.Resources.LOC_POWER_STATUS_COOLDOWN;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.StandbyError:
                        strTooltip = Properties.Resources.LOC_POWER_STATUS_STANDBYERROR;
                        break;
                }
                return strTooltip;
            }
        }

        public System.Windows.Visibility VisibleIconListviewPowerStatus { get; set; }
        public System.Windows.Visibility VisibleStringListviewPowerStatus { get; set; }

        public System.Windows.Media.Imaging.BitmapImage IconListviewAVMuteStatus
        {
            get
            {
                string path = NodeItemData.path;
                // Null shows the text placeholder. On shows the mute icon. Off shows neither icon
                // nor text, so an unmuted projector leaves the cell blank.
                if (GaldaLix.Model.Data.info.AVMuteStatus.Null == StatusAVMute)
                {
                    iconListViewAVMuteStatus = null;
                    VisibleIconListviewAVMuteStatus = System.Windows.Visibility.Collapsed;
                    VisibleStringListviewAVMuteStatus = System.Windows.Visibility.Visible;
                }
                else
                {
                    if (GaldaLix.Model.Data.info.AVMuteStatus.On == StatusAVMute)
                    {
                        iconListViewAVMuteStatus = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.AVMute, path);
                        VisibleIconListviewAVMuteStatus = System.Windows.Visibility.Visible;
                        VisibleStringListviewAVMuteStatus = System.Windows.Visibility.Collapsed;
                    }
                    else if (GaldaLix.Model.Data.info.AVMuteStatus.Off == StatusAVMute)
                    {
                        iconListViewAVMuteStatus = null;
                        VisibleIconListviewAVMuteStatus = System.Windows.Visibility.Collapsed;
                        VisibleStringListviewAVMuteStatus = System.Windows.Visibility.Collapsed;
                    }
                }
                // Any other mute value leaves the earlier visibilities unchanged, but they are
                // still announced on every read.
                NotifyPropertyChanged("VisibleIconListviewAVMuteStatus");
                NotifyPropertyChanged("VisibleStringListviewAVMuteStatus");
                return iconListViewAVMuteStatus;
            }
        }

        public string StringListviewAVMuteStatus
        {
            get { return InformationUnKnown; }
        }

        public System.Windows.Visibility VisibleIconListviewAVMuteStatus { get; set; }
        public System.Windows.Visibility VisibleStringListviewAVMuteStatus { get; set; }

        public System.Windows.Media.Imaging.BitmapImage ErrorInformationIcon
        {
            get
            {
                string path = NodeItemData.path;
                // Normal, and any level not listed, produce no icon.
                switch (ErrorInfoKind)
                {
                    case ErrorLevel.Level.Notify:
                        iconErrorInformation = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.Information, path);
                        break;
                    case ErrorLevel.Level.Processing:
                        iconErrorInformation = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.Processing, path);
                        break;
                    case ErrorLevel.Level.Warning:
                        iconErrorInformation = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.Warning, path);
                        break;
                    case ErrorLevel.Level.Abnormal:
                        iconErrorInformation = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.Error, path);
                        break;
                    case ErrorLevel.Level.Normal:
                    default:
                        iconErrorInformation = null;
                        break;
                }
                return iconErrorInformation;
            }
        }

        public System.Windows.Media.Imaging.BitmapImage IconSmall
        {
            get { return this.iconSmall; }
            set { this.SetProperty(ref this.iconSmall, value); }
        }

        public System.Windows.Media.Imaging.BitmapImage IconMedium
        {
            get { return this.iconMedium; }
            set { this.SetProperty(ref this.iconMedium, value); }
        }

        // グループまたはプロジェクターの状態に該当する背景アイコンを作成/更新
        public void UpdateIcon()
        {
            // Chooses the background pair behind the group view icon. Selected nodes always get
            // the NormalSelect base, and a selected group or holder shows the overlay only while
            // expanded. Unselected projectors take the ErrorUnselect, ProcessUnselect or
            // WarningUnselect pair by level. Unselected groups use that pair only while expanded,
            // since a collapsed group's own Icon already shows the state. Normal and Notify clear
            // both images.
            if (this.IsSelected)
            {
                switch (this.Kind)
                {
                    case GaldaLix.Model.Data.info.MonitorItemKind.Projector:
                        if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF == this.WatchStatus)
                        {
                            this.IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                            this.IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                        }
                        else
                        {
                            this.IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                            this.IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                        }
                        break;
                    case GaldaLix.Model.Data.info.MonitorItemKind.Group:
                    case GaldaLix.Model.Data.info.MonitorItemKind.Root:
                    case GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup:
                        if (this.IsExpanded)
                        {
                            this.IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                            this.IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                        }
                        else
                        {
                            this.IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.NormalSelect];
                            this.IconGroupViewBk = null;
                        }
                        break;
                }
            }
            else
            {
                switch (Kind)
                {
                    case GaldaLix.Model.Data.info.MonitorItemKind.Projector:
                        if (ErrorLevel.Level.Abnormal == this.ErrorInfoKind)
                        {
                            IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.ErrorUnselect];
                            IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.ErrorUnselect];
                        }
                        else if (ErrorLevel.Level.Processing == this.ErrorInfoKind)
                        {
                            IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.ProcessUnselect];
                            IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.ProcessUnselect];
                        }
                        else if (ErrorLevel.Level.Warning == this.ErrorInfoKind)
                        {
                            IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.WarningUnselect];
                            IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.WarningUnselect];
                        }
                        else
                        {
                            IconGroupViewBkBase = null;
                            IconGroupViewBk = null;
                        }
                        break;
                    case GaldaLix.Model.Data.info.MonitorItemKind.Group:
                    case GaldaLix.Model.Data.info.MonitorItemKind.Root:
                    case GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup:
                        if (ErrorLevel.Level.Abnormal == this.ErrorInfoKind)
                        {
                            if (this.IsExpanded)
                            {
                                IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.ErrorUnselect];
                                IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.ErrorUnselect];
                            }
                            else
                            {
                                IconGroupViewBkBase = null;
                                IconGroupViewBk = null;
                            }

                        }
                        else if (ErrorLevel.Level.Processing == this.ErrorInfoKind)
                        {
                            if (this.IsExpanded)
                            {
                                IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.ProcessUnselect];
                                IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.ProcessUnselect];
                            }
                            else
                            {
                                IconGroupViewBkBase = null;
                                IconGroupViewBk = null;
                            }

                        }
                        else if (ErrorLevel.Level.Warning == this.ErrorInfoKind)
                        {
                            if (this.IsExpanded)
                            {
                                IconGroupViewBkBase = bitmapImagesBKBase[(int)ResourceCollection.GroupViewIconBk.Type.WarningUnselect];
                                IconGroupViewBk = bitmapImagesBK[(int)ResourceCollection.GroupViewIconBk.Type.WarningUnselect];
                            }
                            else
                            {
                                IconGroupViewBkBase = null;
                                IconGroupViewBk = null;
                            }

                        }
                        else
                        {
                            IconGroupViewBkBase = null;
                            IconGroupViewBk = null;
                        }
                        break;
                }
            }
        }

        // プロジェクターのアイコンを更新
        public void UpdateIcon(string path = @"../")
        {
            // Reloads the icons for each kind from the record, then refreshes the backgrounds.
            // Nodes with icon index -1 or no record only get the background refresh.
            if (null != info && -1 != info.basicInfo.IconIndex)
            {
                if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == Kind)
                {
                    Icon = ResourceCollection.ProjectorIconLarge.GetBitmapImage((ResourceCollection.ProjectorIconLarge.Type)info.basicInfo.IconIndex, path);
                    // The small icon is always the same projector image, while the large and
                    // medium icons follow the icon index.
                    IconSmall = ResourceCollection.ProjectorIconSmall.GetBitmapImage(ResourceCollection.ProjectorIconSmall.Type.Projector1, path);
                    IconMedium = ResourceCollection.ProjectorIconMedium.GetBitmapImage((ResourceCollection.ProjectorIconMedium.Type)info.basicInfo.IconIndex, path);
                    // The PJLink badge appears only for PJLink projectors and is cleared
                    // otherwise. That is why the Protocol setter calls this method again.
                    if (GaldaLix.Model.Data.info.PjProtocol.PJLink == Protocol)
                    {
                        IconGroupViewPjLink = ResourceCollection.GroupIconOthers.GetBitmapImage(ResourceCollection.GroupIconOthers.Type.PJLink, path);
                        IconListViewPjLink = ResourceCollection.OtherIcons.GetBitmapImage(ResourceCollection.OtherIcons.Type.PJLink, path);
                    }
                    else
                    {
                        IconGroupViewPjLink = null;
                        IconListViewPjLink = null;
                    }
                }
                else
                {
                    // Group icons are computed in the Icon getter, so only a change notice is
                    // raised here. Groups have no medium icon.
                    NotifyPropertyChanged("Icon");
                    IconSmall = ResourceCollection.GroupIconSmall.GetBitmapImage((ResourceCollection.GroupIconSmall.Type)info.basicInfo.IconIndex, path);
                    IconMedium = null;
                }
            }
            UpdateIcon();
        }

        // グループのステータス更新
        public void UpdateGroupStatus()
        {
            // Recomputes a container's summary from its direct children. The container is watched
            // if any child is watched, acquiring if any child is acquiring, and takes the most
            // severe child level.
            GaldaLix.Model.Data.info.FLG_ITEM_WATCH watchStatus = GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF;
            GaldaLix.ViewModel.AcquiringFlg acquiringFlg = GaldaLix.ViewModel.AcquiringFlg.Off;
            ErrorLevel.Level requestLevel = ErrorLevel.Level.Normal;

            if (0 < nodeChilds.Count)
            {
                System.Collections.Generic.List<NodeItemData> data = nodeChilds.ToList();
                // Runs over a ToList snapshot and stops early once all three aggregates have
                // reached their strongest values, since later children cannot change them.
                for (int i = 0; i < data.Count; ++i)
                {
                    if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON == data[i].WatchStatus)
                    {
                        watchStatus = GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON;
                    }
                    if (GaldaLix.ViewModel.AcquiringFlg.On == data[i].AcquiringFlg)
                    {
                        acquiringFlg = GaldaLix.ViewModel.AcquiringFlg.On;
                    }
                    // A smaller Level value counts as more severe. Starting from Normal, a Warning
                    // child followed by an Abnormal child leaves requestLevel at Abnormal.
                    if (data[i].ErrorInfoKind < requestLevel)
                    {
                        requestLevel = data[i].ErrorInfoKind;
                    }
                    if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON == watchStatus &&
                        GaldaLix.ViewModel.AcquiringFlg.On == acquiringFlg &&
                        ErrorLevel.Level.Abnormal == requestLevel)
                    {
                        break;
                    }
                }
            }
            else
            {
                // An empty container counts as watched, while acquiring stays off and the level
                // stays Normal.
                watchStatus = GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON;
            }

            // The level is also stored directly here, because the private SetErrorInformation
            // stores nothing for a Group without children.
            this._ErrorInfoLevel = requestLevel;
            // The summary texts are emptied, and the count and priority become 0.
            SetErrorInformation(requestLevel, "", "", 0, 0);

            // Only Group nodes take over the acquiring and watch flags. Both setters recompute
            // from the children again and pass the value on to a Group parent. Root and
            // RootNonGroup keep their own flags.
            if (GaldaLix.Model.Data.info.MonitorItemKind.Group == this.Kind)
            {
                this.AcquiringFlg = acquiringFlg;
                this.WatchStatus = watchStatus;
                UpdateIcon(path);
            }
        }
        #endregion

        public ObservableCollection<NodeItemData> Nodes
        {
            get { return this.nodeChilds; }
            set { this.SetProperty(ref this.nodeChilds, value); }
        }

        public ObservableCollection<NodeItemData> NodesGroup
        {
            get
            {
                // Builds a new collection on every read that holds only the direct Group and
                // RootNonGroup children. Projectors and deeper levels are left out.
                ObservableCollection<NodeItemData> result = new ObservableCollection<NodeItemData>();
                for (int i = 0; i < this.nodeChilds.Count; i++)
                {
                    NodeItemData tempData = this.nodeChilds[i];
                    if (GaldaLix.Model.Data.info.MonitorItemKind.Group == tempData.Kind)
                    {
                        result.Add(tempData);
                    }
                    else if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == tempData.Kind)
                    {
                        result.Add(tempData);
                    }
                }
                return result;
            }
        }

        public ObservableCollection<NodeItemData> NodesProjector
        {
            get
            {
                ObservableCollection<NodeItemData> result = new ObservableCollection<NodeItemData>();
                // Flattens all projectors in the subtree, depth first in child order, with no
                // level filter.
                EnumNodeItemProjector(ref result, this.nodeChilds, NodeItemData.NodeItemFilterALL);
                return result;
            }
        }

        /// <summary>
        /// Links node under this one in both the view tree and the record (ParentUniqueID and the
        /// ItemInfo child list). It then re-sorts, refreshes the group summary and tells the
        /// subtree to recompute visibility. This method does not detach the node from an earlier
        /// parent.
        /// </summary>
        public void AddChild(NodeItemData node)
        {
            node.info.basicInfo.ParentUniqueID = this.info.UniqueID;
            node.Parent = this;
            this.info.AddChild(node.info.UniqueID);
            this.Nodes.Add(node);
            // Sorting right after Add puts the new node in name order, and the Nodes instance
            // itself stays the same.
            SortChildNodes();
            NotifyPropertyChanged("Nodes");
            // NodesGroup and NodesProjector are computed on read, so their bindings are refreshed
            // only when the added kind can appear in them.
            if (node.Kind == GaldaLix.Model.Data.info.MonitorItemKind.Group ||
                node.Kind == GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup)
            {
                NotifyPropertyChanged("NodesGroup");
            }
            if (node.Kind == GaldaLix.Model.Data.info.MonitorItemKind.Projector)
            {
                NotifyPropertyChanged("NodesProjector");
            }
            UpdateGroupStatus();
            NotifyPropertyChanged("NodesItemGroupView");
            NotifyPropertyChangedChildren("VisibilityGroupView");
        }

        // 子要素を名前でソート
        public void SortChildNodes(bool notifyPropertyChanged = false)
        {
            // Orders by Name with LINQ's stable sort, so equal names keep their earlier order. It
            // then clears and refills the existing collection, so bindings keep the same instance.
            ObservableCollection<NodeItemData> sortedNode = new ObservableCollection<NodeItemData>(Nodes.OrderBy(n => n.Name));
            Nodes.Clear();
            foreach (NodeItemData sortednode in sortedNode)
            {
                Nodes.Add(sortednode);
            }

            // In the root, the ungrouped holder is then moved to the end, after all the named
            // groups.
            if (Kind == GaldaLix.Model.Data.info.MonitorItemKind.Root)
            {
                UpdatePositionNonGroup();
            }

            // グループビューの並び替えは、必要な時しか行わないため、オプションをつけました。
            if (notifyPropertyChanged)
            {
                // Without the flag, only the Clear and Add collection events reach the views.
                NotifyPropertyChanged("Nodes");
                if (Kind == GaldaLix.Model.Data.info.MonitorItemKind.Group ||
                    Kind == GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup)
                {
                    NotifyPropertyChanged("NodesGroup");
                }
            }
        }


        // 自分の親要素にイベント通知
        public void UpdateParentEvent()
        {
            // Raises NodeItemUpdateParentEvent for any subscribers. With none, the empty default
            // handler makes this a no-op.
            NodeItemUpdateParentEvent();
        }

        /// <summary>
        /// Groupでないプロジェクターを最下段へ
        /// </summary>
        private void UpdatePositionNonGroup()
        {
            /// 機能概要：
            ///    グループに所属していないプロジェクタを常に下段へもってくる処理
            ///        必要な時のみ使用すること。
            try
            {
                // Finds the first RootNonGroup child and moves it to the last index. If there is
                // none, nothing changes. Any exception from the move is caught and ignored.
                NodeItemData tmp = null;
                foreach (NodeItemData item in this.Nodes)
                {
                    if (item.Kind == GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup)
                    {
                        tmp = item;
                        break;
                    }
                }
                if (tmp != null)
                {
                    int index = this.Nodes.IndexOf(tmp);
                    int last = this.Nodes.IndexOf(this.Nodes.Last());
                    this.Nodes.Move(index, last);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reverses AddChild. It sets the record's parent link to -1, clears the Parent reference,
        /// drops the child ID and the node, then refreshes the group summary. No re-sort is needed,
        /// because removal keeps the remaining order.
        /// </summary>
        public void RemoveChild(NodeItemData node)
        {
            node.info.basicInfo.ParentUniqueID = -1;
            node.Parent = null;
            this.info.DeleteChild(node.info.UniqueID);
            this.Nodes.Remove(node);
            NotifyPropertyChanged("NodesGroup");
            UpdateGroupStatus();
            NotifyPropertyChanged("NodesItemGroupView");
        }

        /// <summary>
        /// Recursively collects projectors into result, descending through Group and RootNonGroup
        /// children. Root children are neither collected nor descended into. A projector is added
        /// when the filter bit for its level is set: for example, filter NodeItemFilterWarning
        /// (0x4) adds only Warning projectors.
        /// </summary>
        private void EnumNodeItemProjector(ref ObservableCollection<NodeItemData> result, ObservableCollection<NodeItemData> nodes, uint filter = NodeItemFilterALL)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                NodeItemData node = nodes[i];
                if (GaldaLix.Model.Data.info.MonitorItemKind.Group == node.Kind ||
                    GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == node.Kind)
                {
                    // The recursion appends to the same result, so projectors come out in tree
                    // order.
                    EnumNodeItemProjector(ref result, node.Nodes, filter);
                }
                else if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == node.Kind)
                {
                    bool isValue = false;
                    switch (node.ErrorInfoKind)
                    {
                        case ErrorLevel.Level.Normal:
                            if (NodeItemData.NodeItemFilterNormal == (filter & NodeItemData.NodeItemFilterNormal))
                            {
                                isValue = true;
                            }
                            break;
                        case ErrorLevel.Level.Notify:
                            if (NodeItemData.NodeItemFilterNotify == (filter & NodeItemData.NodeItemFilterNotify))
                            {
                                isValue = true;
                            }
                            break;
                        case ErrorLevel.Level.Warning:
                            if (NodeItemData.NodeItemFilterWarning == (filter & NodeItemData.NodeItemFilterWarning))
                            {
                                isValue = true;
                            }
                            break;
                        case ErrorLevel.Level.Abnormal:
                            if (NodeItemData.NodeItemFilterError == (filter & NodeItemData.NodeItemFilterError))
                            {
                                isValue = true;
                            }
                            break;
                        case ErrorLevel.Level.Processing:
                            if (NodeItemData.NodeItemFilterProcess == (filter & NodeItemData.NodeItemFilterProcess))
                            {
                                isValue = true;
                            }
                            break;
                    }

                    if (true == isValue)
                    {
                        result.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Pre-order walk that adds every Group, RootNonGroup and projector, each container before
        /// its contents.
        /// </summary>
        private void EnumNodeItemAll(ref ObservableCollection<NodeItemData> result, ObservableCollection<NodeItemData> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                NodeItemData node = nodes[i];
                if (GaldaLix.Model.Data.info.MonitorItemKind.Group == node.Kind ||
                    GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == node.Kind)
                {
                    result.Add(node);
                    EnumNodeItemAll(ref result, node.Nodes);
                }
                else if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == node.Kind)
                {
                    result.Add(node);
                }
            }
        }

        // data駆動化
        // 下位ノードを検索
        public NodeItemData FindChildItem(int UniqueID)
        {
            // Depth-first search below this node for a UniqueID. The node itself is never matched,
            // projectors are not searched into, and null is returned when nothing matches.
            NodeItemData result = null;

            // Iterates a ToList snapshot, so changes to the children during the search do not
            // disturb the loop. An exception on one child is logged, and the search goes on with
            // the next.
            System.Collections.Generic.List<NodeItemData> nodeChildren = this.nodeChilds.ToList();
            for (int i = 0; i < nodeChildren.Count; ++i)
            {
                try
                {
                    NodeItemData node = nodeChildren[i];
                    // The ID is checked before the kind test, so projectors are still found as
                    // direct matches.
                    if (node.ID == UniqueID)
                    {
                        result = node;
                        break;
                    }
                    if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == node.Kind)
                    {
                        continue;
                    }
                    // Groups and holders are searched recursively, and the first non-null result
                    // stops the loop.
                    result = node.FindChildItem(UniqueID);
                    if (null != result)
                    {
                        break;
                    }
                }
                catch (System.Exception e)
                {
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "NodeItemData.FindChildItem", e);
                }
            }

            return result;
        }

        public ObservableCollection<NodeItemData> NodesItemGroupView
        {
            get
            {
                // Flattened list for the group view canvas. It holds each top-level Group followed
                // by its whole subtree, the projectors inside the ungrouped holder without the
                // holder itself, and direct projectors. The same instance is cleared and refilled
                // on each read.
                this._NodesItemGroupView.Clear();
                for (int i = 0; i < this.nodeChilds.Count; i++)
                {
                    NodeItemData tempData = this.nodeChilds[i];
                    if (GaldaLix.Model.Data.info.MonitorItemKind.Group == tempData.Kind)
                    {
                        _NodesItemGroupView.Add(tempData);
                        EnumNodeItemAll(ref _NodesItemGroupView, tempData.Nodes);
                    }
                    else if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == tempData.Kind)
                    {
                        EnumNodeItemProjector(ref _NodesItemGroupView, tempData.Nodes, NodeItemData.NodeItemFilterALL);
                    }
                    else if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == tempData.Kind)
                    {
                        _NodesItemGroupView.Add(tempData);
                    }
                }
                return _NodesItemGroupView;
            }
        }

        /// <summary>
        /// Raises the change for propertyName on every descendant, depth first, but not on this
        /// node.
        /// </summary>
        private void NotifyPropertyChangedChildren(string propertyName)
        {
            foreach (NodeItemData child in this.nodeChilds)
            {
                // Each child is notified before its own descendants.
                child.NotifyPropertyChanged(propertyName);
                child.NotifyPropertyChangedChildren(propertyName);
            }
        }

        /// <summary>
        /// ObservableCollectionを任意の条件にてグループ構成ノードまでコピー
        /// </summary>
        private static void CopyObservableCollectionGroupTree(ObservableCollection<NodeItemData> src, NodeItemData selectParent, ref ObservableCollection<NodeItemData> dest, ref NodeItemData destSelectParent, NodeItemData newItemParent = null)
        {
            // Recursive worker that rebuilds dest as copies of the Group and RootNonGroup entries
            // in src. It drops Root and projector entries and descends through NodesGroup, so the
            // copies hold only containers. The copy whose ID matches selectParent is marked
            // selected and returned through destSelectParent; all others start unselected.
            dest.Clear();
            for (int i = 0; i < src.Count; i++)
            {
                NodeItemData item = src[i];
                if (GaldaLix.Model.Data.info.MonitorItemKind.Root == item.Kind ||
                    GaldaLix.Model.Data.info.MonitorItemKind.Projector == item.Kind)
                {
                    continue;
                }

                NodeItemData src_NodeItem = new NodeItemData(item);
                src_NodeItem.Parent = newItemParent;
                // The backing field is cleared directly, so no change is raised for the fresh
                // copy. A matching copy then goes through the setter.
                src_NodeItem.isSelectedTreeView = false;
                if (null != selectParent)
                {
                    if (src_NodeItem.ID == selectParent.ID)
                    {
                        // If several copies match, the last one visited becomes destSelectParent.
                        src_NodeItem.IsSelectedTreeView = true;
                        destSelectParent = src_NodeItem;
                    }
                }

                ObservableCollection<NodeItemData> newNodes = new ObservableCollection<NodeItemData>();
                // Children are copied from the original item, not from the copy, because the copy
                // constructor does not take over Nodes.
                CopyObservableCollectionGroupTree(item.NodesGroup, selectParent, ref newNodes, ref destSelectParent, src_NodeItem);
                src_NodeItem.Nodes = newNodes;

                dest.Add(src_NodeItem);
            }
        }

        /// <summary>
        /// ObservableCollectionを任意の条件にてグループ構成ノードまでコピー
        /// 機能：
        ///     コピー先のTreeViewで直近のIsSelectedTreeViewを持っているオブジェクトを取得
        ///         取得できなかった場合はRootNonGroup(必ずコピー先の構成に存在する)
        /// </summary>
        public static void CopyObservableCollectionGroupTree(ObservableCollection<NodeItemData> src, NodeItemData selectParent, ref ObservableCollection<NodeItemData> dest, ref NodeItemData destSelectParent)
        {
            // If no copy matched selectParent, or selectParent was null, the top-level
            // RootNonGroup copy is selected instead. Only the first level of dest is searched for
            // it. destSelectParent must be null on entry, since a non-null value skips this
            // fallback.
            CopyObservableCollectionGroupTree(src, selectParent, ref dest, ref destSelectParent, null);
            // 見つからなかった場合はGroupなしグループを設定
            if (null == destSelectParent)
            {
                foreach (NodeItemData item in dest)
                {
                    if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == item.Kind)
                    {
                        destSelectParent = item;
                        destSelectParent.IsSelectedTreeView = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ObservableCollectionを任意の条件にてプロジェクタ構成ノードまでコピー
        /// </summary>
        private static void CopyObservableCollectionProjectorTree(ObservableCollection<NodeItemData> src, bool enumMBSupport, bool resetSelected, ref ObservableCollection<NodeItemData> dest, NodeItemData newItemParent = null)
        {
            // Recursive worker that copies src into dest, skipping empty (Null) entries and PJLink
            // entries. With enumMBSupport, it also drops containers without children, EscVp
            // projectors without message broadcast support, and Groups left empty after filtering.
            // Each copy gets the original's icons, a fresh initial expanded state and
            // newItemParent as its Parent.
            dest.Clear();
            for (int i = 0; i < src.Count; i++)
            {
                NodeItemData item = src[i];
                if (GaldaLix.Model.Data.info.MonitorItemKind.Null == item.Kind ||
                    PjProtocol.PJLink == item.Protocol)
                {
                    continue;
                }

                if (enumMBSupport)
                {
                    bool isNode = (GaldaLix.Model.Data.info.MonitorItemKind.Root == item.Kind ||
                          GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == item.Kind ||
                          GaldaLix.Model.Data.info.MonitorItemKind.Group == item.Kind);
                    if (isNode)
                    {
                        // A container with no children at all is dropped before anything is
                        // copied.
                        if (0 >= item.Nodes.Count)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Only EscVp projectors are tested for broadcast support. A projector with
                        // any other protocol that reaches this point is kept.
                        if (PjProtocol.EscVp == item.Protocol &&
                            false == item.IsSupportMessageBroadcast)
                        {
                            continue;
                        }
                    }
                }

                NodeItemData src_NodeItem = new NodeItemData(item);
                if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == item.Kind)
                {
                    // Enabled before IsExpanded is assigned. Otherwise the IsExpanded setter would
                    // force the holder back to true.
                    src_NodeItem.IsEnableNonGroupExpand = true;
                }
                // The copy constructor loads no icons, so the original's images are carried over.
                src_NodeItem.Icon = item.Icon;
                src_NodeItem.IconSmall = item.IconSmall;
                src_NodeItem.IconMedium = item.IconMedium;
                // The copy's expanded state is recomputed from the original's kind and children,
                // not copied.
                src_NodeItem.IsExpanded = InitializeObservableCollectionProjectorTreeExpanded(item);
                src_NodeItem.Parent = newItemParent;
                // With resetSelected, the copy starts unselected in both the list and the tree,
                // whatever the original showed.
                if (resetSelected)
                {
                    src_NodeItem.IsSelected = false;
                    src_NodeItem.IsSelectedTreeView = false;
                }

                bool isNode2 = (GaldaLix.Model.Data.info.MonitorItemKind.Root == item.Kind ||
                               GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == item.Kind ||
                               GaldaLix.Model.Data.info.MonitorItemKind.Group == item.Kind);
                if (isNode2)
                {
                    ObservableCollection<NodeItemData> newNodes = new ObservableCollection<NodeItemData>();
                    CopyObservableCollectionProjectorTree(item.Nodes, enumMBSupport, resetSelected, ref newNodes, src_NodeItem);

                    // Empty Groups are dropped only after their children have been filtered, so a
                    // Group whose projectors were all excluded disappears too. RootNonGroup copies
                    // are kept even when emptied.
                    if (enumMBSupport && GaldaLix.Model.Data.info.MonitorItemKind.Group == item.Kind)
                    {
                        // MBが有効だった場合は子どもがいないGroup要素は除外
                        if (0 >= newNodes.Count)
                        {
                            continue;
                        }
                    }

                    // Children are sorted by Name into a new collection, which is assigned through
                    // the Nodes setter.
                    src_NodeItem.Nodes = new ObservableCollection<NodeItemData>(newNodes.OrderBy(n => n.Name));
                }

                dest.Add(src_NodeItem);
            }
        }

        /// <summary>
        /// ObservableCollectionを任意の条件にてプロジェクタ構成ノードまでコピー
        /// </summary>
        public static void CopyObservableCollectionProjectorTree(ObservableCollection<NodeItemData> src, bool enumMBSupport, bool resetSelected, ref ObservableCollection<NodeItemData> dest)
        {
            // Starts the recursion with no parent, so the top-level copies have a null Parent.
            CopyObservableCollectionProjectorTree(src, enumMBSupport, resetSelected, ref dest, null);
        }

        /// <summary>
        /// IsExpandedプロパティの初期化
        /// </summary>
        private static bool InitializeObservableCollectionProjectorTreeExpanded(NodeItemData item)
        {
            // 展開情報を取得
            bool isExpanded = item.IsExpanded;
            // ルートの初期化
            if (GaldaLix.Model.Data.info.MonitorItemKind.Root == item.Kind)
            {
                // 展開
                isExpanded = true;
                // Root always starts expanded, and the ungrouped holder always starts collapsed,
                // whatever they showed before.
                return isExpanded;
            }
            // 非グループの初期化
            else if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == item.Kind)
            {
                // 折り畳む
                isExpanded = false;
                return isExpanded;
            }
            // それ以外の場合はグループが存在する場合は展開、存在しない場合は折り畳む
            if (0 < item.Nodes.Count)
            {
                // Other containers expand when at least one direct child is a Group, and collapse
                // when they have children but none is a Group. With no children, the current
                // IsExpanded is kept.
                bool isFind = false;
                for (int i = 0; i < item.Nodes.Count; i++)
                {
                    if (GaldaLix.Model.Data.info.MonitorItemKind.Group == item.Nodes[i].Kind)
                    {
                        isExpanded = true;
                        isFind = true;
                        break;
                    }
                }
                if (false == isFind)
                {
                    isExpanded = false;
                }
            }

            return isExpanded;
        }

        /// <summary>
        /// グループなしに属しているグループ(MP-Reporter-MyThinkに存在する)をを下へ移動
        /// </summary>
        public static void MoveNoGroupItem(ref ObservableCollection<NodeItemData> src)
        {
            // Treats src[0] as the top node. Every RootNonGroup child is replaced by a copy that
            // can be collapsed, starts collapsed and holds copies of the original's children, and
            // the copy is appended at the end. An empty src or any other failure is caught and
            // logged.
            NodeItemData copyItem = null;
            try
            {
                for (int i = 0; i < src[0].Nodes.Count; i++)
                {
                    if (src[0].Nodes[i].Kind == GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup)
                    {
                        copyItem = new NodeItemData(src[0].Nodes[i]);
                        // The copies' children point at copyItem, and copyItem points at src[0],
                        // because the copy constructor sets neither link.
                        copyItem.Parent = src[0];
                        copyItem.IsEnableNonGroupExpand = true;
                        copyItem.IsExpanded = false;
                        for (int ii = 0; ii < src[0].Nodes[i].Nodes.Count; ii++)
                        {
                            NodeItemData item = null;
                            item = new NodeItemData(src[0].Nodes[i].Nodes[ii]);
                            item.Parent = copyItem;
                            copyItem.Nodes.Add(item);
                        }
                        // The original is removed before the copy is appended, so the holder ends
                        // up last.
                        src[0].Nodes.RemoveAt(i);
                        src[0].Nodes.Add(copyItem);
                    }
                }
            }
            catch (System.Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "GroupTreeView Error", e);
            }
        }

        #region プロジェクター情報
        // IPアドレス
        public string IpAddress
        {
            get
            {
                return info.projectorInfo.IpAddress;
            }
            set
            {
                // The sort key is recomputed from the new address straight away and announced, so
                // list sorting follows the change.
                SetProperty(ref info.projectorInfo.IpAddress, value);
                _IpAddressSortKey = Tools.IPAddressToZeroFillIPAddress(IpAddress);
                NotifyPropertyChanged("IpAddressSortKey");
            }
        }

        // IPアドレスソートキー
        public string IpAddressSortKey
        {
            get
            {
                // Computed lazily on the first read. If the result is empty, it is computed again
                // on every read.
                if (String.IsNullOrEmpty(_IpAddressSortKey))
                {
                    _IpAddressSortKey = Tools.IPAddressToZeroFillIPAddress(IpAddress);
                }
                return _IpAddressSortKey;
            }
        }

        // プロトコル
        public PjProtocol Protocol
        {
            get
            {
                return info.projectorInfo.Protocol;
            }
            set
            {
                // A protocol change reloads the icons, which adds or clears the PJLink badges.
                SetProperty(ref info.projectorInfo.Protocol, value);
                UpdateIcon(path);
            }
        }

        // 登録方式
        public PjRegMethod RegMethod
        {
            get
            {
                return info.projectorInfo.RegMethod;
            }
            set
            {
                // ProjectorName and Manufacturer depend on the registration method, so both are
                // announced.
                SetProperty(ref info.projectorInfo.RegMethod, value);
                NotifyPropertyChanged("ProjectorName");
                NotifyPropertyChanged("Manufacturer");
            }
        }

        // パスワード
        public string Password
        {
            get
            {
                return info.projectorInfo.Password;
            }
            set
            {
                SetProperty(ref info.projectorInfo.Password, value);
            }
        }

        public string ProjectorName
        {
            get
            {
                // Only automatically registered projectors show the stored name. Any other method
                // shows the unknown marker even if a value is stored; MacAddress and Manufacturer
                // follow the same rule.
                if (GaldaLix.Model.Data.info.PjRegMethod.Auto != RegMethod)
                {
                    return InformationUnKnown;
                }
                return info.projectorInfo.ProjectorName;
            }
            set
            {
                SetProperty(ref info.projectorInfo.ProjectorName, value);
            }
        }

        public string MacAddress
        {
            get
            {
                if (GaldaLix.Model.Data.info.PjRegMethod.Auto != RegMethod)
                {
                    return InformationUnKnown;
                }
                return info.projectorInfo.MacAddress;
            }
            set
            {
                SetProperty(ref info.projectorInfo.MacAddress, value);
            }
        }

        public string SerialNumber
        {
            get
            {
                string sn = info.projectorInfo.SerialNumber;
                // A null or empty serial number reads as the unknown marker.
                if (String.IsNullOrEmpty(sn))
                {
                    return InformationUnKnown;
                }
                return sn;
            }
            set
            {
                SetProperty(ref info.projectorInfo.SerialNumber, value);
                // SerialNumberString falls back on this value, so it is announced too.
                NotifyPropertyChanged("SerialNumberString");
            }
        }

        public string SerialNumberRegistered
        {
            get
            {
                return info.projectorInfo.SerialNumber_Registered;
            }
            set
            {
                SetProperty(ref info.projectorInfo.SerialNumber_Registered, value);
            }
        }

        public string SerialNumberString
        {
            get
            {
                // Prefers the serial read from the projector, then the registered serial, then the
                // unknown marker. For example, an empty read serial and a registered value X give
                // X.
                string sn = info.projectorInfo.SerialNumber;
                if (!String.IsNullOrEmpty(sn))
                {
                    return sn;
                }
                sn = info.projectorInfo.SerialNumber_Registered;
                if (!String.IsNullOrEmpty(sn))
                {
                    return sn;
                }
                return InformationUnKnown;
            }
        }

        public string ModelNumber
        {
            get
            {
                return info.projectorInfo.ModelNumber;
            }
            set
            {
                SetProperty(ref info.projectorInfo.ModelNumber, value);
            }
        }

        public GaldaLix.Model.Data.info.LightSourceType LSType
        {
            get
            {
                return info.projectorInfo.LSType;
            }
            set
            {
                SetProperty(ref info.projectorInfo.LSType, value);
                // LightSource is derived from this type, so it is announced too.
                NotifyPropertyChanged("LightSource");
            }
        }

        public string LightSource
        {
            get
            {
                string retString = string.Empty;
                // Lamp and Laser map to localized text. Any other type shows the unknown marker.
                switch (LSType)
                {
                    case GaldaLix.Model.Data.info.LightSourceType.Lamp:
                        retString = Properties.Resources.LOC_LAMP;
                        break;
                    case GaldaLix.Model.Data.info.LightSourceType.Laser:
                        retString = Properties.Resources.LOC_LASER;
                        break;
                    default:
                        retString = InformationUnKnown;
                        break;
                }
                return retString;
            }
        }

        public string Manufacturer
        {
            get
            {
                if (GaldaLix.Model.Data.info.PjRegMethod.Auto != RegMethod)
                {
                    return InformationUnKnown;
                }
                return info.projectorInfo.Manufacturer;
            }
            set
            {
                SetProperty(ref info.projectorInfo.Manufacturer, value);
            }
        }

        public int ESCVPnetIMType
        {
            get
            {
                return info.projectorInfo.IMType;
            }
            set
            {
                SetProperty(ref info.projectorInfo.IMType, value);
            }
        }

        public ESCVPnetVersion ESCVPnetVersion
        {
            get
            {
                return info.projectorInfo.ESCVPnetVersion;
            }
            set
            {
                SetProperty(ref info.projectorInfo.ESCVPnetVersion, value);
            }
        }

        public int PJLinkClass
        {
            get
            {
                return info.projectorInfo.PJLinkClass;
            }
            set
            {
                SetProperty(ref info.projectorInfo.PJLinkClass, value);
            }
        }

        public bool IsImportProjector { get; set; }

        public bool IsPJInfoReAcquisition
        {
            get { return info.projectorInfo.IsPJInfoReAcquisition; }
            set { this.SetProperty(ref info.projectorInfo.IsPJInfoReAcquisition, value); }
        }

        public bool IsNotifyWebLogCollectionStatusLog { get; set; } = false;
        public bool IsNotifyWebLogCollectionEventLog { get; set; } = false;
        public bool IsNotifyWebLogCollectionConfigLog { get; set; } = false;


        // プロジェクター監視状態
        // グループの場合は配下のプロジェクターから設定。
        public GaldaLix.Model.Data.info.FLG_ITEM_WATCH WatchStatus
        {
            get
            {
                return info.basicInfo.WatchStatus;
            }
            set
            {
                // Projectors take the value as given. A Group is watched if any direct child is
                // watched, ignoring the value, unless it has no children, in which case the value
                // is taken. Root and RootNonGroup always store OFF.
                GaldaLix.Model.Data.info.FLG_ITEM_WATCH setValue = GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF;
                // プロジェクターの場合はそのまま値を設定
                if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == Kind)
                {
                    setValue = value;
                }
                // グループの場合は配下にONのプロジェクターが存在したらグループもON
                else if (GaldaLix.Model.Data.info.MonitorItemKind.Group == Kind)
                {
                    if (0 < nodeChilds.Count)
                    {
                        System.Collections.Generic.List<NodeItemData> data = nodeChilds.ToList();
                        for (int i = 0; i < data.Count; ++i)
                        {
                            if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON == data[i].WatchStatus)
                            {
                                setValue = GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON;
                                break;
                            }
                        }
                    }
                    else
                    {
                        setValue = value;
                    }
                }

                // Monitor OFF時は情報更新中を無効にする
                if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF == setValue)
                {
                    // Turning watching off also stops acquiring, clears the detail readings and
                    // replaces the error list for the projector's protocol with a fresh empty one,
                    // so old readings are no longer shown.
                    this.AcquiringFlg = AcquiringFlg.Off;
                    this.ResetProjectorDetailInfo();
                    if (GaldaLix.Model.Data.info.PjProtocol.EscVp == this.Protocol)
                    {
                        SetErrorInformation(new ErrorInfoSourceESCVPnet());
                    }
                    else if (GaldaLix.Model.Data.info.PjProtocol.PJLink == this.Protocol)
                    {
                        SetErrorInformation(new ErrorInfoSourcePJLink());
                    }
                }

                // After storing, the non-monitoring overlay, the backgrounds and the list colours
                // are refreshed in that order.
                SetProperty(ref info.basicInfo.WatchStatus, setValue, "WatchStatus");
                NotifyPropertyChanged("IconGroupViewNonMonitor");
                UpdateIcon();
                setListColor();
                if (null != Parent && GaldaLix.Model.Data.info.MonitorItemKind.Group == Parent.Kind)
                {
                    // Pushes the change upward. A Group parent recomputes its own watch state from
                    // its children and passes it on to its own Group parent, stopping at the first
                    // ancestor that is not a Group.
                    Parent.WatchStatus = info.basicInfo.WatchStatus;
                }
            }
        }

        // 情報取得中
        // グループの場合は配下のプロジェクターから設定。
        public GaldaLix.ViewModel.AcquiringFlg AcquiringFlg
        {
            get
            {
                return this.acquiringFlg;
            }
            set
            {
                // Projectors take the value as given. A Group is acquiring while any direct child
                // is, whatever value is passed. Every other case, including an empty Group, stores
                // Off.
                AcquiringFlg setValue = GaldaLix.ViewModel.AcquiringFlg.Off;
                // プロジェクターの場合はそのまま値を設定
                if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == Kind)
                {
                    setValue = value;
                }
                // グループの場合は配下に情報更新中のプロジェクターが存在したらグループも情報更新中
                else if (GaldaLix.Model.Data.info.MonitorItemKind.Group == Kind &&
                    0 < nodeChilds.Count)
                {
                    System.Collections.Generic.List<NodeItemData> nodes = nodeChilds.ToList();
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        // An exception while reading a child is logged, and that child is skipped.
                        try
                        {
                            if (GaldaLix.ViewModel.AcquiringFlg.On == nodes[i].AcquiringFlg)
                            {
                                setValue = GaldaLix.ViewModel.AcquiringFlg.On;
                                break;
                            }
                        }
                        catch (System.Exception e)
                        {
                            Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "NodeItemData.AcquiringFlg[Group]", e);
                        }
                    }
                }

                this.SetProperty(ref this.acquiringFlg, setValue, "AcquiringFlg");
                NotifyPropertyChanged("IconGroupViewStatus");
                NotifyPropertyChanged("IconListViewStatus");
                UpdateIcon();
                if (null != Parent && GaldaLix.Model.Data.info.MonitorItemKind.Group == Parent.Kind)
                {
                    // Propagates up the chain of Group parents in the same way as WatchStatus.
                    Parent.AcquiringFlg = this.acquiringFlg;
                }
            }
        }

        // --プロジェクター詳細情報--
        // プロジェクター - 電源状態
        public GaldaLix.Model.Data.info.PowerStatus StatusPower
        {
            get
            {
                return info.projectorDetailInfo.PowerStatus;
            }
            set
            {
                // Setting the power state refreshes the power icon, the tooltip and the
                // input-source text. Off and StandbyError clear the input source for the current
                // protocol and set AV mute to Null. WarmUp sets AV mute to Off.
                SetProperty(ref info.projectorDetailInfo.PowerStatus, value);
                NotifyPropertyChanged("IconListviewPowerStatus");
                NotifyPropertyChanged("InputSourceString");
                NotifyPropertyChanged("TooltipIconListviewPowerStatus");
                if (GaldaLix.Model.Data.info.PowerStatus.Off == value ||
                    GaldaLix.Model.Data.info.PowerStatus.StandbyError == value)
                {
                    if (PjProtocol.EscVp == Protocol)
                    {
                        SourceESCVPnet = InputSourceESCVPnet.Source.Unknown;
                    }
                    else if (PjProtocol.PJLink == Protocol)
                    {
                        SourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
                    }
                    // The power state is stored before StatusAVMute is written, so the mute setter
                    // already sees the new state.
                    StatusAVMute = AVMuteStatus.Null;
                }
                if (GaldaLix.Model.Data.info.PowerStatus.WarmUp == value)
                {
                    // WarmUp is already stored at this point, so the mute setter accepts Off.
                    StatusAVMute = AVMuteStatus.Off;
                }
            }
        }

        public int StatusPowerSortKey
        {
            get
            {
                // Sort order: On 100, On with AV mute 200, WarmUp 300, CoolDown 400, Off 500,
                // StandbyError 600, and Null or anything else 700. A muted running projector
                // therefore sorts right after the unmuted ones.
                int sort = 0;
                switch (StatusPower)
                {
                    case GaldaLix.Model.Data.info.PowerStatus.On:
                        sort = 100;
                        if (GaldaLix.Model.Data.info.AVMuteStatus.On == this.StatusAVMute)
                        {
                            sort = 200;
                        }
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.Off:
                        sort = 500;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.WarmUp:
                        sort = 300;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.CoolDown:
                        sort = 400;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.StandbyError:
                        sort = 600;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.Null:
                    default:
                        sort = 700;
                        break;
                }
                return sort;
            }
        }

        // プロジェクター - AV無効
        public GaldaLix.Model.Data.info.AVMuteStatus StatusAVMute
        {
            get
            {
                return info.projectorDetailInfo.AVMuteStatus;
            }
            set
            {
                // 投写状態
                if (GaldaLix.Model.Data.info.AVMuteStatus.Null == value)
                {
                    // Null 値は設定可能にする。
                    SetProperty(ref(info.projectorDetailInfo.AVMuteStatus), value, "IconListviewAVMuteStatus");
                }
                else
                {
                    // 電源の状態がOnかWarmUp
                    if (GaldaLix.Model.Data.info.PowerStatus.Off != StatusPower &&
                        GaldaLix.Model.Data.info.PowerStatus.StandbyError != StatusPower)
                    {
                        // Non-null values are accepted only while the power state is neither Off
                        // nor StandbyError. For example, with power Off, setting On is ignored and
                        // the value stays Null, as StatusPower left it. The change is raised under
                        // the name IconListviewAVMuteStatus, which makes the icon getter recompute
                        // its visibilities.
                        SetProperty(ref(info.projectorDetailInfo.AVMuteStatus), value, "IconListviewAVMuteStatus");
                    }
                }
            }
        }

        public int AVMuteSortKey
        {
            get
            {
                // Only On and WarmUp distinguish the mute state: muted 100, unmuted 200, unknown
                // 300. Off, CoolDown and StandbyError give 400, and Null or unlisted states give
                // 500.
                int sort = 0;
                switch (StatusPower)
                {
                    case GaldaLix.Model.Data.info.PowerStatus.On:
                    case GaldaLix.Model.Data.info.PowerStatus.WarmUp:
                        if (AVMuteStatus.On == StatusAVMute)
                        {
                            sort = 100;
                        }
                        else if (AVMuteStatus.Off == StatusAVMute)
                        {
                            sort = 200;
                        }
                        else
                        {
                            sort = 300;
                        }
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.Off:
                    case GaldaLix.Model.Data.info.PowerStatus.CoolDown:
                    case GaldaLix.Model.Data.info.PowerStatus.StandbyError:
                        sort = 400;
                        break;
                    case GaldaLix.Model.Data.info.PowerStatus.Null:
                    default:
                        sort = 500;
                        break;
                }
                return sort;
            }
        }

        //  プロジェクター - ランプ使用時間
        public void SetLightSource(List<int> lightSource)
        {
            // Keeps at most the first two values and counts them in LightingSourceCount. For
            // example, [1200, 800, 50] stores 1200 and 800 with count 2. An empty list sets the
            // count to 0 without clearing the stored times. LightingTime must have room for two
            // entries.
            info.projectorDetailInfo.LightingSourceCount = 0;
            for (int i = 0; i < lightSource.Count; i++)
            {
                if (0 == i)
                {
                    info.projectorDetailInfo.LightingTime[0] = lightSource[i];
                    info.projectorDetailInfo.LightingSourceCount++;
                }
                else if (1 == i)
                {
                    info.projectorDetailInfo.LightingTime[1] = lightSource[i];
                    info.projectorDetailInfo.LightingSourceCount++;
                }
            }
            NotifyPropertyChanged("LightingTimeString");
        }

        public int LightSourceCount
        {
            get { return info.projectorDetailInfo.LightingSourceCount; }
        }

        public int[] LightSourceTime
        {
            get { return info.projectorDetailInfo.LightingTime; }
        }

        public int LightSourceTimeBigger
        {
            get
            {
                int time = 0;
                // Largest of the first LightSourceCount times, or 0 when there are none. For
                // example, [1200, 800] gives 1200.
                if (LightSourceCount == 0)
                {
                    // 処理なし
                }
                else if (LightSourceCount == 1)
                {
                    time = info.projectorDetailInfo.LightingTime[0];
                }
                else if (LightSourceCount > 1)
                {
                    time = info.projectorDetailInfo.LightingTime[0];
                    for (int i = 0; i < LightSourceCount; ++i)
                    {
                        if (info.projectorDetailInfo.LightingTime[i] > time)
                        {
                            time = info.projectorDetailInfo.LightingTime[i];
                        }
                    }
                }
                return time;
            }
        }

        public int LightSourceTimeSmaller
        {
            get
            {
                int time = 0;
                // Smallest of the stored times. For example, [1200, 800] gives 800, and no light
                // sources give 0.
                if (LightSourceCount == 0)
                {
                    // 処理なし
                }
                else if (LightSourceCount == 1)
                {
                    time = info.projectorDetailInfo.LightingTime[0];
                }
                else if (LightSourceCount > 1)
                {
                    time = info.projectorDetailInfo.LightingTime[0];
                    for (int i = 0; i < LightSourceCount; ++i)
                    {
                        if (info.projectorDetailInfo.LightingTime[i] < time)
                        {
                            time = info.projectorDetailInfo.LightingTime[i];
                        }
                    }
                }
                return time;
            }
        }

        public string LightingTimeString
        {
            get
            {
                string status_string = string.Empty;

                // Joins each time with an H suffix, separated by spaces. For example, [1200, 800]
                // gives "1200H 800H", and count 0 gives the unknown marker.
                if (LightSourceCount == 0)
                {
                    return InformationUnKnown;
                }

                for (int i = 0; i < LightSourceCount; ++i)
                {
                    int tmp_time = info.projectorDetailInfo.LightingTime[i];
                    if (i > 0)
                    {
                        status_string += " ";
                    }
                    status_string += String.Format("{0}H", tmp_time);
                }

                return status_string;
            }
        }

        // プロジェクター - 吸気温度
        public GaldaLix.Model.Data.info.TemperatureLv TemperatureLevel
        {
            get
            {
                return info.projectorDetailInfo.TempLevel;
            }
            set
            {
                // Both temperature icons are derived from the level, so both are announced.
                SetProperty(ref info.projectorDetailInfo.TempLevel, value);
                NotifyPropertyChanged("IconGroupViewTempLevel");
                NotifyPropertyChanged("IconListViewTempLevel");
            }
        }

        public string IntakeAirTemperatureString
        {
            get
            {
                string strTemp = InformationUnKnown;
                double fTemp = IntakeAirTemperature;
                // -1 is the value ResetProjectorDetailInfo stores for no reading, and it shows the
                // unknown marker. Otherwise Celsius and Fahrenheit are shown with one decimal: for
                // example, 25 gives 25.0℃/77.0℉.
                if (-1 == fTemp)
                {
                    return strTemp;
                }

                try
                {
                    double degC = (double)fTemp;
                    double degF = (double)fTemp * 9.0 / 5.0 + 32;
                    strTemp = String.Format("{0:0.0}℃/{1:0.0}℉", degC, degF);
                }
                catch
                {
                    strTemp = InformationUnKnown;
                }

                return strTemp;
            }
        }

        public double IntakeAirTemperature
        {
            get
            {
                return info.projectorDetailInfo.IntakeAirTemp;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.IntakeAirTemp, value);
                NotifyPropertyChanged("IntakeAirTemperatureString");
            }
        }

        /// <summary>
        /// Returns every live reading to its no-data value through the setters, so icons and texts
        /// refresh. Power goes to Null first, the light times are cleared with an empty list, and
        /// temperature becomes -1. Processing and auto-correction state are cleared, and the input
        /// source is reset for the current protocol.
        /// </summary>
        private void ResetProjectorDetailInfo()
        {
            StatusPower = PowerStatus.Null;
            StatusAVMute = AVMuteStatus.Null;
            SetLightSource(new System.Collections.Generic.List<int>());
            TemperatureLevel = GaldaLix.Model.Data.info.TemperatureLv.Unknown;
            this.ConstantBrightnessRemainsEnable = false;
            this.ConstantBrightnessRemainsTime = -1;
            ProcessedItem = ProcessItem.Non;
            EnableAutoCorrection = GaldaLix.Model.Data.info.AutoCorrectionType.NoFunction;
            IntakeAirTemperature = -1;
            if (GaldaLix.Model.Data.info.PjProtocol.EscVp == this.Protocol)
            {
                this.SourceESCVPnet = InputSourceESCVPnet.Source.Unknown;
            }
            else if (GaldaLix.Model.Data.info.PjProtocol.PJLink == this.Protocol)
            {
                this.SourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
            }
        }

        public ErrorInfoSourceESCVPnet ErrorInformationListESCVPnet
        {
            get { return info.projectorDetailInfo.ErrorInfoESCVPnet; }
        }

        public ErrorInfoSourcePJLink ErrorInformationListPJLink
        {
            get { return info.projectorDetailInfo.ErrorInfoPJLink; }
        }

        // DataBinding対象
        public ErrorLevel.Level ErrorInfoKind
        {
            // Read-only summary values, set by SetErrorInformation and UpdateGroupStatus.
            get { return _ErrorInfoLevel; }
        }

        public string ErrorInformationString
        {
            get { return _ErrorInfoString; }
        }

        public string ErrorInformationToolTip
        {
            get { return _ErrorInfoTooltip; }
        }

        public int ErrorInformationPriority
        {
            get { return _ErrorInformationPriority; }
        }

        public int ErrorInformationCount
        {
            get { return _ErrorInfoCount; }
        }

        /// <summary>
        /// Clears both protocol error lists and returns the summary to Normal with empty texts,
        /// count 0 and priority 300. Unlike the SetErrorInformation overloads, it leaves
        /// AcquiringFlg and the detail readings alone.
        /// </summary>
        public void ResetErrorInformation()
        {
            ErrorLevel.Level level = ErrorLevel.Level.Normal;
            String before = String.Empty;
            String after = String.Empty;
            int count = 0;
            int priority = 300;

            info.projectorDetailInfo.ErrorInfoESCVPnet.Init();
            info.projectorDetailInfo.ErrorInfoPJLink.Init();
            SetErrorInformation(level, before, after, count, priority);
        }

        // 更新 ESC/VP.net
        public void SetErrorInformation(ErrorInfoSourceESCVPnet newStatus, bool isUpdateVisibilityListView = true)
        {
            // Stores the new EscVp status, then adds or removes the latest-firmware notice. It
            // derives the top entry with AnalysisFirstPriorityErrorInformation, ends acquiring and
            // resets the details after a network error. Finally it applies the summary through the
            // private overload, which also pushes it to the ancestors.
            info.projectorDetailInfo.ErrorInfoESCVPnet.CopyFrom(newStatus);
            if (GetNotifyLatestFirmware())
            {
                // The notice is kept only while notification is wanted, the status has no network
                // error and the node is watched. The Contains check stops it being added twice.
                if (false == newStatus.IsNetworkError() &&
                     false == (FLG_ITEM_WATCH.OFF == WatchStatus))
                {
                    // ネットワーク接続に問題が無い場合のみ
                    // 監視対象の場合のみ
                    if (false == ErrorInformationListESCVPnet.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE))
                    {
                        ErrorInformationListESCVPnet.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE);
                    }
                }
                else
                {
                    // On a network error, or when the node is unwatched, any earlier notice is
                    // removed, so an offline or unmonitored projector does not show it.
                    if (ErrorInformationListESCVPnet.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE))
                    {
                        ErrorInformationListESCVPnet.Notifys.Remove(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE);
                    }
                }
            }
            else
            {
                // When notification is not wanted, any notice left from before is removed.
                if (ErrorInformationListESCVPnet.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE))
                {
                    ErrorInformationListESCVPnet.Notifys.Remove(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE);
                }
            }

            ErrorLevel.Level level = ErrorLevel.Level.Normal;
            String strMessage = String.Empty;
            string strTooltip = string.Empty;
            int nCount = 0;
            int priority = 300;
            // The analysis runs on the stored list, which now includes or lacks the firmware
            // notice, so the notice itself can become the top entry.
            ErrorInfoSourceESCVPnet.AnalysisFirstPriorityErrorInformation(ErrorInformationListESCVPnet, ref level, ref strMessage, ref strTooltip, ref nCount, ref priority);

            // 情報取得中に異常を検出した場合は終了
            this.AcquiringFlg = AcquiringFlg.Off;

            // ネットワーク接続に問題があった場合は詳細情報をリセットする
            if (newStatus.IsNetworkError())
            {
                // Network errors wipe the detail readings before the summary is applied, so old
                // power and source values are not shown beside the error.
                ResetProjectorDetailInfo();
            }

            SetErrorInformation(level, strMessage, strTooltip, nCount, priority, isUpdateVisibilityListView);

        }

        // 更新 ESC/VP.net Internal Status
        public void SetErrorInformationInternalStatus(ErrorInfoSourceESCVPnet newStatus)
        {
            // Stores the new status without analysis, notification or icon refresh. The summary
            // stays unchanged until a SetErrorInformation overload runs.
            info.projectorDetailInfo.ErrorInfoESCVPnet.CopyFrom(newStatus);
        }

        // 更新 PJLink
        public void SetErrorInformation(ErrorInfoSourcePJLink newStatus, bool isUpdateVisibilityListView = true)
        {
            // PJLink counterpart of the EscVp overload, without the latest-firmware notice
            // handling.
            info.projectorDetailInfo.ErrorInfoPJLink.CopyFrom(newStatus);
            ErrorLevel.Level level = ErrorLevel.Level.Normal;
            String strMessageBefore = String.Empty;
            string strTooltip = string.Empty;
            int nCount = 0;
            int priority = 300;
            ErrorInfoSourcePJLink.AnalysisFirstPriorityErrorInformation(ErrorInformationListPJLink, ref level, ref strMessageBefore, ref strTooltip, ref nCount, ref priority);

            // 情報取得中に異常を検出した場合は終了
            this.AcquiringFlg = AcquiringFlg.Off;

            // ネットワーク接続に問題があった場合は詳細情報をリセットする
            if (newStatus.IsNetworkError())
            {
                ResetProjectorDetailInfo();
            }

            SetErrorInformation(level, strMessageBefore, strTooltip, nCount, priority, isUpdateVisibilityListView);
        }

        // 更新 PJLink Internal Status
        public void SetErrorInformationInternalStatus(ErrorInfoSourcePJLink newStatus)
        {
            info.projectorDetailInfo.ErrorInfoPJLink.CopyFrom(newStatus);
        }

        // 更新
        private void SetErrorInformation(ErrorLevel.Level errorKind, String errorString, string errorTooltip, int errorCount, int errorPriority, bool isUpdateVisibilityListView = true)
        {
            // Applies a summary according to kind, then pushes the same arguments to Parent. A
            // projector stores all values. A Group stores the most severe level among its direct
            // children together with the given texts; a Group without children stores nothing.
            // RootNonGroup only forwards to its parent. Root computes the worst level over its
            // children, raises NodeItemDataErrorEvent and stops.
            if (GaldaLix.Model.Data.info.MonitorItemKind.Projector == Kind)
            {
                _ErrorInfoLevel = errorKind;
                _ErrorInfoString = errorString;
                _ErrorInfoTooltip = errorTooltip;
                _ErrorInfoCount = errorCount;
                _ErrorInformationPriority = errorPriority;
            }
            else if (GaldaLix.Model.Data.info.MonitorItemKind.Group == Kind)
            {
                if (0 < nodeChilds.Count)
                {
                    ErrorLevel.Level requestLevel = ErrorLevel.Level.Normal;
                    System.Collections.Generic.List<NodeItemData> data = nodeChilds.ToList();
                    for (int i = 0; i < data.Count; ++i)
                    {
                        try
                        {
                            // Smaller Level values are treated as more severe, and reaching
                            // Abnormal stops the scan. The order of the ErrorLevel.Level values
                            // therefore drives every aggregation in this class.
                            if (data[i]._ErrorInfoLevel < requestLevel)
                            {
                                requestLevel = data[i]._ErrorInfoLevel;
                            }
                            if (ErrorLevel.Level.Abnormal == requestLevel)
                            {
                                break;
                            }
                        }
                        catch (System.Exception e)
                        {
                            Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "NodeItemData.SetErrorInformation[Group]", e);
                        }
                    }

                    _ErrorInfoLevel = requestLevel;
                    _ErrorInfoString = errorString;
                    _ErrorInfoTooltip = errorTooltip;
                    _ErrorInfoCount = errorCount;
                    _ErrorInformationPriority = errorPriority;
                    // A group's large icon depends on its level, so it gets an extra notice.
                    this.NotifyPropertyChanged("Icon");
                }
            }
            else if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == Kind)
            {
                // RootNonGroup keeps no summary of its own and raises no notices. The Root
                // recomputes its level from the holder's children instead.
                if (null != Parent)
                {
                    Parent.SetErrorInformation(errorKind, errorString, errorTooltip, errorCount, errorPriority);
                }
                return;
            }
            else if (GaldaLix.Model.Data.info.MonitorItemKind.Root == Kind)
            {
                ErrorLevel.Level requestLevel = ErrorLevel.Level.Normal;
                if (0 < nodeChilds.Count)
                {
                    System.Collections.Generic.List<NodeItemData> data = nodeChilds.ToList();
                    for (int i = 0; i < data.Count; ++i)
                    {
                        try
                        {
                            if (GaldaLix.Model.Data.info.MonitorItemKind.RootNonGroup == data[i].Kind)
                            {
                                // The holder's projectors are read directly, because the holder
                                // itself stores no level.
                                System.Collections.Generic.List<NodeItemData> temp = data[i].nodeChilds.ToList();
                                foreach (NodeItemData item in temp)
                                {
                                    if (item.ErrorInfoKind < requestLevel)
                                    {
                                        requestLevel = item.ErrorInfoKind;
                                    }
                                    if (ErrorLevel.Level.Abnormal == requestLevel)
                                    {
                                        break;
                                    }
                                }
                                if (ErrorLevel.Level.Abnormal == requestLevel)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Other children, meaning Groups and projectors directly under the
                                // Root, contribute their stored level.
                                if (data[i]._ErrorInfoLevel < requestLevel)
                                {
                                    requestLevel = data[i]._ErrorInfoLevel;
                                }
                                if (ErrorLevel.Level.Abnormal == requestLevel)
                                {
                                    break;
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "NodeItemData.SetErrorInformation[Root]", e);
                        }
                    }
                }

                // Root stores only the level. Its texts, count and priority stay as they were.
                _ErrorInfoLevel = requestLevel;

                if (null != NodeItemDataErrorEvent)
                {
                    // Subscribers receive the worst level in the tree each time the summary of any
                    // node under the Root is applied.
                    NodeItemDataErrorEvent(requestLevel);
                }

                return;
            }
            // Projectors and Groups reach this point. The bound error columns and the status icon
            // are all computed from the values just stored.
            NotifyPropertyChanged("IconGroupViewStatus");
            NotifyPropertyChanged("ErrorInformationIcon");
            NotifyPropertyChanged("ErrorInformationString");
            NotifyPropertyChanged("ErrorInformationToolTip");
            NotifyPropertyChanged("ErrorInfoKind");
            NotifyPropertyChanged("ErrorInformationCount");

            if (isUpdateVisibilityListView)
            {
                // Decides whether the list shows an error row: hidden for Normal, shown otherwise.
                // While acquiring, the stored protocol list is analysed again instead. Both public
                // overloads switch acquiring off first, so that path is reached from
                // UpdateGroupStatus and from calls forwarded by children.
                System.Windows.Visibility visibility = System.Windows.Visibility.Visible;
                ErrorLevel.Level temp_level = this.ErrorInfoKind;
                if (GaldaLix.ViewModel.AcquiringFlg.On == AcquiringFlg)
                {
                    ErrorLevel.Level acquiring_level = ErrorLevel.Level.Normal;
                    String strMessageBefore = String.Empty;
                    string strTooltip = string.Empty;
                    int nCount = 0;
                    int priority = 300;
                    if (PjProtocol.EscVp == Protocol)
                    {
                        ErrorInfoSourceESCVPnet.AnalysisFirstPriorityErrorInformation(this.ErrorInformationListESCVPnet, ref acquiring_level, ref strMessageBefore, ref strTooltip, ref nCount, ref priority);
                    }
                    else if (PjProtocol.PJLink == Protocol)
                    {
                        ErrorInfoSourcePJLink.AnalysisFirstPriorityErrorInformation(this.ErrorInformationListPJLink, ref acquiring_level, ref strMessageBefore, ref strTooltip, ref nCount, ref priority);
                    }
                    temp_level = acquiring_level;
                }
                if (ErrorLevel.Level.Normal == temp_level)
                {
                    visibility = System.Windows.Visibility.Collapsed;
                }


                ItemVisibilityListViewError = visibility;
            }

            // List colours and backgrounds use the stored level, so they are refreshed after it.
            setListColor();
            UpdateIcon();
            if (null != Parent)
            {
                // Each level forwards with the default list-visibility update, so every ancestor
                // recomputes its row visibility whatever the caller chose.
                Parent.SetErrorInformation(errorKind, errorString, errorTooltip, errorCount, errorPriority);
            }
        }

        /// <summary>
        /// 重大な通信に問題が発生しているかどうか
        /// 原因が異なる際は複数存在する場合がある。
        /// </summary>
        public bool IsErrorInformationNetworkError()
        {
            // Dispatches to the error list of the current protocol; any other protocol reports
            // false. The TCP and authentication checks below follow the same pattern.
            if (PjProtocol.EscVp == Protocol)
            {
                return ErrorInformationListESCVPnet.IsNetworkError();
            }
            else if (PjProtocol.PJLink == Protocol)
            {
                return ErrorInformationListPJLink.IsNetworkError();
            }
            return false;
        }

        /// <summary>
        /// TCPエラーが存在するかどうか
        /// 原因が異なる際は複数存在する場合がある。
        /// </summary>
        public bool IsNetowrkErrorTCP()
        {
            if (PjProtocol.EscVp == Protocol)
            {
                return ErrorInformationListESCVPnet.IsNetowrkErrorTCP();
            }
            else if (PjProtocol.PJLink == Protocol)
            {
                return ErrorInformationListPJLink.IsNetowrkErrorTCP();
            }
            return false;
        }

        /// <summary>
        /// AUTHエラーが存在するかどうか
        /// 原因が異なる際は複数存在する場合がある。
        /// </summary>
        public bool IsNetowrkErrorAuth()
        {
            if (PjProtocol.EscVp == Protocol)
            {
                return ErrorInformationListESCVPnet.IsNetowrkErrorAuth();
            }
            else if (PjProtocol.PJLink == Protocol)
            {
                return ErrorInformationListPJLink.IsNetowrkErrorAuth();
            }
            return false;
        }

        // 異常状態が存在するかどうか
        // 原因が異なる際は複数存在する場合がある。
        public bool IsErrorInformationAbnormal()
        {
            if (PjProtocol.EscVp == Protocol)
            {
                // True when the current protocol's list holds at least one abnormal entry.
                if (0 < ErrorInformationListESCVPnet.Abnormals.Count)
                {
                    return true;
                }
                return false;
            }
            else if (PjProtocol.PJLink == Protocol)
            {
                if (0 < ErrorInformationListPJLink.Abnormals.Count)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 通知情報（最新ファームを使用しているか）が存在するかどうか
        /// </summary>
        public bool IsNotifyLatestFirmware()
        {
            // Only EscVp projectors can carry the latest-firmware notice; others report false.
            if (GaldaLix.Model.Data.info.PjProtocol.EscVp == Protocol)
            {
                return ErrorInformationListESCVPnet.IsNotifyLatestFW();
            }
            return false;
        }

        /// <summary>
        /// 通知情報（交換完了済み部材が存在するかどうか）が存在するかどうか
        /// </summary>
        public bool IsNotifyReplaceEquipment()
        {
            if (GaldaLix.Model.Data.info.PjProtocol.EscVp == Protocol)
            {
                return ErrorInformationListESCVPnet.IsNotifyReplaceEquipment();
            }
            return false;
        }

        public int ListColor
        {
            get { return this.listColor; }
            set { this.SetProperty(ref this.listColor, value); }
        }

        public int ListColorHover
        {
            get { return this.listColorHover; }
            set { this.SetProperty(ref this.listColorHover, value); }
        }

        /// <summary>
        /// Maps watch state, level and selection to list colours. For example, watched, Warning and
        /// selected give WarningSelect with WarningHover. Unwatched nodes always use the
        /// non-monitoring colours, whatever their level, and Normal falls into the default case.
        /// </summary>
        private void setListColor()
        {
            if (GaldaLix.Model.Data.info.FLG_ITEM_WATCH.ON == WatchStatus)
            {
                switch (this.ErrorInfoKind)
                {
                    case ErrorLevel.Level.Abnormal:
                        this.listColor = IsSelected ?
                            (int)GaldaLix.ViewModel.ListColorParams.ErrorSelect :
                            (int)GaldaLix.ViewModel.ListColorParams.Error;
                        this.listColorHover = (int)GaldaLix.ViewModel.ListColorParams.ErrorHover;
                        break;
                    case ErrorLevel.Level.Processing:
                        this.listColor = IsSelected ?
                            (int)GaldaLix.ViewModel.ListColorParams.ProcessingSelect :
                            (int)GaldaLix.ViewModel.ListColorParams.Processing;
                        this.listColorHover = (int)GaldaLix.ViewModel.ListColorParams.ProcessingHover;
                        break;
                    case ErrorLevel.Level.Warning:
                        this.listColor = IsSelected ?
                            (int)GaldaLix.ViewModel.ListColorParams.WarningSelect :
                            (int)GaldaLix.ViewModel.ListColorParams.Warning;
                        this.listColorHover = (int)GaldaLix.ViewModel.ListColorParams.WarningHover;
                        break;
                    case ErrorLevel.Level.Notify:
                        this.listColor = IsSelected ?
                            (int)GaldaLix.ViewModel.ListColorParams.NotifySelect :
                            (int)GaldaLix.ViewModel.ListColorParams.Notify;
                        this.listColorHover = (int)GaldaLix.ViewModel.ListColorParams.NotifyHover;
                        break;
                    default:
                        if (true == IsSelected)
                        {
                            this.listColor = (int)GaldaLix.ViewModel.ListColorParams.PJAndGroupSelect;
                        }
                        else
                        {
                            this.listColor = (int)GaldaLix.ViewModel.ListColorParams.PJAndGroupCommon;
                        }
                        this.listColorHover = (int)GaldaLix.ViewModel.ListColorParams.NormalHover;
                        break;
                }
            }
            else
            {
                this.listColor = IsSelected ?
                    (int)GaldaLix.ViewModel.ListColorParams.NonMonitoringSelect :
                    (int)GaldaLix.ViewModel.ListColorParams.NonMonitoring;
                this.listColorHover = (int)GaldaLix.ViewModel.ListColorParams.NonMonitoringHover;
            }
            // The explicit notices follow the setters, so both names are announced after every
            // call.
            this.ListColor = this.listColor;
            this.ListColorHover = this.listColorHover;
            this.NotifyPropertyChanged("ListColor");
            this.NotifyPropertyChanged("ListColorHover");
        }

        // 入力ソース ソート用
        public int SourceSortPriority
        {
            get
            {
                // EscVp sorts before PJLink (100 before 200). A projector with no source or an
                // unknown source, or with another protocol, goes last at 300.
                int priority = 0;
                switch (Protocol)
                {
                    case GaldaLix.Model.Data.info.PjProtocol.EscVp:
                        priority = 100;
                        if (InputSourceESCVPnet.Source.Unknown == SourceESCVPnet ||
                            InputSourceESCVPnet.Source.Null == SourceESCVPnet)
                        {
                            // なしの場合は末尾に
                            priority = 300;
                        }
                        break;
                    case GaldaLix.Model.Data.info.PjProtocol.PJLink:
                        priority = 200;
                        if (InputSourcePJLink.SourceKind.Unknown == SourceKindPJLink ||
                            InputSourcePJLink.SourceKind.Null == SourceKindPJLink)
                        {
                            // なしの場合は末尾に
                            priority = 300;
                        }
                        break;
                    default:
                        priority = 300;
                        break;
                }

                return priority;
            }
        }

        // ESCVPnet 入力ソースアイコン
        public InputSourceESCVPnet.Source SourceESCVPnet
        {
            get
            {
                return info.projectorDetailInfo.PjSourceESCVPnet;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.PjSourceESCVPnet, value);
                // Every source setter refreshes InputSourceString.
                NotifyPropertyChanged("InputSourceString");
            }
        }

        public string SourceParamESCVPnet
        {
            get
            {
                return info.projectorDetailInfo.PjSourceParamESCVPnet;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.PjSourceParamESCVPnet, value);
                NotifyPropertyChanged("InputSourceString");
            }
        }

        // PJLink 入力ソースアイコン
        public InputSourcePJLink.SourceKind SourceKindPJLink
        {
            get
            {
                return info.projectorDetailInfo.PjSourceKindPJLink;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.PjSourceKindPJLink, value);
                NotifyPropertyChanged("InputSourceString");
            }
        }

        public string SourceParamPJLink
        {
            get
            {
                return info.projectorDetailInfo.PjSourceParamPJLink;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.PjSourceParamPJLink, value);
                NotifyPropertyChanged("InputSourceString");
            }
        }

        // 入力ソーステキスト
        public String InputSourceString
        {
            get
            {
                // Source text is shown only while power is On. Other power states, and protocols
                // other than the two handled, give the unknown marker.
                string strSource = InformationUnKnown;
                if (GaldaLix.Model.Data.info.PowerStatus.On != StatusPower)
                {
                    return strSource;
                }
                if (PjProtocol.EscVp == Protocol)
                {
                    strSource = InputSourceESCVPnet.SourceString(SourceESCVPnet, SourceParamESCVPnet);
                }
                else if (PjProtocol.PJLink == Protocol)
                {
                    strSource = InputSourcePJLink.SourceString(SourceKindPJLink, SourceParamPJLink);
                }
                return strSource;
            }
        }

        // 定光度補正
        public bool ConstantBrightnessRemainsEnable
        {
            get
            {
                return info.projectorDetailInfo.ConstantBrightnessRemainsEnable;
            }
            set
            {
                // ConstantBrightnessRemains is announced here only when support turns from true to
                // false, which switches it to the unknown marker. Turning support on raises no
                // notice in this setter.
                bool oldEnable = info.projectorDetailInfo.ConstantBrightnessRemainsEnable;
                bool newEnable = value;
                SetProperty(ref info.projectorDetailInfo.ConstantBrightnessRemainsEnable, value);
                if ((true == oldEnable) && (false == newEnable))
                {
                    NotifyPropertyChanged("ConstantBrightnessRemains");
                }
            }
        }

        public int ConstantBrightnessRemainsTime
        {
            get
            {
                return info.projectorDetailInfo.ConstantBrightnessRemainsTime;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.ConstantBrightnessRemainsTime, value);
                NotifyPropertyChanged("ConstantBrightnessRemains");
            }
        }

        /// <summary>
        /// For EscVp projectors with the feature enabled, rounds the remaining hours down by range.
        /// 0 gives 0H and 1 to 99 gives &lt; 100H. 100 to 1999 rounds to hundreds (1234 gives
        /// 1200H), 2000 to 29999 to thousands (15432 gives 15000H), and 30000 to 49999 to tens of
        /// thousands (45000 gives 40000H). Larger values give &gt; 50000H. -1 and every other
        /// protocol give the unknown marker.
        /// </summary>
        public string ConstantBrightnessRemains
        {
            get
            {
                string strRemains = InformationUnKnown;
                if (GaldaLix.Model.Data.info.PjProtocol.EscVp == Protocol)
                {
                    if (false == ConstantBrightnessRemainsEnable)
                    {
                        // 未対応の場合は表示なし
                        return InformationUnKnown;
                    }

                    int num = -1;
                    int remains = info.projectorDetailInfo.ConstantBrightnessRemainsTime;
                    if (num == remains)
                    {
                        strRemains = InformationUnKnown;
                    }
                    else if (remains == 0)
                    {
                        strRemains = "0H";
                    }
                    else if (1 <= remains && remains <= 99)
                    {
                        strRemains = "< 100H";
                    }
                    else if (100 <= remains && remains <= 1999)
                    {
                        remains = remains / 100 * 100;
                        strRemains = remains.ToString() + "H";
                    }
                    else if (2000 <= remains && remains <= 29999)
                    {
                        remains = remains / 1000 * 1000;
                        strRemains = remains.ToString() + "H";
                    }
                    else if (30000 <= remains && remains <= 49999)
                    {
                        remains = remains / 10000 * 10000;
                        strRemains = "" + remains.ToString() + "H";
                    }
                    else
                    {
                        strRemains = "> 50000H";
                    }
                }
                return strRemains;
            }
        }

        // メッセージブロードキャスト対応
        public bool IsSupportMessageBroadcast
        {
            get
            {
                return info.projectorDetailInfo.IsSupportMessageBroadcast;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.IsSupportMessageBroadcast, value);
            }
        }

        // Webカメラ機能対応
        public bool IsSupportRemoteCameraAccess
        {
            get
            {
                return info.projectorInfo.WebCameraSupport;
            }
            set
            {
                SetProperty(ref info.projectorInfo.WebCameraSupport, value);
            }
        }

        // 外部カメラ機能対応
        public bool IsSupportExternalCamera
        {
            get
            {
                return info.projectorInfo.ExternalCameraSupport;
            }
            set
            {
                SetProperty(ref info.projectorInfo.ExternalCameraSupport, value);
            }
        }
        // 外部カメラステータス
        public GaldaLix.Model.Data.info.ExternalCameraStatus ExternalCameraStatus
        {
            get
            {
                return info.projectorDetailInfo.ExternalCameraStatus;
            }
            set
            {
                SetProperty(ref info.projectorDetailInfo.ExternalCameraStatus, value);
            }
        }

        // 追加サービスログ取得設定(電源電圧ログ取得)
        public bool IsSupportPowerSupplyVoltageLog
        {
            get
            {
                // Each of these flags is one bit of AdditionalFunctions. The getter tests the bit,
                // and the setter sets or clears only that bit and raises no change notice.
                return ((info.projectorInfo.AdditionalFunctions & ProjectorAdditionalFunctionsType.PowerSupplyVoltageLog) == ProjectorAdditionalFunctionsType.PowerSupplyVoltageLog);
            }
            set
            {
                if (value)
                {
                    this.info.projectorInfo.AdditionalFunctions |= (GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.PowerSupplyVoltageLog);
                }
                else
                {
                    this.info.projectorInfo.AdditionalFunctions &= ~(GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.PowerSupplyVoltageLog);
                }
            }
        }
        // 追加サービスログ取得設定(吸気温度ログ取得)
        public bool IsSupportIntakeAirtemperatureLog
        {
            get
            {
                return ((info.projectorInfo.AdditionalFunctions & ProjectorAdditionalFunctionsType.IntakeAirtemperatureLog) == ProjectorAdditionalFunctionsType.IntakeAirtemperatureLog);
            }
            set
            {
                if (value)
                {
                    this.info.projectorInfo.AdditionalFunctions |= (GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.IntakeAirtemperatureLog);
                }
                else
                {
                    this.info.projectorInfo.AdditionalFunctions &= ~(GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.IntakeAirtemperatureLog);
                }
            }
        }
        // 追加サービスログ取得設定(環境温度ログ取得)
        public bool IsSupportEnvTemperatureLog
        {
            get
            {
                return ((info.projectorInfo.AdditionalFunctions & ProjectorAdditionalFunctionsType.EnvTemperatureLog) == ProjectorAdditionalFunctionsType.EnvTemperatureLog);
            }
            set
            {
                if (value)
                {
                    this.info.projectorInfo.AdditionalFunctions |= (GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.EnvTemperatureLog);
                }
                else
                {
                    this.info.projectorInfo.AdditionalFunctions &= ~(GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.EnvTemperatureLog);
                }
            }
        }
        // プロジェクタ設定DUMPデータ対応
        public bool IsSupportPjConfigDumpData
        {
            get
            {
                return ((info.projectorInfo.AdditionalFunctions & ProjectorAdditionalFunctionsType.PjConfigDumpData) ==
                    ProjectorAdditionalFunctionsType.PjConfigDumpData);
            }
            set
            {
                if (value)
                {
                    this.info.projectorInfo.AdditionalFunctions |= (GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.PjConfigDumpData);
                }
                else
                {
                    this.info.projectorInfo.AdditionalFunctions &= ~(GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.PjConfigDumpData);
                }
            }
        }
        // SMFデバイス搭載有無対応
        /// <summary>
        /// SMFデバイスを搭載しているかどうか
        /// </summary>
        public bool IsSupportSMFDevice
        {
            get
            {
                return ((info.projectorInfo.AdditionalFunctions& ProjectorAdditionalFunctionsType.WithSMFDevice) ==
                    ProjectorAdditionalFunctionsType.WithSMFDevice);
            }
            set
            {
                if (value)
                {
                    this.info.projectorInfo.AdditionalFunctions |= (GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.WithSMFDevice);
                }
                else
                {
                    this.info.projectorInfo.AdditionalFunctions &= ~(GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType.WithSMFDevice);
                }
            }
        }
        /// <summary>
        /// プーロジェクターの仕様上の設置環境温度
        /// </summary>
        public double SpecEnvTempMax
        {
            get
            {
                return info.projectorInfo.SpecEnvTempMax;
            }
            set
            {
                SetProperty(ref info.projectorInfo.SpecEnvTempMax, value);
            }
        }

        // ファームウェアの搭載先、スロット番号リスト
        public System.Collections.Generic.List<int> SlotSourceIDs
        {
            get
            {
                return info.projectorInfo.SlotSourceIDs;
            }
        }

        // HTTP FWバージョン情報
        public System.Collections.Generic.List<GaldaLix.Model.Data.info.PJVersionData> FWVersionInfos
        {
            get { return info.projectorInfo.Versions; }
        }

        public string FWVersionString { get; set; }
        public string FWSubVersionString { get; set; }
        /// <summary>
        /// SMF FWバージョン情報
        /// </summary>
        public System.Collections.Generic.List<GaldaLix.Model.Data.info.SMFVersionData> SmfFWVersionInfos
        {
            get { return info.projectorInfo.SmfVersions; }
        }
        /// <summary>
        /// SMF FWバージョン情報
        /// </summary>
        public string SmfFWVersionString
        {
            get
            {
                // First SMF version entry, or an empty string when none is stored.
                if (0 < SmfFWVersionInfos.Count)
                {
                    return this.SmfFWVersionInfos[0].Version;
                }
                return "";
            }
        }
        /// <summary>
        /// SMF機種名
        /// </summary>
        public string SmfModelName
        {
            get
            {
                return info.projectorInfo.SMFModelName;
            }
            set
            {
                SetProperty(ref info.projectorInfo.SMFModelName, value);
            }
        }
        /// <summary>
        /// SMFカスタムコード
        /// </summary>
        public string SmfCustomCode
        {
            get
            {
                return info.projectorInfo.SMFCustomCode;
            }
            set
            {
                SetProperty(ref info.projectorInfo.SMFCustomCode, value);
            }
        }

        /// <summary>
        /// バージョン情報数劇
        /// プロジェクターから取得した場合のみ更新する
        /// null 値を渡された場合は、なんの処理も行わない。
        /// </summary>
        public void SetFWVersionInfo(GaldaLix.Model.Data.info.HTTPProjectorInfo newData, GaldaLix.Model.Data.info.HTTPSMFDeviceInfo newSMFData)
        {
            // 再セットでシリアルが空となっていたら何もしない。
            // Update時に再セットして情報が空になってしまわないように。
            // SN番号は確定。
            if (null != newData)
            {
                // A non-null record with an empty serial is ignored entirely, leaving the stored
                // versions intact. A null serial is not treated this way.
                if (newData.Serial != null && newData.Serial.Equals(string.Empty))
                {
                    return;
                }
            }

            // All firmware values are cleared before refilling, so a null newData leaves them
            // empty. A missing package, custom code or SMF name stays empty instead of keeping the
            // old value.
            FWVersionInfos.Clear();
            SmfFWVersionInfos.Clear();
            PackageNumber = string.Empty;
            CustomCode = string.Empty;
            IsSupportPjConfigDumpData = false;
            IsSupportSMFDevice = false;
            SmfModelName = string.Empty;
            SmfCustomCode = string.Empty;
            if (null != newData)
            {
                // Versions are appended after the Clear, so the lists hold only the new record's
                // entries.
                FWVersionInfos.AddRange(newData.Versions.AsEnumerable());
                if (false == string.IsNullOrEmpty(newData.Package))
                {
                    PackageNumber = newData.Package;
                }
                if (false == string.IsNullOrEmpty(newData.Custom))
                {
                    CustomCode = newData.Custom;
                }
                IsSupportPjConfigDumpData = newData.IsSupportPjConfigDumpData;
                IsSupportSMFDevice = newData.IsSupportSMFDevice;
                SmfFWVersionInfos.AddRange(newData.SMFVersions.AsEnumerable());
                if (false == string.IsNullOrEmpty(newData.SMFModelName))
                {
                    SmfModelName = newData.SMFModelName;
                }
                if (false == string.IsNullOrEmpty(newData.SMFCustom))
                {
                    SmfCustomCode = newData.SMFCustom;
                }
            }
            // The derived version strings are rebuilt on every path that did not return early.
            UpdateFWVersionString();
        }

        public void UpdateFWVersionString()
        {
            string strVer = string.Empty;
            string strSubVer = string.Empty;
            // An empty version list gives empty strings. Otherwise a temporary HTTPProjectorInfo
            // built from both lists picks the main version and the sub version.
            if (0 < FWVersionInfos.Count)
            {
                GaldaLix.Model.Data.info.HTTPProjectorInfo temp = new GaldaLix.Model.Data.info.HTTPProjectorInfo(this.FWVersionInfos, this.SmfFWVersionInfos);
                temp.GetFWVersion(ref strVer, ref strSubVer);
            }
            FWVersionString = strVer;
            FWSubVersionString = strSubVer;
            // The two strings are plain auto-properties, so their changes are raised here.
            NotifyPropertyChanged("FWVersionString");
            NotifyPropertyChanged("FWSubVersionString");
        }

        // パッケージ番号
        public string PackageNumber
        {
            get
            {
                return info.projectorInfo.PackageNumber;
            }
            set
            {
                SetProperty(ref info.projectorInfo.PackageNumber, value);
            }
        }

        // カスタムコード
        public string CustomCode
        {
            get
            {
                return info.projectorInfo.CustomCode;
            }
            set
            {
                SetProperty(ref info.projectorInfo.CustomCode, value);
            }
        }

        public bool GetNotifyLatestFirmware() { return _IsNotifyLatestFW; }
        public long GetLatestFWInfoUniqueID() { return _LatestFWInfoUniqueID; }
        public long GetLatestSmfFWInfoUniqueID() { return _LatestSmfFWInfoUniqueID; }
        // 非グループ配下でなければ、
        // 通知情報 - 最新のファームウェアを使用しているメッセージ
        public void SetNotifyLatestFirmware(bool value, long latestFWInfoUniqueID,long latestSmfFWInfoUniqueID)
        {
            // When the wanted state changes and no acquisition is running, the current EscVp list
            // is copied and applied again. That adds or removes the latest-firmware notice and
            // refreshes the summary. While acquiring, the change takes effect on the next status
            // update.
            if (_IsNotifyLatestFW != value)
            {
                _IsNotifyLatestFW = value;
                if (GaldaLix.ViewModel.AcquiringFlg.Off == this.AcquiringFlg)
                {
                    ErrorInfoSourceESCVPnet now = new ErrorInfoSourceESCVPnet();
                    this.ErrorInformationListESCVPnet.CopyTo(ref now);
                    // A separate copy is passed because SetErrorInformation copies its argument
                    // into the stored list.
                    SetErrorInformation(now);
                }
            }
            if(false == _IsNotifyLatestFW)
            {
                // With the notice off, the firmware ID is stored as -1; the SMF ID is stored as
                // given.
                latestFWInfoUniqueID = -1; 
            }
            _LatestFWInfoUniqueID = latestFWInfoUniqueID;
            _LatestSmfFWInfoUniqueID = latestSmfFWInfoUniqueID;
        }

        //-------------------------

        /// <summary>
        /// リストプロジェクタ一覧表示の表示/非表示
        /// </summary>
        public System.Windows.Visibility ItemVisibilityListViewError
        {
            // Set by SetErrorInformation: Collapsed when the level is Normal, Visible otherwise.
            get { return this._ItemVisibilityListViewError; }
            set { this.SetProperty(ref this._ItemVisibilityListViewError, value); }
        }


        // 自動補正対応
        public GaldaLix.Model.Data.info.AutoCorrectionType SupportAutoCorrection
        {
            get
            {
                return this.info.projectorInfo.AutoCorrection;
            }
            set
            {
                SetProperty(ref this.info.projectorInfo.AutoCorrection, value);
            }
        }

        // AutoCorrectionTypeに対するサポート有無
        public void SetSupportAutoCorrection(GaldaLix.Model.Data.info.AutoCorrectionType t, bool value)
        {
            // Sets or clears only the bits of t, leaving the other supported types untouched, and
            // raises no change notice.
            if (value)
            {
                this.info.projectorInfo.AutoCorrection |= t;
            }
            else
            {
                this.info.projectorInfo.AutoCorrection = (this.info.projectorInfo.AutoCorrection & ~t);
            }
        }

        // AutoCorrectionTypeに対してサポートしているか
        public bool IsAutoCorrectionType(GaldaLix.Model.Data.info.AutoCorrectionType t)
        {
            // True only when every bit of t is supported, so a combined t needs all of its bits.
            if ((this.info.projectorInfo.AutoCorrection & t) != t)
            {
                return false;
            }
            return true;
        }

        // AutoCorrectionTypeに対して有効かどうか
        public bool IsEnableAutoCorrectionType(GaldaLix.Model.Data.info.AutoCorrectionType t)
        {
            // Same test as IsAutoCorrectionType, applied to the enabled set instead of the
            // supported set.
            if ((EnableAutoCorrection & t) != t)
            {
                return false;
            }
            return true;
        }

        public void SetEnableAutoCorrection(GaldaLix.Model.Data.info.AutoCorrectionType t, bool value)
        {
            if (value)
            {
                EnableAutoCorrection |= t;
            }
            else
            {
                EnableAutoCorrection = (EnableAutoCorrection & ~t);
            }
        }

        /// <summary>
        /// Public field, so assignments raise no change notice. ResetProjectorDetailInfo sets it to
        /// NoFunction, and the copy constructor carries it over.
        /// </summary>
        public GaldaLix.Model.Data.info.AutoCorrectionType EnableAutoCorrection;

        public void SetAutoCorrectionAngleStartTime()
        {
            // Marks the start of the angle correction, which SetJudgeAutoCorrectionAngleEndProcess
            // compares against.
            this.info.projectorDetailInfo.AutoCorrectionAngleStartTime = DateTime.Now;
        }

        public void SetJudgeAutoCorrectionAngleEndProcess()
        {

            // Acts only while the angle correction is the current process.
            if (this.ProcessedItem != NodeItemData.ProcessItem.AutoCorrectionAngle)
            {
                return;
            }
            // Six-minute limit. If the job started at minute 0, a check at minute 7 ends it, while
            // a check at minute 5 leaves it running.
            TimeSpan limit = new TimeSpan(0, 6, 0);
            if (this.info.projectorDetailInfo.AutoCorrectionAngleStartTime
                   + limit < DateTime.Now)
            {
                // ProcessedItem is cleared first. Applying a copy with an empty Processing list
                // then removes the processing state from the summary and the icons, and the start
                // time goes back to DateTime.MinValue.
                this.ProcessedItem = NodeItemData.ProcessItem.Non;

                ErrorInfoSourceESCVPnet now = new ErrorInfoSourceESCVPnet();
                if (now != null)
                {
                    this.ErrorInformationListESCVPnet.CopyTo(ref now);
                    now.Processing.Clear();
                    SetErrorInformation(now);
                }
                this.info.projectorDetailInfo.AutoCorrectionAngleStartTime = DateTime.MinValue;
            }
        }
        /// <summary>
        /// Long-running jobs a projector can be busy with; Non means idle.
        /// </summary>
        public enum ProcessItem
        {
            Non,
            AutoCorrectionColor,
            AutoCorrectionLightSource,
            AutoCorrectionScreen,
            AutoCorrectionRefreshMode,
            MessageBroadcasting,
            FWUpdate,
            FWUpdateConfig,
            FWUpdateAndroidLog,
            AutoCorrectionAngle,

            Max
        };
        // 現在処理中の項目
        private ProcessItem processedItem = ProcessItem.Non;
        public ProcessItem ProcessedItem
        {
            get { return processedItem; }
            set { this.SetProperty(ref this.processedItem, value); }
        }

        // processedItemからStatusProcessingに相当する値を取得
        public static void AutoCorrectionConvertToStatusProcessing(NodeItemData.ProcessItem value, ref ErrorInfoSourceESCVPnet.StatusProcessing result)
        {
            // Maps the auto-correction jobs to their EscVp processing status. Message
            // broadcasting, firmware updates, Non and Max map to NONE.
            switch (value)
            {
                case NodeItemData.ProcessItem.AutoCorrectionColor:
                    result = ErrorInfoSourceESCVPnet.StatusProcessing.Color;
                    break;
                case NodeItemData.ProcessItem.AutoCorrectionScreen:
                    result = ErrorInfoSourceESCVPnet.StatusProcessing.Screen;
                    break;
                case NodeItemData.ProcessItem.AutoCorrectionLightSource:
                    result = ErrorInfoSourceESCVPnet.StatusProcessing.LightSource;
                    break;
                case NodeItemData.ProcessItem.AutoCorrectionRefreshMode:
                    result = ErrorInfoSourceESCVPnet.StatusProcessing.RefreshMode;
                    break;
                case NodeItemData.ProcessItem.AutoCorrectionAngle:
                    result = ErrorInfoSourceESCVPnet.StatusProcessing.AutoCorrectionAngle;
                    break;
                default:
                    result = ErrorInfoSourceESCVPnet.StatusProcessing.NONE;
                    break;
            }
        }


        /// <summary>
        /// True for the five auto-correction jobs, including the angle correction.
        /// </summary>
        public bool IsProcessedItemAutoCorrection()
        {
            if ((NodeItemData.ProcessItem.AutoCorrectionColor == ProcessedItem ||
                NodeItemData.ProcessItem.AutoCorrectionLightSource == ProcessedItem ||
                NodeItemData.ProcessItem.AutoCorrectionScreen == ProcessedItem ||
                NodeItemData.ProcessItem.AutoCorrectionRefreshMode == ProcessedItem ||
                 NodeItemData.ProcessItem.AutoCorrectionAngle == ProcessedItem))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True for the three firmware-update jobs.
        /// </summary>
        public bool IsProcessedItemFWUpdate()
        {
            if ((NodeItemData.ProcessItem.FWUpdate == ProcessedItem ||
                NodeItemData.ProcessItem.FWUpdateConfig == ProcessedItem ||
                NodeItemData.ProcessItem.FWUpdateAndroidLog == ProcessedItem))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only while a message broadcast is the current job.
        /// </summary>
        public bool IsProcessedItemMessageBroadcasting()
        {
            if ((NodeItemData.ProcessItem.MessageBroadcasting == ProcessedItem))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// プロジェクタが持つ追加機能
        /// </summary>
        public GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType AdditionalFunctions
        {
            get
            {
                return this.info.projectorInfo.AdditionalFunctions;
            }
            set
            {
                SetProperty(ref this.info.projectorInfo.AdditionalFunctions, value);
            }
        }

        /// <summary>
        /// プロジェクタの追加機能　判定
        /// </summary>
        public bool IsAdditionalServiceLog(GaldaLix.Model.Data.info.ProjectorAdditionalFunctionsType t)
        {
            // True only when every bit of t is set in AdditionalFunctions.
            if ((this.info.projectorInfo.AdditionalFunctions & t) != t)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// FWバージョン情報
        /// </summary>
        public string FWUpdateScStatusString { get; set; }
        /// <summary>
        /// These text values are plain auto-properties, so assigning them raises no change notice.
        /// </summary>
        public string StartDateTimeString { get; set; }
        public string EndDateTimeString { get; set; }
        public string FWUpdateScKindString { get; set; }
        public string FWFileName { get; set; }
        // 現在のバージョン
        public string FWVersion { get; set; }
        public string FWSubVersion { get; set; }

        // 更新後のバージョン
        public string FWVersionNew { get; set; }
        public string FWSubVersionNew { get; set; }
        #endregion
    }
}
