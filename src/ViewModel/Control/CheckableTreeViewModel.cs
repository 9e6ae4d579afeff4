using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GaldaLix.ViewModel.Control
{
    /// <summary>
    /// チェックボックス付きツリーの項目。
    /// 子を持つ項目のチェックは子から決まる（全てON=true、全てOFF=false、混在=null）。
    /// 親をチェックすると子孫も同じ値になる。
    /// </summary>
    public class CheckableTreeViewModel : ViewModelBase
    {
        // 項目ID（子を持たない項目の識別子。グループ項目は -1）
        public int ID { get; set; } = -1;

        private string name = string.Empty;
        public string Name
        {
            get { return this.name; }
            set { this.SetProperty(ref this.name, value); }
        }

        private bool? isCheck = false;
        public bool? IsCheck
        {
            get { return this.isCheck; }
            set { this.SetIsCheck(value, true, true); }
        }

        private bool isExpand = false;
        public bool IsExpand
        {
            get { return this.isExpand; }
            set { this.SetProperty(ref this.isExpand, value); }
        }

        private Thickness margin = new Thickness(0);
        public Thickness Margin
        {
            get { return this.margin; }
            set { this.SetProperty(ref this.margin, value); }
        }

        public ObservableCollection<CheckableTreeViewModel> Child { get; set; }

        public CheckableTreeViewModel Parent { get; private set; }

        // 子の親参照を設定する（子孫全て）
        public void SetChildParent()
        {
            if (this.Child == null)
            {
                return;
            }
            foreach (CheckableTreeViewModel child in this.Child)
            {
                child.Parent = this;
                child.SetChildParent();
            }
        }

        // 子孫のチェック状態から親項目のチェック状態を作り直す
        public void UpdateParentChecks()
        {
            if (this.Child == null || this.Child.Count == 0)
            {
                return;
            }
            foreach (CheckableTreeViewModel child in this.Child)
            {
                child.UpdateParentChecks();
            }
            this.SetIsCheck(this.CheckFromChild(), false, false);
        }

        // ID で子孫（自身を含む）の項目を探す。見つからなければ null
        public CheckableTreeViewModel GetItemAtID(int id)
        {
            if (this.Child == null)
            {
                return (this.ID == id) ? this : null;
            }
            foreach (CheckableTreeViewModel child in this.Child)
            {
                CheckableTreeViewModel found = child.GetItemAtID(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private bool? CheckFromChild()
        {
            if (this.Child.All(c => c.IsCheck == true))
            {
                return true;
            }
            if (this.Child.All(c => c.IsCheck == false))
            {
                return false;
            }
            return null;
        }

        private void SetIsCheck(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == this.isCheck)
            {
                return;
            }
            this.isCheck = value;

            if (updateChildren && value.HasValue && this.Child != null)
            {
                foreach (CheckableTreeViewModel child in this.Child)
                {
                    child.SetIsCheck(value, true, false);
                }
            }
            if (updateParent && this.Parent != null && this.Parent.Child != null)
            {
                this.Parent.SetIsCheck(this.Parent.CheckFromChild(), false, true);
            }
            this.NotifyPropertyChanged(nameof(IsCheck));
        }
    }
}
