/*
 * Runs the launcher's login screen and hands each request to LoginTools, which reports back
 * through the public callback methods. A button first checks its fields with Filled, then records
 * the account and password with Begin, shows the mask and calls LoginTools. LoginSuccess reads
 * that recorded state to decide whether to save or forget the remembered password, then swaps the
 * account area for the games panel. The constructor restores the last remembered account, and
 * ViewModel_PropertyChanged keeps both PasswordBoxes equal to PasswordInput, however it was set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using miniDownloader.View_Model;
using miniDownloader.ViewModel;

namespace miniDownloader
{
    /// <summary>
    /// The launcher's window. Each button hands its inputs to LoginTools, and LoginTools reports
    /// every result back through the public methods below.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly UsernameViewModel _viewModel = new UsernameViewModel();
        // Kept from the last login: RealNameCheck signs its uid and token.
        private LoginData _loginData;
        // The account or phone number of the request in flight, and its password after a
        // password login only.
        private string _account;
        private string _password;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
            // Subscribed before the last user is restored below, so the password set there also
            // reaches both PasswordBoxes through ViewModel_PropertyChanged.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;

            // IniReader needs a full path.
            string ad = IniReader.Read("config", "ad", "", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini"));
            // The window is handed over first, before the client, notice and banner requests,
            // whose results come back through InitNoticeInfo and InitFocusInfo.
            LoginTools.Instance.InitWind(this, ad);
            LoginTools.Instance.OpenClient();
            LoginTools.Instance.NoticeInfo();
            LoginTools.Instance.FocusInfo();

            string last = RememberUser.Instance.GetLastUser();
            if (!string.IsNullOrEmpty(last))
            {
                // Only the first '|' splits the stored pair, so a '|' inside the password
                // survives; "player1|pw|1" gives "player1" and "pw|1".
                string[] parts = last.Split(new[] { '|' }, 2);
                _viewModel.UsernameInput = parts[0];
                _viewModel.PasswordInput = parts[1];
                // With the box checked, the next password login saves the account again in
                // LoginSuccess instead of deleting it.
                RememberBox.IsChecked = true;
            }
            // Choosing one of these accounts fills both the name and its stored password through
            // AccountBox_SelectionChanged.
            AccountBox.ItemsSource = RememberUser.Instance.GetAllUser();
        }

        #region LoginTools callbacks
        public void CloseMask(bool success)
        {
            // Hides the mask that Begin and RealNameSubmit_Click show; both success callbacks call
            // this first.
            Mask.Visibility = Visibility.Collapsed;
        }

        public void ShowMessageTips(string message)
        {
            LoginTools.Instance.ShowPopupMessage(message);
        }

        /// <summary>
        /// realNamed is true only after registration, which already sent the real name.
        /// </summary>
        public void LoginSuccess(LoginData data, bool realNamed)
        {
            _loginData = data;
            CloseMask(true);
            // _password is non-null only after a password login, so code logins and registrations
            // leave the remembered accounts as they are.
            if (_password != null)
            {
                if (RememberBox.IsChecked == true)
                {
                    RememberUser.Instance.Save(_account, _password);
                }
                else
                {
                    RememberUser.Instance.Delete(_account);
                }
            }
            // _account holds the user name or the phone number, whichever the last Begin recorded.
            GamesContent.Content = new GamesViewModel(_account);
            LeaderboardTab.Content = new LeaderboardViewModel();
            // A registration passes true, so the real-name button stays hidden; a plain login
            // passes false and shows it.
            RealNameButton.Visibility = realNamed ? Visibility.Collapsed : Visibility.Visible;
            AccountArea.Visibility = Visibility.Collapsed;
            GamesPanel.Visibility = Visibility.Visible;
        }

        public void PhoneNumberCodeSuccess()
        {
            ShowMessageTips("验证码已发送");
        }

        public void LoginSuccessRealName()
        {
            CloseMask(true);
            RealNamePanel.Visibility = Visibility.Collapsed;
            RealNameButton.Visibility = Visibility.Collapsed;
            ShowMessageTips("实名认证成功");
        }

        public void InitNoticeInfo(NoticeData data)
        {
            NoticeList.ItemsSource = data.result;
        }

        public void InitFocusInfo(FocusData data)
        {
            BannerList.ItemsSource = data.result;
        }
        #endregion

        #region Buttons
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // Filled shows its own tip, so returning here needs no further message and leaves the
            // mask hidden.
            if (!Filled(_viewModel.UsernameInput, _viewModel.PasswordInput))
            {
                return;
            }
            // Begin records the account before the request goes out, so LoginSuccess finds it when
            // the result comes back.
            Begin(_viewModel.UsernameInput, _viewModel.PasswordInput);
            LoginTools.Instance.UserLogin(_viewModel.UsernameInput, _viewModel.PasswordInput);
        }

        private void PhoneNumberCode_Click(object sender, RoutedEventArgs e)
        {
            if (Filled(_viewModel.PhoneNumber))
            {
                LoginTools.Instance.PhoneNumberCode(_viewModel.PhoneNumber);
            }
        }

        private void CodeLogin_Click(object sender, RoutedEventArgs e)
        {
            if (!Filled(_viewModel.PhoneNumber))
            {
                return;
            }
            // The code must parse as an int: "12a4" fails, shows the tip and sends nothing.
            if (!int.TryParse(CodeBox.Text, out int code))
            {
                ShowMessageTips("请输入数字验证码");
                return;
            }
            // No password is recorded, so LoginSuccess neither saves nor deletes a remembered
            // account after a code login.
            Begin(_viewModel.PhoneNumber, null);
            LoginTools.Instance.CodeLogin(_viewModel.PhoneNumber, code);
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            // All five fields are required; the real name sent is the last name followed directly
            // by the first, "X" and "Y" giving "XY".
            if (!Filled(_viewModel.UsernameInput, _viewModel.PasswordInput, _viewModel.LastNameInput, _viewModel.FirstNameInput, RegisterIdCardBox.Text))
            {
                return;
            }
            // The password is left out of Begin, so a registration is not remembered even with the
            // box checked.
            Begin(_viewModel.UsernameInput, null);
            LoginTools.Instance.UserRegister(_viewModel.UsernameInput, _viewModel.PasswordInput, _viewModel.LastNameInput + _viewModel.FirstNameInput, RegisterIdCardBox.Text);
        }

        private void RealNameButton_Click(object sender, RoutedEventArgs e)
        {
            RealNamePanel.Visibility = Visibility.Visible;
        }

        private void RealNameSubmit_Click(object sender, RoutedEventArgs e)
        {
            // RealNameCheck sends nothing without the login's result, and the mask would stay.
            if (!Filled(RealNameBox.Text, RealNameIdCardBox.Text) || _loginData?.result == null)
            {
                return;
            }
            Mask.Visibility = Visibility.Visible;
            LoginTools.Instance.RealNameCheck(RealNameBox.Text, RealNameIdCardBox.Text, _loginData);
        }

        private void RealNameCancel_Click(object sender, RoutedEventArgs e)
        {
            RealNamePanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Signing throws on a null value, so an empty field shows a tip and nothing is sent.
        /// </summary>
        private bool Filled(params string[] values)
        {
            // Any null or empty value fails the check: ("", "pw") shows the tip and returns false.
            if (values.Any(string.IsNullOrEmpty))
            {
                ShowMessageTips("请填写完整信息");
                return false;
            }
            return true;
        }

        private void Begin(string account, string password)
        {
            // Each call overwrites the account and password of the previous request.
            _account = account;
            _password = password;
            Mask.Visibility = Visibility.Visible;
        }
        #endregion

        #region Inputs
        private void AccountBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The pattern match skips a cleared selection, whose SelectedItem is null.
            if (AccountBox.SelectedItem is string name)
            {
                _viewModel.UsernameInput = name;
                _viewModel.PasswordInput = RememberUser.Instance.Load(name);
            }
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Setting PasswordInput raises PropertyChanged, which copies the value into the other
            // PasswordBox.
            _viewModel.PasswordInput = ((PasswordBox)sender).Password;
        }

        // Keeps both PasswordBoxes in step with PasswordInput, which the visible TextBox and a
        // remembered account also set.
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(UsernameViewModel.PasswordInput))
            {
                return;
            }
            // A null input empties both boxes.
            string password = _viewModel.PasswordInput ?? "";
            foreach (PasswordBox box in new[] { LoginPasswordBox, RegisterPasswordBox })
            {
                // Setting Password raises PasswordChanged, which would feed the same value back
                // through PasswordInput; skipping equal values stops that round trip.
                if (box.Password != password)
                {
                    box.Password = password;
                }
            }
        }
        #endregion
    }
}
