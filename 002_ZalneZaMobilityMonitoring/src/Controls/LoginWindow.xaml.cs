/*
 * Modal login dialog, sized to the main window, that lists a LoginUserControl for each active
 * user. When UserManagement is neither 1 nor 2, it shows only the local administrator and the
 * admin password prompt. The login grid is then sized by the number of tiles, and cancel closes
 * the dialog with DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls {
    /// <summary>
    /// Interaktionslogik für LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window {
        public Guid SelectedUserId { get; set; }

        public LoginWindow() {
            InitializeComponent();
            Owner = Configuration.MainWindow;
			SetWindowHight();
			AddUsers();
        }

		private void AddUsers() {
			using (DataLayer dataLayer = new DataLayer()) {
				int userCount = dataLayer.ActiveUsers.Count;
				if (dataLayer.Settings.UserManagement == 1 || dataLayer.Settings.UserManagement == 2) {
					foreach (User user in dataLayer.ActiveUsers) {
						usersWrapPanel.Children.Add(new LoginUserControl(this, user));
					}
				} else {
                    userCount = 1;
					usersWrapPanel.Children.Add(new LoginUserControl(this, dataLayer.LocalAdministratorUser));
					descriptionTextBlock.Text = StringLib.LoginWindow__EnterAdminPassword;
				}
	            
				// The grid is sized by userCount: one tile gives 250×310, two give 330×310, and
				// zero or three or more give 320×580.
				if (userCount == 1) {
					loginGrid.Height = 250;
					loginGrid.Width = 310;
				} else if (userCount == 2) {
					loginGrid.Height = 330;
					loginGrid.Width = 310;
				} else {
					loginGrid.Height = 320;
					loginGrid.Width = 580;
				}
			}
		}

		private void SetWindowHight() {
			Height = Configuration.MainWindow.ActualHeight;
			Width = Configuration.MainWindow.ActualWidth;
		}

        private void Button_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
