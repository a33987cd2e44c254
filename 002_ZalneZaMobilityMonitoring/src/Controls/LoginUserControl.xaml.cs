/*
 * Tile for one user in the login window, holding the user, a password box and a login trigger.
 * Clicking the tile or pressing Return in the password box runs a login command with this control
 * as its parameter. The command can then read Password and User and call LoginFailed to mark the
 * box. The two-argument constructor hides the password box when the settings disable passwords and
 * widens the name row span to fill that space.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Properties;

namespace ZalneZa.MobilityMonitoring.Controls {
    /// <summary>
    /// Interaktionslogik für LoginUserControl.xaml
    /// </summary>
    public partial class LoginUserControl : UserControl {
        private LoginWindow loginWindow = null;

        public static readonly DependencyProperty UserProperty = DependencyProperty.Register("User", typeof(User), typeof(LoginUserControl), new UIPropertyMetadata(null));
        public static readonly DependencyProperty UserNameRowSpanProperty = DependencyProperty.Register("UserNameRowSpan", typeof(int), typeof(LoginUserControl), new UIPropertyMetadata(1));

        public LoginUserControl() {
            InitializeComponent();
        }

        /// <summary>
        /// User is assigned before InitializeComponent, so the value is already present when the
        /// XAML elements are created.
        /// </summary>
        public LoginUserControl(LoginWindow loginWindow, User user) {
			this.loginWindow = loginWindow;
            User = user;
			InitializeComponent();

            // The settings are read once, here; a later change to UsePasswords does not affect a
            // tile that already exists.
            using (DataLayer dataLayer = new DataLayer()) {
                if (dataLayer.Settings.UsePasswords) {
                    UserPasswordBox.Visibility = Visibility.Visible;
                    UserNameRowSpan = 1;
                } else {
                    UserPasswordBox.Visibility = Visibility.Hidden;
                    UserNameRowSpan = 3;
                }
            }
		}

        public string Password {
            get { return UserPasswordBox.Password; }
        }

        public void LoginFailed() {
            // Only the border brush changes, and nothing in this control sets it back.
            UserPasswordBox.BorderBrush = new SolidColorBrush(Colors.Red);
        }

        private void UserPasswordBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return || e.Key == Key.Return) {
                // Marking the key as handled stops further handlers from receiving the Return
                // press before the login command runs.
                e.Handled = true;
                AppCommands.LoginCommand.Execute(this);
                (sender as PasswordBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        public User User {
            get { return (User)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        public int UserNameRowSpan {
            get { return (int)GetValue(UserNameRowSpanProperty); }
            set { SetValue(UserNameRowSpanProperty, value); }
        }

        private void mainLoginGrid_MouseDown(object sender, MouseButtonEventArgs e) {
            LoginCommand loginCommand = new LoginCommand();
            loginCommand.Execute(this);
        }
    }
}
