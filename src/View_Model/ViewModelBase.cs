using System.ComponentModel;

namespace miniDownloader.View_Model
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the property named.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
