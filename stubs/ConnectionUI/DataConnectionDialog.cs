// Stand-in for Microsoft.Data.ConnectionUI's DataConnectionDialog, written from the calls in
// MobilityMonitoring: a WinForms dialog that builds a SQL Server (SqlClient) connection string from
// server, database and sign-in, and can test it.
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI
{
    public class DataConnectionDialog : Form
    {
        private readonly bool newDatabaseAllowed;
        private readonly Label dataSourceLabel = new Label { AutoSize = true };
        private readonly TextBox serverTextBox = new TextBox { Text = @".\SQLEXPRESS" };
        private readonly ComboBox authenticationComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox userTextBox = new TextBox();
        private readonly TextBox passwordTextBox = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox databaseTextBox = new TextBox { Text = "MobilityMonitoring" };

        /// <param name="newDatabaseAllowed">True when the database may still be created (installation): the test then connects to the server only.</param>
        public DataConnectionDialog(bool newDatabaseAllowed)
        {
            this.newDatabaseAllowed = newDatabaseAllowed;
            Text = "Connection Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 250);

            authenticationComboBox.Items.AddRange(new object[] { "Windows Authentication", "SQL Server Authentication" });
            authenticationComboBox.SelectedIndex = 0;
            authenticationComboBox.SelectedIndexChanged += (s, e) => UpdateSignInFields();

            var layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, Height = 200, Padding = new Padding(10) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(layout, "Data source:", dataSourceLabel);
            AddRow(layout, "Server name:", serverTextBox);
            AddRow(layout, "Authentication:", authenticationComboBox);
            AddRow(layout, "User name:", userTextBox);
            AddRow(layout, "Password:", passwordTextBox);
            AddRow(layout, "Database name:", databaseTextBox);

            var testButton = new Button { Text = "Test Connection", Width = 110, Location = new Point(10, 212) };
            testButton.Click += (s, e) => TestConnection();
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 212) };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, 212) };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { layout, testButton, okButton, cancelButton });

            SelectedDataSource = "MicrosoftSqlServer";
            SelectedDataProvider = "System.Data.SqlClient";
            UpdateSignInFields();
        }

        /// <summary>The chosen data source; only Microsoft SQL Server is offered.</summary>
        public string SelectedDataSource { get; set; }

        /// <summary>The chosen data provider; only SqlClient is offered.</summary>
        public string SelectedDataProvider
        {
            get { return selectedDataProvider; }
            set { selectedDataProvider = value; dataSourceLabel.Text = "Microsoft SQL Server (" + value + ")"; }
        }
        private string selectedDataProvider;

        /// <summary>The SqlClient connection string of the entered server, database and sign-in.</summary>
        public string ConnectionString
        {
            get { return BuildConnectionString(databaseTextBox.Text.Trim()); }
        }

        public static DialogResult Show(DataConnectionDialog dialog)
        {
            return dialog.ShowDialog();
        }

        private string BuildConnectionString(string database)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = serverTextBox.Text.Trim() };
            if (database != string.Empty)
                builder.InitialCatalog = database;
            if (authenticationComboBox.SelectedIndex == 0)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = userTextBox.Text;
                builder.Password = passwordTextBox.Text;
            }
            return builder.ConnectionString;
        }

        private void TestConnection()
        {
            try
            {
                using (var connection = new SqlConnection(BuildConnectionString(newDatabaseAllowed ? string.Empty : databaseTextBox.Text.Trim())))
                {
                    connection.Open();
                }
                MessageBox.Show(this, "Test connection succeeded.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void UpdateSignInFields()
        {
            bool sqlServerAuthentication = authenticationComboBox.SelectedIndex == 1;
            userTextBox.Enabled = sqlServerAuthentication;
            passwordTextBox.Enabled = sqlServerAuthentication;
        }

        private static void AddRow(TableLayoutPanel layout, string labelText, Control control)
        {
            control.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label { Text = labelText, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }
    }
}
