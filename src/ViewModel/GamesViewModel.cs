/*
 * Holds the current username for a games view and raises change notification whenever the username
 * is set, including from the constructor.
 */
namespace miniDownloader.ViewModel
{
    public class GamesViewModel : View_Model.ViewModelBase
    {
        private string _Username;

        public string Username { 
            get { return _Username; }    
            set {
                _Username = value;
                OnPropertyChanged(nameof(Username));
            } }
        public GamesViewModel(string tUsername)
        {
            Username = tUsername;
        }
    }
}
