using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// ビューモデルの基底クラス（プロパティ変更通知）
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ViewModelBase()
        {
        }

        // プロパティ変更を通知する
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // 値が変わった時だけ設定して通知する（通知名は第3引数、省略時は呼び出し元プロパティ名）
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            this.NotifyPropertyChanged(propertyName);
            return true;
        }
    }
}
