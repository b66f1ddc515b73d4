/*
 * Backs a login and register screen. Each text input and flag is a bindable property that stores
 * its value and raises PropertyChanged on every set, even when the value is unchanged. The two
 * commands only flip IsLoginPanelVisible, so which panel shows comes from that one flag, starting
 * with login. No validation or submission happens here; the input properties are plain storage for
 * the bindings.
 */
using System.Windows.Input;

namespace miniDownloader.View_Model
{
    public class UsernameViewModel : ViewModelBase
    {
        public UsernameViewModel()
        {
            // Both commands ignore their parameter and pass a null predicate, so they are always
            // executable. The register command sets the flag to false, and the login command sets
            // it to true.
            SwitchToRegisterCommand = new ViewModel.ViewModelCommand(_ => IsLoginPanelVisible = false, null);
            SwitchToLoginCommand = new ViewModel.ViewModelCommand(_ => IsLoginPanelVisible = true, null);
        }

        private string _UsernameInput;
        private string _PasswordInput;
        private string _EmailInput;
        private string _FirstNameInput;
        private string _LastNameInput;
        /// <summary>
        /// Starts false. No command here changes it; only a binding or outside code does.
        /// </summary>
        private bool _isPasswordVisible;
        private bool _isLoginPanelVisible = true; // 默认显示登录面板
        private string _PhoneNumber;

        public string UsernameInput
        {
            get { return _UsernameInput; }
            set
            {
                _UsernameInput = value;
                OnPropertyChanged(nameof(UsernameInput));
            }
        }

        public string PasswordInput
        {
            get { return _PasswordInput; }
            set
            {
                _PasswordInput = value;
                OnPropertyChanged(nameof(PasswordInput));
            }
        }

        public string EmailInput
        {
            get { return _EmailInput; }
            set
            {
                _EmailInput = value;
                OnPropertyChanged(nameof(EmailInput));
            }
        }

        public string FirstNameInput
        {
            get { return _FirstNameInput; }
            set
            {
                _FirstNameInput = value;
                OnPropertyChanged(nameof(FirstNameInput));
            }
        }

        public string LastNameInput
        {
            get { return _LastNameInput; }
            set
            {
                _LastNameInput = value;
                OnPropertyChanged(nameof(LastNameInput));
            }
        }

        public bool IsPasswordVisible
        {
            get => _isPasswordVisible;
            set
            {
                _isPasswordVisible = value;
                OnPropertyChanged(nameof(IsPasswordVisible));
            }
        }

        public bool IsLoginPanelVisible
        {
            get => _isLoginPanelVisible;
            set
            {
                _isLoginPanelVisible = value;
                OnPropertyChanged(nameof(IsLoginPanelVisible));
            }
        }
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set
            {
                _PhoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        /// <summary>
        /// These are get-only and assigned once in the constructor, so bindings see the same
        /// command instances for the object's whole lifetime.
        /// </summary>
        public ICommand SwitchToRegisterCommand { get; }
        public ICommand SwitchToLoginCommand { get; }
    }
}
