/*
 * Runs one of three long SQL Server or database jobs on a worker thread behind a modal progress
 * window, and reports the outcome through DialogResult. The constructor that is used picks the
 * job: downloading and running the SQL Server setup, creating the application database with its
 * indexes and seed rows, or applying the chain of versioned schema steps above oldVersion. While a
 * job runs, the worker writes totalTasks and currentDoneTasks, and a 100 ms DispatcherTimer on the
 * UI thread copies them into the progress bar. Jobs end through CloseWindow, which moves the
 * DialogResult assignment onto the UI thread. Failures surface in a message box, in
 * OccuredException, or both.
 */
using ZalneZa.MobilityMonitoring.MMStringLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public partial class InstallApplicationWindow : Window, IDisposable
    {
        /// <summary>
        /// Holds the error from a failed download that the user cancelled instead of retrying, or
        /// from a failed setup run. It stays null on success, so the caller can read it after the
        /// dialog has returned false.
        /// </summary>
        public Exception OccuredException { get; private set; }

        /// <summary>Stores the number of total tasks</summary>
        int totalTasks = 0;

        /// <summary>Stores the number of current done tasks</summary>
        int currentDoneTasks = 0;

        /// <summary>The sa password, made anew for each installation: the program signs in with Windows
        /// authentication, never as sa</summary>
        private readonly string SQLSERVER_SA_PASSWORD = NewSqlServerSaPassword();

        /// <summary>Wait Time after each update transaction is done</summary>
        protected readonly int DB_UPDATE_TSK_WAIT_TIME = 250;

        private Version oldVersion;
        /// <summary>
        /// Also set only by the update constructor. The update chain decides by oldVersion alone,
        /// and IsDbUpdateNeeded uses its own newVersion argument only in log text.
        /// </summary>
        private Version newVersion;
        /// <summary>
        /// Data layer used by the update steps and by some install statements. Dispose releases it
        /// and sets the field to null, so call Dispose once and run no job after it.
        /// </summary>
        protected DataLayer _dal = new DataLayer();

        /// <summary>
        /// Skips InitializeComponent, the owner, the timer and any worker thread. It only points
        /// the saved connection-string setting at dbConnectionString and persists it; the flag
        /// argument is not read.
        /// </summary>
        public InstallApplicationWindow(bool unitTesting, string dbConnectionString)
        {
            Properties.Settings.Default.MobilityMonitoringDataEntities = dbConnectionString;
            // Save writes the user settings to disk, so the new connection string also holds for
            // later runs of the program.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Shows the window in its connection-check state with the progress bar collapsed. No timer
        /// or worker thread starts, so nothing in this class closes the window on its own in this
        /// mode.
        /// </summary>
        public InstallApplicationWindow()
        {
            InitializeComponent();
            // Setting Owner keeps the dialog above the main window. Both this and SetWindowHight
            // need Configuration.MainWindow to be non-null.
            Owner = Configuration.MainWindow;
            SetWindowHight();
            descriptionTextBlock.Text = StringLib.InstallApplicationWindow_sql_server_connection_check;
            progressBar.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// The download parameters are stored before the thread starts, because DownloadSqlServer,
        /// its handlers and InstallSqlServer read these fields from other threads.
        /// </summary>
        public InstallApplicationWindow(string downloadUrl, string savePath, string sqlConfigFilePath)
        {
            this.downloadUrl = downloadUrl;
            this.savePath = savePath;
            this.sqlConfigFilePath = sqlConfigFilePath;
            InitializeComponent();
            Owner = Configuration.MainWindow;
            SetWindowHight();
            descriptionTextBlock.Text = StringLib.InstallApplicationWindow_sql_server_in_download;
            // The timer is kept in a field so that client_DownloadFileCompleted can stop it once
            // the file has arrived. At 100 ms the bar refreshes about ten times a second.
            downloadTimer = new System.Windows.Threading.DispatcherTimer();
            downloadTimer.Interval = TimeSpan.FromMilliseconds(100);
            downloadTimer.Tick += timer_Tick;
            downloadTimer.Start();

            // The worker starts last, after InitializeComponent and the timer, because the
            // completion handler writes to descriptionTextBlock and progressBar, which must
            // already exist.
            Thread t = new Thread(DownloadSqlServer);
            t.Start();
        }

        /// <summary>
        /// Starts the database creation job. localInstallation decides whether InstallDatabase also
        /// configures the local server: login mode, login, database user, role membership and a
        /// possible service restart.
        /// </summary>
        public InstallApplicationWindow(bool localInstallation)
        {
            this.localInstallation = localInstallation;
            InitializeComponent();
            Owner = Configuration.MainWindow;
            SetWindowHight();
            descriptionTextBlock.Text = StringLib.InstallApplicationWindow_database_in_creation;

            // Only this local variable names the timer, but a running DispatcherTimer stays
            // referenced by its dispatcher, so it keeps ticking after the constructor returns.
            DispatcherTimer _progressTimer = new DispatcherTimer();
            _progressTimer.Interval = TimeSpan.FromMilliseconds(100);
            _progressTimer.Tick += timer_Tick;
            _progressTimer.Start();

            // InstallDatabase runs off the UI thread, so its long sleeps and SQL calls do not
            // freeze the window. It ends by calling CloseWindow.
            Thread t = new Thread(InstallDatabase);
            t.Start();
        }

        /// <summary>
        /// False unless the install constructor passes true. Only InstallDatabase reads it.
        /// </summary>
        private bool localInstallation = false;

        /// <summary>
        /// Starts the schema update job for a database that is at oldVersion, with the same
        /// progress-timer setup as the install constructor.
        /// </summary>
        public InstallApplicationWindow(Version oldVersion, Version newVersion)
        {
            this.oldVersion = oldVersion;
            this.newVersion = newVersion;
            InitializeComponent();
            Owner = Configuration.MainWindow;
            SetWindowHight();
            descriptionTextBlock.Text = StringLib.InstallApplicationWindow_database_in_updation;

            DispatcherTimer _progressTimer = new DispatcherTimer();
            _progressTimer.Interval = TimeSpan.FromMilliseconds(100);
            _progressTimer.Tick += timer_Tick;
            _progressTimer.Start();

            // UpdateDataBase reads oldVersion, which is assigned above before this thread starts.
            Thread t = new Thread(UpdateDataBase);
            t.Start();
        }

        /// <summary>
        /// Ends every job. The flag becomes DialogResult, which closes a window shown with
        /// ShowDialog and becomes that call's return value.
        /// </summary>
        private void CloseWindow(bool dialogResult)
        {
            //if DialogResult is called from a diffrent thread
            //  an exception will be thrown because the DialogResult
            //  can only be access from the thread that created it -> Dispatchter(Invoke)
            //so check for that possibility:
            if (!this.Dispatcher.CheckAccess())
            {
                // Invoke blocks the worker until the UI thread has set DialogResult, so the worker
                // goes on only after the window has begun closing.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    new Action(delegate()
                                                    {
                                                        DialogResult = dialogResult;
                                                    }));
            }
            else
            {
                DialogResult = dialogResult;
            }
        }

        #region Dispose

        /// <summary>
        /// Releases the data layer used by the update steps. After the first call _dal is null.
        /// </summary>
        public void Dispose()
        {
            _dal.Dispose();
            _dal = null;
        }

        #endregion Dispose

        #region SQL-Download

        /// <summary>
        /// Set only by the download constructor. DownloadSqlServer reads the source address and
        /// target path from these, and InstallSqlServer runs the saved file and appends to the
        /// configuration file.
        /// </summary>
        private string downloadUrl = String.Empty;
        private string savePath = String.Empty;
        private string sqlConfigFilePath = String.Empty;
        /// <summary>
        /// Only the download constructor creates this timer, and the completion handler stops it.
        /// </summary>
        private DispatcherTimer downloadTimer = null;

        /// <summary>
        /// Starts an asynchronous download and returns at once. Progress and completion arrive
        /// through the two handlers; the completion handler's own comments note that it runs off
        /// the UI thread.
        /// </summary>
        private void DownloadSqlServer()
        {
            // ServicePointManager is process-wide, so TLS 1.2 is set for every later connection
            // made through it, not just for this client.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // A total of 100 lets the progress handler store the download directly as a whole
            // percent: 37% done shows as 37 of 100.
            totalTasks = 100;
            currentDoneTasks = 0;

            System.Net.WebClient client = new System.Net.WebClient();

            client.DownloadProgressChanged += client_DownloadProgressChanged;
            client.DownloadFileCompleted += client_DownloadFileCompleted;
            // A retry calls this method again, which creates a fresh client with fresh handlers
            // and resets the count to 0.
            client.DownloadFileAsync(new Uri(downloadUrl), savePath);
        }

        /// <summary>
        /// Turns the byte counts into a whole percent for the timer. For example, 2,500,000 of
        /// 10,000,000 bytes gives 25.0, which is truncated to 25.
        /// </summary>
        private void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            Double received = Double.Parse(e.BytesReceived.ToString());
            Double total = Double.Parse(e.TotalBytesToReceive.ToString());
            Double percentage = received / total * 100;
            // Truncation rounds down, so the bar reaches 100 only when every byte has arrived.
            currentDoneTasks = int.Parse(Math.Truncate(percentage).ToString());
        }

        /// <summary>
        /// On success, hands over to the setup run on a new thread. On failure, asks Retry or
        /// Cancel: Retry downloads again, and Cancel records the error and closes with false.
        /// </summary>
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                //executeable downloaded
                downloadTimer.Stop();

                //Invoke textblock changes because the textblock is on UI - Thread,
                //           while Client_DownloadFileCompleted is on a different
                //           Thred
                if (!progressBar.Dispatcher.CheckAccess())
                {
                    progressBar.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                        new Action(delegate()
                                                        {
                                                            descriptionTextBlock.Text = StringLib.InstallApplicationWindow_sql_server_in_installation;
                                                            // The setup run reports no progress, so the bar
                                                            // switches to an indeterminate animation instead of
                                                            // showing a value.
                                                            progressBar.IsIndeterminate = true;
                                                        }));
                }
                else
                {
                    descriptionTextBlock.Text = StringLib.InstallApplicationWindow_sql_server_in_installation;
                    progressBar.IsIndeterminate = true;
                }
                // A separate thread runs the setup, so its wait for the installer does not hold up
                // the thread that delivered this event.
                Thread sqlInstaller = new Thread(InstallSqlServer);
                sqlInstaller.Start();
            }
            else
            {
                string message = StringLib.InstallApplicationWindow_error_installing_sql_server + Environment.NewLine + e.Error.Message;
                // The Windows Forms box is shown without an owner, so it is not tied to this
                // window's thread.
                System.Windows.Forms.DialogResult mReturnvalue = System.Windows.Forms.MessageBox.Show(
                            message,
                            StringLib.InstallApplicationWindow_errorInstallingTheDataBase_caption,
                            System.Windows.Forms.MessageBoxButtons.RetryCancel,
                            System.Windows.Forms.MessageBoxIcon.Exclamation
                            );
                if (mReturnvalue == System.Windows.Forms.DialogResult.Retry)
                {
                    // Retry repeats the whole download on this callback thread, and the window
                    // stays open.
                    DownloadSqlServer();
                }
                else
                {
                    // The error is stored before closing, so it is already set when the dialog
                    // call returns false.
                    OccuredException = e.Error;
                    CloseWindow(false);
                }
            }
        }

        /// <summary>
        /// Runs the downloaded setup program without a window, using its configuration file. It
        /// closes the window with true only when the program exits with code 0. Any other exit
        /// code, or any exception, is stored in OccuredException and closes the window with false.
        /// </summary>
        private void InstallSqlServer()
        {
            // The timer is already stopped and the bar is indeterminate, so these values are not
            // shown while setup runs.
            totalTasks = Int32.MaxValue;
            currentDoneTasks = 0;
            try
            {
                Process installProcess = new Process();

                installProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(savePath);
                installProcess.StartInfo.FileName = savePath;
                // Redirecting standard output needs UseShellExecute set to false. CreateNoWindow
                // hides the console the setup would otherwise open.
                installProcess.StartInfo.RedirectStandardOutput = true;
                installProcess.StartInfo.UseShellExecute = false;
                installProcess.StartInfo.CreateNoWindow = true;

                // The sa password goes into the configuration file, not onto the command line that other
                // users can read.
                File.AppendAllText(sqlConfigFilePath, "SAPWD=\"" + SQLSERVER_SA_PASSWORD + "\"" + Environment.NewLine);
                // Only the configuration file is passed, so every other setup choice, including
                // the password line appended above, comes from that file.
                installProcess.StartInfo.Arguments = "/ConfigurationFile=\"" + sqlConfigFilePath + "\"";

                installProcess.Start();
                // All output is read before WaitForExit, so the setup cannot stall on a full
                // output pipe while this thread waits for it to exit.
                installProcess.StandardOutput.ReadToEnd();
                installProcess.WaitForExit();
                // A nonzero exit code becomes an exception, so the single catch below handles it
                // like any other failure. The message carries the code, for example "Error Code:
                // 1".
                if (installProcess.ExitCode != 0)
                    throw new Exception("Error Code: " + installProcess.ExitCode);
                CloseWindow(true);
            }
            catch (Exception e)
            {
                OccuredException = e;
                CloseWindow(false);
                return;
            }
        }

        /// <summary>18 random bytes in Base64; the fixed end gives each character class of the password policy.</summary>
        private static string NewSqlServerSaPassword()
        {
            // 18 bytes are a multiple of 3, so Base64 gives exactly 24 characters with no '='
            // padding. With the 4-character suffix, the password is 28 characters long. The field
            // initializer calls this once for each window instance.
            byte[] randomBytes = new byte[18];
            // RNGCryptoServiceProvider fills the buffer with cryptographically strong random bytes
            // and is disposed by the using block.
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                rng.GetBytes(randomBytes);
            return Convert.ToBase64String(randomBytes) + "#1aA";
        }

        #endregion SQL-Download

        #region Install Db

        /// <summary>
        /// Installiert die Datenbank.
        /// </summary>
        private void InstallDatabase()
        {
            // The local branch adds more steps, so it starts with a larger total. The worker
            // raises currentDoneTasks after each step, and the timer maps that count onto this
            // maximum.
            totalTasks = 10;

            if (localInstallation)
                totalTasks = 13;

            currentDoneTasks = 0;

            // Stays true unless the creation throws or the server restart fails. CloseWindow
            // receives it at the very end.
            Boolean returnValue = true;
            // Seed values shared by the admin user and the settings row: the display starts at
            // hour 12 and spans 24 hours, and both preference flags are true.
            byte startOperationalHour = 12;
            byte operationalHoursPerDay = 24;
            bool defaultClearUsbStick = true;
            bool defaultCShowSmallChangeOfPosition = true;

            try
            {
                #region create DataBase

                // CreateDatabase builds the database and its tables from the install context's
                // model. All SQL below assumes they exist.
                Configuration.DataEntities_Install.CreateDatabase();
                Thread.Sleep(2000);
                currentDoneTasks++;

                // set Windows Authentication to MixedMode
                // http://support.microsoft.com/kb/322336/en-us

                bool sqlAuthModeHadBeenChanged = false;
                // Server-wide setup happens only for local installations. Each statement sits in
                // its own empty catch, so an existing login, user or role membership does not stop
                // the install.
                if (localInstallation)
                {
                    try
                    {
                        //check if SQL Sever is 2012 and configure MixedMode
                        bool mixedModeSwitchNeeded = true;
                        // If reading the login mode throws, mixedModeSwitchNeeded stays true and
                        // the mode is written anyway.
                        try
                        {
                            //QUERY MixedMode
                            var q = @"DECLARE @AuthenticationMode INT  EXEC master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer',   N'LoginMode', @AuthenticationMode OUTPUT  
                                                    SELECT CASE @AuthenticationMode    WHEN 1 THEN 'WinAuth'   WHEN 2 THEN 'MixedMode'   ELSE 'Unknown'  END as [Authentication Mode]";
                            // xp_instance_regread reads LoginMode, where 1 means Windows-only and
                            // 2 means mixed. The CASE maps it to text, so only the exact string
                            // 'MixedMode' skips the switch.
                            var res = Configuration.DataEntities_Install.ExecuteStoreQuery<string>(q).FirstOrDefault();
                            if (res == "MixedMode")
                                mixedModeSwitchNeeded = false;
                        }
                        catch
                        {
                        }

                        // Writing LoginMode 2 only changes the registry value, and the server uses
                        // the new mode after a restart. That is why sqlAuthModeHadBeenChanged is
                        // kept for the service restart at the end.
                        if (mixedModeSwitchNeeded)
                        {
                            //CHANGE THE AUTHENTICATION MODE TO MIXED MODE
                            var q = @"USE [master]
                                               EXEC xp_instance_regwrite N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'LoginMode', REG_DWORD, 2";
                            Configuration.DataEntities_Install.ExecuteStoreCommand(q);
                            sqlAuthModeHadBeenChanged = true;
                        }
                    }
                    catch
                    {
                    }

                    Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                    currentDoneTasks++;

                    try
                    {
                        // Creates a SQL login for the application, with expiration and policy
                        // checks off and the new database as its default. The login must exist
                        // before the database user below can be mapped to it.
                        var q = @"USE [master]
                                              CREATE LOGIN [mobility_monitoring] WITH PASSWORD=N'<DB_LOGIN_PASSWORD>', DEFAULT_DATABASE=[MobilityMonitoring], CHECK_EXPIRATION=OFF, CHECK_POLICY=OFF";

                        Configuration.DataEntities_Install.ExecuteStoreCommand(q);
                    }
                    catch
                    {
                    }

                    Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                    currentDoneTasks++;

                    try
                    {
                        // Maps the login into MobilityMonitoring. This must run after CREATE
                        // LOGIN, and the sp_addrolemember call below needs this user.
                        var q = @"USE [MobilityMonitoring]
                                               CREATE USER [mobility_monitoring] FOR LOGIN [mobility_monitoring]";

                        Configuration.DataEntities_Install.ExecuteStoreCommand(q);
                    }
                    catch
                    {
                    }

                    Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                    currentDoneTasks++;

                    try
                    {
                        // db_owner gives the login full rights inside this database only.
                        var q = @"USE [MobilityMonitoring]
                                                EXEC sp_addrolemember N'db_owner', N'mobility_monitoring'";

                        Configuration.DataEntities_Install.ExecuteStoreCommand(q);
                    }
                    catch
                    {
                    }

                    Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                    currentDoneTasks++;
                }
                // Both snapshot settings run with DoNotEnsureTransaction, because ALTER DATABASE
                // is not allowed inside a user transaction, which Entity Framework would otherwise
                // open around the command.
                string cmd = @"
                            ALTER DATABASE MobilityMonitoring
                            SET ALLOW_SNAPSHOT_ISOLATION ON";
                Configuration.DataEntities_Install.ExecuteStoreCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, cmd);

                string cmd2 = @"
                            ALTER DATABASE MobilityMonitoring
                            SET READ_COMMITTED_SNAPSHOT ON";
                Configuration.DataEntities_Install.ExecuteStoreCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, cmd2);
                // One increment covers both snapshot settings.
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                // Wait for the database to be created
                Thread.Sleep(20000);

                //get all indexes created by this table:
                string queryIdx = @"SELECT name FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[MonitoringItem]')";
                // Drops every index that sys.indexes lists for MonitoringItem, the primary key
                // included, as a constraint by name. A table can hold only one clustered index,
                // and the new clustered one goes on Time.
                foreach (string s in Configuration.DataEntities_Install.ExecuteStoreQuery<string>(queryIdx))
                {
                    string deleteIndex = "ALTER TABLE [dbo].[MonitoringItem] DROP CONSTRAINT [" + s + "]";
                    Configuration.DataEntities_Install.ExecuteStoreCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, deleteIndex);
                }

                // Clustering on Time stores monitoring rows in time order. The nonclustered index
                // on MonitoringFileId and the nonclustered primary key then restore lookups by
                // file and by id. On updated databases, UpdateTo_1_1_0_3 and UpdateTo_1_1_1_0
                // build the same three.
                string createClusteredIndex = @"CREATE CLUSTERED INDEX [Time] ON [dbo].[MonitoringItem] (
                            [Time] ASC
                        )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                Configuration.DataEntities_Install.ExecuteStoreCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, createClusteredIndex);

                string createNonClusteredIndex = @"CREATE NONCLUSTERED INDEX [MonitoringFileId] ON [dbo].[MonitoringItem] (
                        [MonitoringFileId] ASC
                        )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                Configuration.DataEntities_Install.ExecuteStoreCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, createNonClusteredIndex);

                string createPk = @"ALTER TABLE [dbo].[MonitoringItem] ADD  CONSTRAINT [PK_MonitoringItem] PRIMARY KEY NONCLUSTERED (
	                    [MonitoringItemId] ASC
                        )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                Configuration.DataEntities_Install.ExecuteStoreCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, createPk);
                currentDoneTasks++;

                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                //get all indexes created by this table:
                queryIdx = @"SELECT name FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[MonitoringFile]')";
                // Here names starting with 'PK_' are kept, so only the secondary indexes of
                // MonitoringFile are dropped.
                foreach (string s in Configuration.DataEntities_Install.ExecuteStoreQuery<string>(queryIdx))
                {
                    //do not drop PKs
                    if (s.StartsWith("PK_"))
                        continue;

                    string deleteIndex = "ALTER TABLE [dbo].[MonitoringFile] DROP CONSTRAINT [" + s + "]";
                    Configuration.DataEntities_Install.ExecuteStoreCommand(deleteIndex);
                }
                // These are the filtered indexes the update chain leaves behind:
                // IND_MonitoringEndedAt_PatientFilegroup from UpdateTo_1_3_0_2 and
                // IND_PatientsFilesNotDeleted from UpdateTo_1_2_5_7. Rows with FileState 4 are
                // left out of both.
                string createMFIndex1 = @"CREATE NONCLUSTERED INDEX IND_MonitoringEndedAt_PatientFilegroup ON [dbo].[MonitoringFile] ([MonitoringEndedAt] DESC, [PatientId] ASC, [FileGroupId] ASC) WHERE [FileState] <> 4";
                // These index statements go through _dal.DataEntities, while the drops above go
                // through Configuration.DataEntities_Install.
                _dal.DataEntities.ExecuteStoreCommand(createMFIndex1);

                string createMFIndex2 = @"CREATE NONCLUSTERED INDEX IND_PatientsFilesNotDeleted ON [dbo].[MonitoringFile] ([PatientId] ASC) WHERE [FileState] <> 4";
                _dal.DataEntities.ExecuteStoreCommand(createMFIndex2);

                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                //get all indexes created by this table:
                queryIdx = @"SELECT name FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[Observation]')";
                foreach (string s in Configuration.DataEntities_Install.ExecuteStoreQuery<string>(queryIdx))
                {
                    //do not drop PKs
                    if (s.StartsWith("PK_"))
                        continue;

                    string deleteIndex = "ALTER TABLE [dbo].[Observation] DROP CONSTRAINT [" + s + "]";
                    Configuration.DataEntities_Install.ExecuteStoreCommand(deleteIndex);
                }
                // The same index UpdateTo_1_2_5_8 creates: patient id, then time, for reading a
                // patient's observations in time order.
                string createOIndex = @"CREATE NONCLUSTERED INDEX [IND_PatientTime] ON [dbo].[Observation] ([PatientId] ASC, [Time] ASC)";
                _dal.DataEntities.ExecuteStoreCommand(createOIndex);

                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                //create constraints
                _dal.DataEntities.ExecuteStoreCommand("ALTER TABLE[dbo].[Client] ADD CONSTRAINT DefaultClientTypeIsMCM DEFAULT ((1)) FOR [ClientType]");
                currentDoneTasks++;
                // This and the Client default above are the named defaults that UpdateTo_1_2_6_10
                // and UpdateTo_1_2_5_14 add. Fresh and updated databases therefore both default
                // UserManagement to 0 and ClientType to 1.
                _dal.DataEntities.ExecuteStoreCommand("ALTER TABLE[dbo].[Settings] ADD CONSTRAINT DefaultUserManagementIsSingleUsr DEFAULT ((0)) FOR [UserManagement]");
                currentDoneTasks++;

                // The system format culture picks the language of the admin's name and the
                // department names, and becomes the admin's Culture.
                string defaultCultureName = LocalizationManager.CurrentSystemFormatCultureName;
                // create admin
                var adminGuid = Guid.NewGuid();
                // The admin gets a fresh GUID, the default password hash and the seed display
                // values, and becomes the logged-in user right away.
                User adminUser = new User
                {
                    UserId = adminGuid,
                    UserName = StringLib.ResourceManager.GetString("InitialUsers_Administrator", new System.Globalization.CultureInfo(defaultCultureName)),
                    Password = Configuration.DefaultAdminPasswordHash,
                    Culture = defaultCultureName,
                    IsAdmin = true,
                    Activated = true,
                    DisplayStartHour = startOperationalHour,
                    DisplayTimeSpan = operationalHoursPerDay,
                    ShowSmallChangeOfPosition = defaultCShowSmallChangeOfPosition,
                    ClearUsbStickAfterImportDefault = defaultClearUsbStick
                };
                // AddToUsers only queues the row in the context. Nothing reaches the database
                // until SaveChanges runs after the event types.
                Configuration.DataEntities_Install.AddToUsers(adminUser);
                // Set before anything is saved, so the rest of the process sees the admin as the
                // current user, although the row is written a few steps later.
                Configuration.CurrentlyLoggedInUserId = adminGuid;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                // create WirelessServerUser
                User wsUser = new User
                {
                    UserId = Configuration.WirelessServerUserId,
                    UserName = "WirelessServer",
                    Password = String.Empty,
                    Culture = "en-US",
                    IsAdmin = false,
                    Activated = false,
                    DisplayStartHour = 0,
                    DisplayTimeSpan = 0,
                    ShowSmallChangeOfPosition = defaultCShowSmallChangeOfPosition,
                    ClearUsbStickAfterImportDefault = defaultClearUsbStick
                };
                // The WirelessServer user has the fixed Configuration.WirelessServerUserId and an
                // empty password, and is not activated. UpdateTo_1_2_0_0 inserts the same user
                // into updated databases, and UpdateTo_1_2_2_7 skips it when assigning
                // departments.
                Configuration.DataEntities_Install.AddToUsers(wsUser);
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                // Two departments are seeded, a default one with a new id and the sample one with
                // the fixed SAMPLE_DEPARTMENT_ID, and the admin is linked to both. Each
                // department's name doubles as its ActiveDirectoryGroupName, as UpdateTo_1_2_6_10
                // sets for existing rows.
                var defaultDepartmentId = Guid.NewGuid();
                var defaultDep = new Department
                {
                    DepartmentId = defaultDepartmentId,
                    Name = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo(defaultCultureName)),
                    ActiveDirectoryGroupName = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo(defaultCultureName))
                };
                Configuration.DataEntities_Install.AddToDepartments(defaultDep);
                Configuration.DataEntities_Install.AddToDepartmentUsers(new DepartmentUser
                {
                    DepartmentUserId = Guid.NewGuid(),
                    UserId = adminGuid,
                    DepartmentId = defaultDepartmentId
                });
                var sampleDep = new Department
                {
                    DepartmentId = Configuration.SAMPLE_DEPARTMENT_ID,
                    Name = StringLib.ResourceManager.GetString("InitialDepartments_SampleData", new System.Globalization.CultureInfo(defaultCultureName)),
                    ActiveDirectoryGroupName = StringLib.ResourceManager.GetString("InitialDepartments_SampleData", new System.Globalization.CultureInfo(defaultCultureName))
                };
                Configuration.DataEntities_Install.AddToDepartments(sampleDep);
                Configuration.DataEntities_Install.AddToDepartmentUsers(new DepartmentUser
                {
                    DepartmentUserId = Guid.NewGuid(),
                    UserId = adminGuid,
                    DepartmentId = Configuration.SAMPLE_DEPARTMENT_ID
                });
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                //create settings
                Configuration.DataEntities_Install.AddToSettings(new Setting
                {
                    SettingsId = Guid.NewGuid(),
                    NightStartHour = 20,
                    NightEndtHour = 8,
                    DisplayTimeSpan = operationalHoursPerDay,
                    UserManagement = 0,
                    UsePasswords = false,
                    AllowImportFromDisk = false,
                    ClearUsbStickAfterImportDefault = defaultCShowSmallChangeOfPosition,
                    DatabaseVersion = Configuration.CurrentVersion.ToString(),
                    DisplayStartHour = startOperationalHour,
                    ShowSmallChangeOfPosition = defaultCShowSmallChangeOfPosition
                });
                // The settings row queued above stores Configuration.CurrentVersion as
                // DatabaseVersion, so a freshly created database starts at the current version.
                // Night runs from hour 20 to hour 8.
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                //create SystemEventTypes
                string[] logTypes = Enum.GetNames(typeof(LogType));
                // One SystemEventType row per LogType member name, each with a new GUID. A member
                // added to LogType later gets a row here only on new installs.
                foreach (string s in logTypes)
                {
                    Configuration.DataEntities_Install.AddToSystemEventTypes(new SystemEventType { SystemEventTypeId = Guid.NewGuid(), Name = s });
                }

                // SaveChanges writes all queued users, departments, links, settings and event
                // types in one go. If it throws, the schema changes above stay in place while none
                // of these rows exist.
                Configuration.DataEntities_Install.SaveChanges();
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                currentDoneTasks++;

                #endregion create DataBase

                if (localInstallation)
                {
                    // The service is restarted only when this run switched the login mode.
                    if (sqlAuthModeHadBeenChanged)
                    {
                        // Restart sql Server
                        // http://support.microsoft.com/kb/322336/en-us
                        try
                        {
                            // MSSQL$SQLEXPRESS is the Windows service of the named instance
                            // SQLEXPRESS, so only that instance is restarted.
                            ServiceController svController = new ServiceController("MSSQL$SQLEXPRESS");
                            if (svController != null)
                            {
                                // Each WaitForStatus call blocks without a timeout until the state
                                // is reached, so Start follows only a completed stop.
                                svController.Stop();
                                svController.WaitForStatus(ServiceControllerStatus.Stopped);
                                svController.Start();
                                svController.WaitForStatus(ServiceControllerStatus.Running);
                            }
                        }
                        catch
                        {
                            // A failed restart marks the whole run as false even though the
                            // database exists. The user can then choose to have the computer
                            // restarted.
                            returnValue = false;
                            //Es wurde entweder keine SqlServer-Dienst gefunden mit dem gearbeitet werden soll oder es ist eine Sql-Server-Dienst zwar vorhanden,
                            //aber es wird von diesem Rechner aus nicht auf dem Computer auf den der SQL-Server-Dienst l?uft (TargetMachine) zugegriffen (koenne).

                            //Der Rechner muss neugestartet werden.
                            var messageBoxResult = MessageBox.Show(StringLib.InstallApplicationWindow_unableToRestartSqlServer_message, StringLib.InstallApplicationWindow_unableToRestartSqlServer_caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);
                            // Yes sets Configuration.RestartComputer; No and Cancel leave it
                            // unchanged.
                            if (messageBoxResult == MessageBoxResult.Yes)
                                Configuration.RestartComputer = true;
                        }
                    }

                    Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
                    currentDoneTasks++;
                }

                // Reached only when nothing above threw. isFirstRunAfterDBcreation is left for the
                // rest of the application to read.
                Logger.Log(LogType.DbInstall, "Db successfully installed");
                Configuration.isFirstRunAfterDBcreation = true;
            }
            catch (Exception exc)
            {
                // When there is an inner exception, only its message is shown.
                string message = exc.Message;
                if (exc.InnerException != null)
                    message = exc.InnerException.Message;
                try
                {
                    // This runs on the worker thread. Passing the window as owner throws
                    // InvalidOperationException from the wrong thread, and the catch then shows
                    // the same text without an owner.
                    MessageBox.Show(this,
                        StringLib.InstallApplicationWindow_errorInstallingTheDataBase_message + Environment.NewLine + message,
                        StringLib.InstallApplicationWindow_errorInstallingTheDataBase_caption,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                catch (System.InvalidOperationException)
                {
                    MessageBox.Show(
                        StringLib.InstallApplicationWindow_errorInstallingTheDataBase_message + Environment.NewLine + message,
                        StringLib.InstallApplicationWindow_errorInstallingTheDataBase_caption,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                returnValue = false;
            }
            // The pause runs on both the success and the failure path, before the window closes.
            Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
            CloseWindow(returnValue);
        }

        #endregion Install Db

        #region Update Db

        public static bool IsDbUpdateNeeded(Version oldVersion,Version newVersion)
        {
            bool returnValue = false;

            // The checks run in rising order, so the entries are added in ascending version order.
            if (oldVersion < new Version(1, 2, 2, 0))
            {
                Logger.Log(LogType.DbUpdate, "No Database update is needed for version 1.2.2.0.");
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.2.2.0");
            }

            if (oldVersion < new Version(1, 2, 3, 0))
            {
                Logger.Log(LogType.DbUpdate, "No Database update is needed for version 1.2.3.0.");
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.2.3.0");
            }
            if (oldVersion < new Version(1, 2, 5, 0))
            {
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.2.5.0");
            }

            if (oldVersion < new Version(1, 2, 6, 0))
            {
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.2.6.0");
            }

            if (oldVersion < new Version(1, 3, 0, 0))
            {
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.3.0.0");
            }
            if (oldVersion < System.Reflection.Assembly.GetExecutingAssembly().GetName().Version)
            {
                Logger.Log(LogType.DbUpdate, "Database update is needed because the old version is smaller than " + newVersion.ToString());
                returnValue = true;
            }

            if (!returnValue)
                Logger.Log(LogType.DbUpdate, "No Database update is needed.");
            return returnValue;
        }

        private void UpdateDataBase()
        {
            Boolean returnValue = true;
            try
            {
                // select all versions depending on current version --> stackable updates
                if(oldVersion < new Version(1,0,0,0))
                {
                    throw new Exception("Can not update from version before 1.0.0.0!");    
                }
                if (oldVersion < new Version(1,0,1,0))
                {
                    UpdateTo_1_0_1_0();
                    // Every step that runs clears Configuration.RestartApplication; it is never
                    // set to true here.
                    Configuration.RestartApplication = false;
                }
                if(oldVersion < new Version(1,1,0,0))
                {
                    UpdateTo_1_1_0_0();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 1, 0, 3))
                {
                    UpdateTo_1_1_0_3();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 1, 1, 0))
                {
                    UpdateTo_1_1_1_0();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 0, 0))
                {
                    UpdateTo_1_2_0_0();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 0, 1))
                {
                    UpdateTo_1_2_0_1();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 1, 0))
                {
                    UpdateTo_1_2_1_0();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 2, 3))
                {
                    UpdateTo_1_2_2_3();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 2, 7))
                {
                    UpdateTo_1_2_2_7();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 4, 4))
                    {
                        UpdateTo_1_2_4_4();
                        Configuration.RestartApplication = false;
                    }
                if (oldVersion < new Version(1, 2, 4, 6))
                {
                    UpdateTo_1_2_4_6();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 4, 11))
                {
                    UpdateTo_1_2_4_11();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 4, 50))
                {
                    UpdateTo_1_2_4_50();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 2))
                {
                    UpdateTo_1_2_5_2();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 3))
                {
                    UpdateTo_1_2_5_3();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 5))
                {
                    UpdateTo_1_2_5_5();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 6))
                {
                    UpdateTo_1_2_5_6();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 7))
                {
                    UpdateTo_1_2_5_7();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 8))
                {
                    UpdateTo_1_2_5_8();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 11))
                {
                    UpdateTo_1_2_5_11();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 13))
                {
                    UpdateTo_1_2_5_13();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 5, 14))
                {
                    UpdateTo_1_2_5_14();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 6, 10))
                {
                    UpdateTo_1_2_6_10();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 2, 6, 18))
                {
                    UpdateTo_1_2_6_18();
                    Configuration.RestartApplication = false;
                }
                if (oldVersion < new Version(1, 3, 0, 2))
                {
                    UpdateTo_1_3_0_2();
                    Configuration.RestartApplication = false;
                }
            }
            catch(Exception exc)
            {
                // The dialog shows the inner message when there is one, while the log keeps the
                // message and stack trace joined by " || ".
                string message = exc.Message;
                string logMessage = exc.Message + " || " + exc.StackTrace;
                if (exc.InnerException != null)
                {
                    message = exc.InnerException.Message;
                    logMessage = exc.InnerException.Message + " || " + exc.InnerException.StackTrace;

                }
                returnValue = false;
                // Shown without an owner, since this code runs on the worker thread.
                MessageBox.Show(StringLib.InstallApplicationWindow_errorUpdatingTheDataBase_message + " " + message, StringLib.InstallApplicationWindow_errorUpdatingTheDataBase_caption,
                    MessageBoxButton.OK, MessageBoxImage.Hand);

                Logger.Log(LogType.DbUpdateError, "Error updating the database: " + logMessage);
            }
            Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
            CloseWindow(returnValue);

        }

        /// <summary>
        /// Replaces the older two-column filtered index on MonitoringFile with one that also covers
        /// FileGroupId, and clears the discharge date of the local administrator's sample patients.
        /// </summary>
        private void UpdateTo_1_3_0_2()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(3);

                // Drops the IND_MonitoringEndedAt_Patient index that UpdateTo_1_2_5_7 created.
                string cmd = @"DROP INDEX [IND_MonitoringEndedAt_Patient] ON [dbo].[MonitoringFile];";
                _dal.DataEntities.ExecuteStoreCommand(cmd);
                
                currentDoneTasks++;             
                cmd = @"CREATE NONCLUSTERED INDEX[IND_MonitoringEndedAt_PatientFilegroup] ON [dbo].[MonitoringFile]" + Environment.NewLine +
                        "(  [MonitoringEndedAt] DESC,  [PatientId] ASC,  [FileGroupId] ASC)" + Environment.NewLine +
                        "WHERE([FileState]<>(4));";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // These patients are changed through the entity context and written by
                // SaveChanges, not by raw SQL like the index statements above.
                foreach (Patient p in _dal.GetSamplePatients(_dal.LocalAdministratorUser.UserId))
                {
                    p.DischargeDate = null;
                }
                _dal.DataEntities.SaveChanges();
                currentDoneTasks++;

                // The version string passed here is what Settings.DatabaseVersion shows after this
                // step.
                commitUpdateTransaction(trx, "1.3.0.2");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Gives every patient in the sample department whose last name is empty the fixed
        /// discharge date written in the statement.
        /// </summary>
        private void UpdateTo_1_2_6_18()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);
                // The '###' marker is swapped for the sample department's GUID by string
                // replacement before the statement runs.
                _dal.DataEntities.ExecuteStoreCommand(@"UPDATE [dbo].[Patient] SET [DischargeDate]='2017-12-31Z' WHERE ([DepartmentId] ='###' and [Lastname] ='')".Replace("###", Configuration.SAMPLE_DEPARTMENT_ID.ToString()));
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.6.18");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Moves user management from the MultipleUsers column to a new UserManagement column
        /// alongside Active Directory settings, and prepares users and departments for Active
        /// Directory.
        /// </summary>
        private void UpdateTo_1_2_6_10()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(7);
                _dal.DataEntities.ExecuteStoreCommand(@"ALTER TABLE [dbo].[Settings] ADD UserManagement int, AD_Domain nvarchar(64), AD_User nvarchar(64), AD_Password nvarchar(1024), AD_AdminGroupName nvarchar(64)");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // Copies each row's MultipleUsers value before that column is dropped further
                // down. Swapping these two steps would lose the value.
                _dal.DataEntities.ExecuteStoreCommand(@"UPDATE [dbo].[Settings] SET [UserManagement]=[MultipleUsers]");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // New Settings rows without a value get UserManagement 0 through this named
                // default, the same constraint InstallDatabase adds.
                _dal.DataEntities.ExecuteStoreCommand("ALTER TABLE[dbo].[Settings] ADD CONSTRAINT DefaultUserManagementIsSingleUsr DEFAULT ((0)) FOR [UserManagement]");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                _dal.DataEntities.ExecuteStoreCommand(@"ALTER TABLE[dbo].[Settings] DROP COLUMN [MultipleUsers]");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                _dal.DataEntities.ExecuteStoreCommand(@"ALTER TABLE [dbo].[User] ADD FromActiveDirectory bit");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // Existing users are set to 0, so the new column is not null for them; no default
                // is added for new rows.
                _dal.DataEntities.ExecuteStoreCommand(@"UPDATE [dbo].[User] SET [FromActiveDirectory]=0");
                currentDoneTasks++;
                _dal.DataEntities.ExecuteStoreCommand(@"ALTER TABLE [dbo].[Department] ADD ActiveDirectoryGroupName nvarchar(50)");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // Each department's group name starts out equal to its display name. This last
                // statement has no progress increment.
                _dal.DataEntities.ExecuteStoreCommand(@"UPDATE [dbo].[Department] SET [ActiveDirectoryGroupName]=[Name]");
                

                commitUpdateTransaction(trx, "1.2.6.10");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Adds Client.ClientType as a required column in four steps.
        /// </summary>
        private void UpdateTo_1_2_5_14()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);
                _dal.DataEntities.ExecuteStoreCommand(@"ALTER TABLE [dbo].[Client] ADD ClientType int");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // Existing rows get 1 before the column is made NOT NULL, because ALTER COLUMN to
                // NOT NULL fails while any row holds null.
                _dal.DataEntities.ExecuteStoreCommand(@"UPDATE [dbo].[Client] SET [ClientTYpe]=1");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // The named default gives inserts without a ClientType the value 1.
                _dal.DataEntities.ExecuteStoreCommand("ALTER TABLE[dbo].[Client] ADD CONSTRAINT DefaultClientTypeIsMCM DEFAULT ((1)) FOR [ClientType]");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                _dal.DataEntities.ExecuteStoreCommand(@"ALTER TABLE[dbo].[Client] ALTER COLUMN[ClientType] int NOT NULL");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);


                commitUpdateTransaction(trx, "1.2.5.14");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Adding a NOT NULL column with DEFAULT 0 fills 0 into every existing Settings row in the
        /// same statement.
        /// </summary>
        private void UpdateTo_1_2_5_13()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);
                string q = @"ALTER TABLE [dbo].[Settings] ADD SuppressReceiverErrors bit NOT NULL DEFAULT 0";
                _dal.DataEntities.ExecuteStoreCommand(q);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.13");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Removes the two terminal-service columns from Settings. Their default constraints go
        /// first, because SQL Server refuses to drop a column that a default constraint still
        /// refers to.
        /// </summary>
        private void UpdateTo_1_2_5_11()
        {
            DbTransaction trx = null;
            totalTasks = 3;
            currentDoneTasks = 0;
            try
            {
                trx = initDbUpateTransaction(1);
                dropConstraint(_dal.DataEntities, "Settings", "ImportFromTerminalServiceDrives");
                dropConstraint(_dal.DataEntities, "Settings", "TreatTerminalServiceDevicesAsUsbDevices");
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string q4 = @"ALTER TABLE [dbo].[Settings] DROP COLUMN ImportFromTerminalServiceDrives";
                _dal.DataEntities.ExecuteStoreCommand(q4);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string q5 = @"ALTER TABLE [dbo].[Settings] DROP COLUMN TreatTerminalServiceDevicesAsUsbDevices";
                _dal.DataEntities.ExecuteStoreCommand(q5);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.11");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.5.8</summary>
        private void UpdateTo_1_2_5_8()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);

                // The same index InstallDatabase creates on Observation.
                string cmd = @"CREATE NONCLUSTERED INDEX [IND_PatientTime] ON [dbo].[Observation] ([PatientId] ASC, [Time] ASC)";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.8");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.5.7</summary>
        private void UpdateTo_1_2_5_7()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(2);

                // Filtered on FileState <> 4, so rows with that state are left out of the index.
                // UpdateTo_1_3_0_2 later replaces this index.
                string cmd = @"CREATE NONCLUSTERED INDEX IND_MonitoringEndedAt_Patient ON [dbo].[MonitoringFile] ([MonitoringEndedAt] DESC, [PatientId] ASC) WHERE [FileState] <> 4";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"CREATE NONCLUSTERED INDEX IND_PatientsFilesNotDeleted ON [dbo].[MonitoringFile] ([PatientId] ASC) WHERE [FileState] <> 4";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.7");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.5.6</summary>
        private void UpdateTo_1_2_5_6()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(2);

                // Inactive patients get a fixed early discharge date, so their inactive state is
                // carried into DischargeDate. The next statement drops Active, so this order
                // matters.
                string cmd = @"UPDATE [dbo].[Patient] SET [DischargeDate] = '1900-01-01 00:00:00.000' WHERE [Active] = 'false';";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"ALTER TABLE [dbo].[Patient] DROP COLUMN Active";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.6");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.5.5</summary>
        private void UpdateTo_1_2_5_5()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(2);

                // Observation rows belong to a patient and a user. Both foreign keys below
                // cascade, so deleting or re-keying a patient or a user removes or updates their
                // observations.
                string cmd1 = @"
                            CREATE TABLE [dbo].[Observation]
                            (
	                            [ObservationId]     uniqueidentifier NOT NULL PRIMARY KEY,
	                            [PatientId]         uniqueidentifier NOT NULL,
	                            [Time]              datetime NOT NULL,
                                [DurationMinutes]   smallint NOT NULL,
	                            [UserId]            uniqueidentifier NOT NULL
                            );";
                _dal.DataEntities.ExecuteStoreCommand(cmd1);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                //////////////////////////
                // Setup Relationships //
                /////////////////////////
                string cmd2 = @"
                                ALTER TABLE [dbo].[Observation]
	                                ADD FOREIGN KEY ([PatientId]) REFERENCES [dbo].[Patient]([PatientId])
		                                ON DELETE CASCADE
		                                ON UPDATE CASCADE;";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);

                string cmd3 = @"
                                ALTER TABLE [dbo].[Observation]
	                                ADD FOREIGN KEY ([UserId]) REFERENCES [dbo].[User]([UserId])
		                                ON DELETE CASCADE
		                                ON UPDATE CASCADE;";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.5");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Adds patient number, entry and discharge dates, and edit tracking to Patient. The five
        /// new columns are nullable, so existing rows need no values.
        /// </summary>
        private void UpdateTo_1_2_5_3()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(7);

                string cmd1 = @"ALTER TABLE [dbo].[Patient] ADD PatientNumber varchar(64)";
                _dal.DataEntities.ExecuteStoreCommand(cmd1);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"ALTER TABLE [dbo].[Patient] ADD EntryDate datetime";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd3 = @"ALTER TABLE [dbo].[Patient] ADD DischargeDate datetime";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd4 = @"ALTER TABLE [dbo].[Patient] ADD EditedOn datetime";
                _dal.DataEntities.ExecuteStoreCommand(cmd4);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd5 = @"ALTER TABLE [dbo].[Patient] ADD EditedBy uniqueidentifier";
                _dal.DataEntities.ExecuteStoreCommand(cmd5);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                //////////////////////////
                // Setup Relationships //
                /////////////////////////

                string cmd6 = @"
                            ALTER TABLE [dbo].[Patient]
                            ADD CONSTRAINT [FK_Patient_EditedBy]
                                FOREIGN KEY ([EditedBy])
                                REFERENCES [dbo].[User]
                                    ([UserId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                // NO ACTION means a user named in EditedBy cannot be deleted while such patients
                // exist.
                _dal.DataEntities.ExecuteStoreCommand(cmd6);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.3");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.5.2</summary>
        private void UpdateTo_1_2_5_2()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);

                // tinyint holds 0 to 255, so the default of 200 fits. Existing rows receive it
                // because the column is NOT NULL.
                string cmd = @"ALTER TABLE [dbo].[Settings] ADD ClearLogAfterXDays tinyint NOT NULL DEFAULT 200";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.5.2");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Adds four Client columns, each NOT NULL with a default that existing rows receive: the
        /// two flags are true and the two timestamps a fixed past time.
        /// </summary>
        private void UpdateTo_1_2_4_50()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(4);
                string cmd = @"ALTER TABLE [dbo].[Client] ADD showInternetConnectionErrorWhenLookingForLicenseLeases bit NOT NULL DEFAULT 'True'";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"ALTER TABLE [dbo].[Client] ADD lastShowInternetConnectionErrorWhenLookingForLicenseLeases datetime NOT NULL DEFAULT '2000-01-01 08:00:00.000'";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd3 = @"ALTER TABLE [dbo].[Client] ADD showInternetConnectionErrorWhenLookingForUpdates bit NOT NULL DEFAULT 'True'";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd4 = @"ALTER TABLE [dbo].[Client] ADD lastShownInternetConnectionErrorWhenLookingForUpdates datetime NOT NULL DEFAULT '2000-01-01 08:00:00.000'";
                _dal.DataEntities.ExecuteStoreCommand(cmd4);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.4.50");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Creates the event catalogue: sets of event definitions, the definitions themselves,
        /// which can nest through ParentID, and the recorded events.
        /// </summary>
        private void UpdateTo_1_2_4_11()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(5);

                // EventDefinitionSetNumber is an IDENTITY column, so SQL Server numbers new sets
                // 1, 2, 3 and so on.
                string cmd = @"
                            CREATE TABLE [dbo].[EventDefinitionSet]
                            (
	                            [EventDefinitionSetID] 		uniqueidentifier NOT NULL PRIMARY KEY,
	                            [EventDefinitionSetNumber] 	int IDENTITY(1,1)
                            );";

                _dal.DataEntities.ExecuteStoreCommand(cmd);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"
                            CREATE TABLE [dbo].[EventDefinition]
                            (
	                            [EventDefinitionID]			uniqueidentifier NOT NULL PRIMARY KEY,
	                            [EventDefinitionNumber] 	int NOT NULL,
	                            [ParentID]					uniqueidentifier NULL,
	                            [EventDefinitionSetID] 		uniqueidentifier NOT NULL,
	                            [Name]						nvarchar(100) NOT NULL,
	                            [ShortName] 				nvarchar(10) NOT NULL,
	                            [BackgroundColor] 			bigint NOT NULL,
	                            [ForegroundColor] 			bigint NOT NULL,
	                            [Abstract] 					tinyint NOT NULL,
	                            [AmountRequired] 			tinyint NOT NULL,
	                            [AmountUnit]				nvarchar(50) NULL,
	                            [AmountStep]				decimal(10,5) NULL,
	                            [AmountDefault] 			decimal(10,5) NULL,
	                            [AmountMin] 				decimal(10,5) NULL,
	                            [AmountMax] 				decimal(10,5) NULL,
	                            [Description]				text NULL
                            );";

                _dal.DataEntities.ExecuteStoreCommand(cmd2);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                //////////////////////////
                // Setup Relationships //
                /////////////////////////
                string cmd3 = @"
                                ALTER TABLE [dbo].[EventDefinition]
	                                ADD FOREIGN KEY ([ParentID]) REFERENCES [dbo].[EventDefinition]([EventDefinitionID])
		                                ON DELETE NO ACTION
		                                ON UPDATE NO ACTION;";

                // The self-reference on ParentID uses NO ACTION, since SQL Server rejects
                // cascading actions on a foreign key that points back at its own table. A
                // definition with children therefore cannot be deleted directly.
                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                string cmd4 = @"
                                ALTER TABLE [dbo].[EventDefinition]
	                                ADD FOREIGN KEY ([EventDefinitionSetID]) REFERENCES [dbo].[EventDefinitionSet]([EventDefinitionSetID])
		                                ON DELETE CASCADE
		                                ON UPDATE CASCADE;";

                // Deleting a set cascades to its definitions, and through the Event keys below on
                // to their events.
                _dal.DataEntities.ExecuteStoreCommand(cmd4);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd6 = @"
                            CREATE TABLE [dbo].[Event]
                            (
	                            [EventID]					uniqueidentifier NOT NULL PRIMARY KEY,
	                            [EventDefinitionID]			uniqueidentifier NOT NULL,
	                            [PatientID]					uniqueidentifier NOT NULL,
	                            [UserID]					uniqueidentifier NULL,
	                            [Timestamp]					datetime NOT NULL,
	                            [Amount]					decimal(10,5) NULL,
	                            [Comment]					text NULL
                            );";

                _dal.DataEntities.ExecuteStoreCommand(cmd6);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                //////////////////////////
                // Setup Relationships //
                /////////////////////////
                string cmd7 = @"
                                ALTER TABLE [dbo].[Event]
	                                ADD FOREIGN KEY ([EventDefinitionID]) REFERENCES [dbo].[EventDefinition]([EventDefinitionID])
		                                ON DELETE CASCADE
		                                ON UPDATE CASCADE;";

                // Events cascade from their definition, patient and user, so deleting any of these
                // removes the linked events.
                _dal.DataEntities.ExecuteStoreCommand(cmd7);

                string cmd8 = @"
                                ALTER TABLE [dbo].[Event]
	                                ADD FOREIGN KEY ([PatientID]) REFERENCES [dbo].[Patient]([PatientId])
		                                ON DELETE CASCADE
		                                ON UPDATE CASCADE;";

                _dal.DataEntities.ExecuteStoreCommand(cmd8);

                string cmd9 = @"
                                ALTER TABLE [dbo].[Event]
	                                ADD FOREIGN KEY ([UserID]) REFERENCES [dbo].[User]([UserId])
		                                ON DELETE CASCADE
		                                ON UPDATE CASCADE;";

                _dal.DataEntities.ExecuteStoreCommand(cmd9);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.4.11");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Adds a Client flag, which existing clients receive as false through the default.
        /// </summary>
        private void UpdateTo_1_2_4_6()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);

                string cmd = @"ALTER TABLE [dbo].[Client] ADD IsDatabaseCleaner bit NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.4.6");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Widens the comment text column of Comment.
        /// </summary>
        private void UpdateTo_1_2_4_4()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(1);

                // nchar(1024) is fixed-width, so stored comments are padded with spaces to 1024
                // characters. UpdateTo_1_1_0_0 created this column as nchar(255).
                string cmd = @"ALTER TABLE [dbo].[Comment] ALTER COLUMN CommentText nchar(1024) NOT NULL";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.4.4");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.2.7</summary>
        private void UpdateTo_1_2_2_7()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(3);

                // The sample department's name comes from the resources in the system format
                // culture. {0} and {1} are passed as parameters, not spliced into the SQL text.
                string currentCulture = LocalizationManager.CurrentSystemFormatCultureName;
                String sampleDepStr = StringLib.ResourceManager.GetString("InitialDepartments_SampleData", new System.Globalization.CultureInfo(currentCulture));
                string cmd = @"INSERT INTO [dbo].[Department] ([DepartmentId], [Name]) VALUES ({0}, {1});";
                _dal.DataEntities.ExecuteStoreCommand(cmd, Configuration.SAMPLE_DEPARTMENT_ID, sampleDepStr);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                var q = @"
                                SELECT *
                                FROM [dbo].[User]";
                // Every user except the WirelessServer account is linked to the sample department
                // under a new link id.
                foreach (User u in _dal.DataEntities.ExecuteStoreQuery<User>(q))
                {
                    if (u.UserId == Configuration.WirelessServerUserId)
                        continue;
                    string cmd2 = @"INSERT INTO [dbo].[DepartmentUser] ([DepartmentUserId], [DepartmentId], [UserId]) 
                                                                    VALUES ('" + Guid.NewGuid().ToString() + "', '" + Configuration.SAMPLE_DEPARTMENT_ID.ToString() + "', '" + u.UserId.ToString() + "');";
                    _dal.DataEntities.ExecuteStoreCommand(cmd2);
                }
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // Patients whose Lastname is the empty string move into the sample department; a
                // null Lastname does not match this condition.
                string q3 = @"UPDATE [dbo].[Patient] SET [DepartmentId] = '" + Configuration.SAMPLE_DEPARTMENT_ID.ToString() + "' WHERE [Lastname] = '';";
                _dal.DataEntities.ExecuteStoreCommand(q3);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.2.7");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Removes the last-used-device link from Patient.
        /// </summary>
        private void UpdateTo_1_2_2_3()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(2);

                // The foreign key goes before its column, because SQL Server will not drop a
                // column that a constraint still refers to.
                string cmd = @"ALTER TABLE [dbo].[Patient] DROP CONSTRAINT FK_Patient_MonitoringDevice";
                _dal.DataEntities.ExecuteStoreCommand(cmd);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd3 = @"ALTER TABLE [dbo].[Patient] DROP COLUMN LastUsedMonitoringDeviceId";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.2.3");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.2.1.0</summary>
        private void UpdateTo_1_2_1_0()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(6);

                // Three tables for wireless servers, their update packages and their communication
                // interfaces, each with a clustered GUID primary key.
                string cmd1 = @"
                            CREATE TABLE [dbo].[WirelessServer](
	                            [WirelessServerID] [uniqueidentifier] NOT NULL,
	                            [Version] [varchar](15) NOT NULL,
	                            [BuildVersion] [nvarchar](50) NOT NULL,
	                            [ServerDBVersion] [int] NOT NULL,
	                            [Endpoint] [nvarchar](300) NOT NULL,
	                            [BuildType] [varchar](15) NOT NULL,
	                            [StartTime] [datetime] NOT NULL,
	                            [Heartbeat] [datetime] NOT NULL,
                             CONSTRAINT [PK_WirelessServer] PRIMARY KEY CLUSTERED 
                            (
	                            [WirelessServerID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";

                _dal.DataEntities.ExecuteStoreCommand(cmd1);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"
                            CREATE TABLE [dbo].[WirelessServerUpdate](
	                            [WirelessServerUpdateId] [uniqueidentifier] NOT NULL,
	                            [Version] [varchar](15) NOT NULL,
	                            [BuildType] [varchar](15) NOT NULL,
	                            [UpdateFromVersion] [varchar](15) NOT NULL,
	                            [Installer] [varbinary](max) NOT NULL,
	                            [Signature] [binary](384) NOT NULL,
	                            [Timestamp] [datetime] NOT NULL,
                             CONSTRAINT [PK_WirelessServerUpdate] PRIMARY KEY CLUSTERED 
                            (
	                            [WirelessServerUpdateId] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

                _dal.DataEntities.ExecuteStoreCommand(cmd2);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd3 = @"
                            CREATE TABLE [dbo].[CommunicationInterface](
	                            [CommunicationInterfaceID] [uniqueidentifier] NOT NULL,
	                            [WirelessServerID] [uniqueidentifier] NOT NULL,
	                            [Name] [nvarchar](200) NOT NULL,
	                            [Status] [int] NOT NULL,
                             CONSTRAINT [PK_CommunicationInterface] PRIMARY KEY CLUSTERED 
                            (
	                            [CommunicationInterfaceID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";

                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd4 = @"
                            ALTER TABLE [dbo].[CommunicationInterface]  WITH CHECK ADD  CONSTRAINT [FK_CommunicationInterface_WirelessServer] FOREIGN KEY([WirelessServerID])
                            REFERENCES [dbo].[WirelessServer] ([WirelessServerID])
                            ON DELETE CASCADE";

                // WITH CHECK validates existing rows when the key is added, and ON DELETE CASCADE
                // removes a server's interfaces together with it. The next statement enables the
                // constraint explicitly.
                _dal.DataEntities.ExecuteStoreCommand(cmd4);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd5 = @"
                            ALTER TABLE [dbo].[CommunicationInterface] CHECK CONSTRAINT [FK_CommunicationInterface_WirelessServer]";

                _dal.DataEntities.ExecuteStoreCommand(cmd5);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // The column has this name only because UpdateTo_1_2_0_1 renamed
                // Activity_LastActivity. The statement fails if any row holds null.
                string cmg6 = @"ALTER TABLE [dbo].[MonitoringItem] ALTER COLUMN Measures_LastActivity int NOT NULL";
                _dal.DataEntities.ExecuteStoreCommand(cmg6);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.1.0");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Reshapes MonitoringItem: one column is dropped, five are added with defaults that
        /// existing rows receive, and nine are renamed. Each of the fifteen statements counts as
        /// one task.
        /// </summary>
        private void UpdateTo_1_2_0_1()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(15);

                string cmg1 = @"ALTER TABLE [dbo].[MonitoringItem] DROP COLUMN System_Communication";
                _dal.DataEntities.ExecuteStoreCommand(cmg1);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg2 = @"ALTER TABLE [dbo].[MonitoringItem] ADD BedExit_Confirmation bit NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmg2);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg3 = @"ALTER TABLE [dbo].[MonitoringItem] ADD UserInterface_AccousticAlert bit NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmg3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg4 = @"ALTER TABLE [dbo].[MonitoringItem] ADD UserInterface_KeysUnlocked bit NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmg4);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg5 = @"ALTER TABLE [dbo].[MonitoringItem] ADD Measures_BedEmptyTimer int NOT NULL DEFAULT 0";
                _dal.DataEntities.ExecuteStoreCommand(cmg5);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg6 = @"ALTER TABLE [dbo].[MonitoringItem] ADD System_ErrorTimer int NOT NULL DEFAULT 0";
                _dal.DataEntities.ExecuteStoreCommand(cmg6);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // sp_rename takes 'Table.Column' as the old name and only the bare new column
                // name; 'COLUMN' tells it what kind of object it renames.
                string cmg7 = @"EXEC sp_RENAME 'MonitoringItem.BedExit_Funtion' , 'BedExit_FuntionSetting', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg7);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg8 = @"EXEC sp_RENAME 'MonitoringItem.Mobility_ControlSignal' , 'Measures_ControlSignal', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg8);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg9 = @"EXEC sp_RENAME 'MonitoringItem.Activity_Activity' , 'Measures_RelevantMovement', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg9);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg10 = @"EXEC sp_RENAME 'MonitoringItem.Activity_Displacement' , 'Measures_Displacement', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg10);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg11 = @"EXEC sp_RENAME 'MonitoringItem.Activity_Variance' , 'Measures_Variance', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg11);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg12 = @"EXEC sp_RENAME 'MonitoringItem.Activity_LastActivity' , 'Measures_LastActivity', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg12);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg13 = @"EXEC sp_RENAME 'MonitoringItem.Activity_Position' , 'Measures_Position', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg13);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg14 = @"EXEC sp_RENAME 'MonitoringItem.Activity_Mass' , 'Measures_Mass', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg14);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmg15 = @"EXEC sp_RENAME 'MonitoringItem.Activity_CalculatedMicroActivity' , 'Measures_CalculatedMicroActivity', 'COLUMN'";
                _dal.DataEntities.ExecuteStoreCommand(cmg15);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.0.1");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }
          
        /// <summary>Update Database to Version 1.2.0.0</summary>
        private void UpdateTo_1_2_0_0()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(6);

                // Adds the WirelessServer user with the same fixed id InstallDatabase uses. The
                // insert fails if that id already exists.
                string cmg1 = @"
                            INSERT INTO [dbo].[User]([UserId],[UserName],[Password],[Culture],[IsAdmin],[Activated],[DisplayTimeSpan],[DisplayStartHour],[ClearUsbStickAfterImportDefault],[ShowSmallChangeOfPosition])
                            VALUES ('" + Configuration.WirelessServerUserId.ToString() + "','WirelessServer','','en-US',0,0,0,0,0,0)";

                _dal.DataEntities.ExecuteStoreCommand(cmg1);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd = @" 
                            ALTER TABLE [dbo].[MonitoringFile] ADD
                            LastCheckedItemCounter int NOT NULL DEFAULT -1";
                _dal.DataEntities.ExecuteStoreCommand(cmd);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @" 
                            ALTER TABLE [dbo].[MonitoringFile] ADD
                            FileState tinyint NOT NULL DEFAULT 1";
                // New files default to FileState 1, while the UPDATE right after sets every
                // existing file to 3.
                _dal.DataEntities.ExecuteStoreCommand(cmd2);
                string cmd3 = @"
                            UPDATE [MonitoringFile]
                            SET FileState = 3";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd4 = @" 
                            ALTER TABLE [dbo].[MonitoringFile] ADD
                            CreatedWireless bit NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmd4);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd5 = @"
                            ALTER TABLE [dbo].[MonitoringFile] ADD
	                        FileGroupId uniqueidentifier NULL";
                // FileGroupId starts out nullable because existing rows have no group yet. It
                // becomes NOT NULL only after every file has been assigned.
                _dal.DataEntities.ExecuteStoreCommand(cmd5);
                string cmd8 = @"
                            ALTER TABLE [dbo].[MonitoringFile]
                            ALTER COLUMN PatientId uniqueidentifier NULL";
                // PatientId becomes optional for monitoring files.
                _dal.DataEntities.ExecuteStoreCommand(cmd8);

                string cmd6 = @"
                            CREATE TABLE [dbo].[FileGroup](
	                            [FileGroupId] [uniqueidentifier] NOT NULL,
	                            [FileGroupCounter] [int] NOT NULL,
	                            [MonitoringDeviceId] [uniqueidentifier] NOT NULL,
                            CONSTRAINT [PK_FileGroup] PRIMARY KEY CLUSTERED 
                            (
	                            [FileGroupId] ASC
                            )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                _dal.DataEntities.ExecuteStoreCommand(cmd6);

                string cmg7 = @"
                            ALTER TABLE [dbo].[FileGroup]  WITH CHECK ADD  CONSTRAINT [FK_FileGroup_MonitoringDevice] FOREIGN KEY([MonitoringDeviceId])
                            REFERENCES [dbo].[MonitoringDevice] ([MonitoringDeviceId])";
                _dal.DataEntities.ExecuteStoreCommand(cmg7);

                string cmg8 = @"
                            ALTER TABLE [dbo].[FileGroup] CHECK CONSTRAINT [FK_FileGroup_MonitoringDevice]";
                _dal.DataEntities.ExecuteStoreCommand(cmg8);

                string cmd9 = @"
                            ALTER TABLE [dbo].[MonitoringFile]  WITH CHECK ADD CONSTRAINT [FK_MonitoringFile_FileGroup] FOREIGN KEY([FileGroupId])
                            REFERENCES [dbo].[FileGroup] ([FileGroupId])";
                _dal.DataEntities.ExecuteStoreCommand(cmd9);

                string cmd10 = @"
                            ALTER TABLE [dbo].[MonitoringFile] CHECK CONSTRAINT [FK_MonitoringFile_FileGroup]";
                _dal.DataEntities.ExecuteStoreCommand(cmd10);

                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd11 = @"SELECT [MonitoringDeviceId] FROM [dbo].[MonitoringDevice]";
                var r = _dal.DataEntities.ExecuteStoreQuery<Guid>(cmd11);

                // One file group per monitoring device, with counter -1. Every file of that device
                // then points to that group, replacing the direct device reference.
                foreach (Guid id in r)
                {
                    Guid fileGroupId = Guid.NewGuid();
                    string fileGroupCmd = @"
                            INSERT INTO [dbo].[FileGroup] ([FileGroupId],[FileGroupCounter],[MonitoringDeviceId]) 
                            VALUES ('" + fileGroupId.ToString() + "',-1,'" + id.ToString() + "')";
                    _dal.DataEntities.ExecuteStoreCommand(fileGroupCmd);
                    string cmd12 = @"
                            UPDATE [dbo].[MonitoringFile]
                            SET [FileGroupId] = '" + fileGroupId.ToString() + @"'
                            WHERE [MonitoringDeviceId] = '" + id.ToString() + "';";
                    _dal.DataEntities.ExecuteStoreCommand(cmd12);
                }

                // The device foreign key and column are removed only after the files point at
                // their groups; dropping them first would lose which device each file belonged to.
                string cmd13 = @"ALTER TABLE [dbo].[MonitoringFile] DROP CONSTRAINT FK_MonitoringFile_MonitoringDevice";
                _dal.DataEntities.ExecuteStoreCommand(cmd13);

                string cmd14 = @"
                            ALTER TABLE [dbo].[MonitoringFile] 
                            DROP COLUMN [MonitoringDeviceId]";
                _dal.DataEntities.ExecuteStoreCommand(cmd14);

                string cmd15 = @"
                            ALTER TABLE [dbo].[MonitoringFile]
	                        ALTER COLUMN [FileGroupId] uniqueidentifier NOT NULL";
                // Fails if any file had no device and so got no group in the loop above.
                _dal.DataEntities.ExecuteStoreCommand(cmd15);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd16 = @"
                            ALTER TABLE [dbo].[MonitoringDevice] ADD
	                        ConnectionQuality tinyint NULL";
                _dal.DataEntities.ExecuteStoreCommand(cmd16);

                string cmd17 = @"
                            ALTER TABLE [dbo].[MonitoringDevice] ADD
	                        LastConnection datetime NULL";
                _dal.DataEntities.ExecuteStoreCommand(cmd17);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.2.0.0");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>Update Database to Version 1.1.1.0</summary>
        private void UpdateTo_1_1_1_0()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(8);

                // Reads the current global settings with First, which throws
                // InvalidOperationException if Settings has no row. These values become the
                // defaults of the new per-user columns.
                byte operationalHoursPerDay = _dal.DataEntities.ExecuteStoreQuery<byte>("SELECT DisplayTimeSpan FROM Settings").First();
                byte startOperationalHour = _dal.DataEntities.ExecuteStoreQuery<byte>("SELECT DisplayStartHour FROM Settings").First();
                bool defaultClearUsbStick = _dal.DataEntities.ExecuteStoreQuery<bool>("SELECT ClearUsbStickAfterImportDefault FROM Settings").First();
                bool defaultShowSmallChangeOfPosition = _dal.DataEntities.ExecuteStoreQuery<bool>("SELECT ShowSmallChangeOfPosition FROM Settings").First();
                string pdfSavePath = String.Empty;
                // InitialPdfSaveDirectory is queried up to three times: first to check for null,
                // then for blank after Trim, then to keep the trimmed value.
                if (_dal.DataEntities.ExecuteStoreQuery<string>("SELECT InitialPdfSaveDirectory FROM Settings").First() != null &&
                    !String.IsNullOrEmpty(_dal.DataEntities.ExecuteStoreQuery<string>("SELECT InitialPdfSaveDirectory FROM Settings").First().Trim()))
                {
                    pdfSavePath = _dal.DataEntities.ExecuteStoreQuery<string>("SELECT InitialPdfSaveDirectory FROM Settings").First().Trim();
                }

                // The value is spliced into the DEFAULT clause, so existing users receive the
                // global value. With DisplayTimeSpan 24 the clause reads DEFAULT '24'.
                string cmd = @"
                            ALTER TABLE [dbo].[User] 
                            ADD [DisplayTimeSpan] [tinyint] NOT NULL DEFAULT '" + operationalHoursPerDay.ToString() + "'";
                _dal.DataEntities.ExecuteStoreCommand(cmd);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"
                            ALTER TABLE [dbo].[User] 
                            ADD [DisplayStartHour] [tinyint] NOT NULL DEFAULT '" + startOperationalHour.ToString() + "'";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // bool.ToString gives 'True' or 'False', which SQL Server converts to bit 1 or 0
                // in the default.
                string cmd3 = @"
                            ALTER TABLE [dbo].[User] 
                            ADD [ClearUsbStickAfterImportDefault] [bit] NOT NULL DEFAULT '" + defaultClearUsbStick.ToString() + "'";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd4 = @"
                            ALTER TABLE [dbo].[User] 
                            ADD [ShowSmallChangeOfPosition] [bit] NOT NULL DEFAULT '" + defaultShowSmallChangeOfPosition.ToString() + "'";
                _dal.DataEntities.ExecuteStoreCommand(cmd4);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd5 = @"
                            ALTER TABLE [dbo].[User] 
                            ADD [InitialPdfSaveDirectory] [nchar](2500) NULL";
                _dal.DataEntities.ExecuteStoreCommand(cmd5);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // A non-blank global PDF folder is copied to every user; otherwise the new column
                // stays null.
                if (!String.IsNullOrEmpty(pdfSavePath))
                {
                    string cmd6 = @"UPDATE [dbo].[User] SET InitialPdfSaveDirectory = {0}";
                    _dal.DataEntities.ExecuteStoreCommand(cmd6, pdfSavePath);
                }
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd7 = @"
                            ALTER TABLE [dbo].[Patient] 
                            ADD [ContainsNewData] [bit] NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmd7);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // Re-adds the MonitoringItem primary key as nonclustered, after UpdateTo_1_1_0_3
                // dropped all its constraints and made Time the clustered index.
                string cmg8 = @"ALTER TABLE [dbo].[MonitoringItem] ADD  CONSTRAINT [PK_MonitoringItem] PRIMARY KEY NONCLUSTERED (
	                        [MonitoringItemId] ASC
                            )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                _dal.DataEntities.ExecuteStoreCommand(cmg8);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                commitUpdateTransaction(trx, "1.1.1.0");

                // Like UpdateTo_1_1_0_0 and UpdateTo_1_1_0_3, this step adds its what's-new entry
                // only after its commit has succeeded.
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.1.1.0");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the indexing of MonitoringItem around a clustered index on Time. It commits
        /// directly rather than through commitUpdateTransaction, so it writes no
        /// Settings.DatabaseVersion.
        /// </summary>
        private void UpdateTo_1_1_0_3()
        {
            DbTransaction trx = null;
            try
            {
                trx = initDbUpateTransaction(3);

                //get all indexes created by this table:
                string query = @"SELECT name FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[MonitoringItem]')";
                // Every index listed for MonitoringItem is dropped as a constraint by name, the
                // primary key included. The primary key comes back in UpdateTo_1_1_1_0.
                foreach (string s in _dal.DataEntities.ExecuteStoreQuery<string>(query))
                {
                    string deleteIndex = "ALTER TABLE [dbo].[MonitoringItem] DROP CONSTRAINT [" + s + "]";
                    _dal.DataEntities.ExecuteStoreCommand(deleteIndex);
                }
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd2 = @"CREATE CLUSTERED INDEX [Time] ON [dbo].[MonitoringItem] (
                                [Time] ASC
                            )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd3 = @"CREATE NONCLUSTERED INDEX [MonitoringFileId] ON [dbo].[MonitoringItem] (
                            [MonitoringFileId] ASC
                            )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                trx.Commit();
                Logger.Log(LogType.DbUpdate, "Database was sucsessfully updated to version 1.1.0.3.");
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.1.0.3");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Adds clients, comments and departments, and switches the database to snapshot-based read
        /// committed. Like UpdateTo_1_1_0_3, it commits directly and writes no DatabaseVersion.
        /// </summary>
        private void UpdateTo_1_1_0_0()
        {
            DbTransaction trx = null;
            try
            {
                // The counters are set here by hand, because this step opens its transaction later
                // than the others.
                totalTasks = 9;
                currentDoneTasks = 0;
                // Both ALTER DATABASE statements run before the transaction opens, so they are not
                // undone by a rollback of the later statements.
                string cmd = @"
                            ALTER DATABASE MobilityMonitoring
                            SET ALLOW_SNAPSHOT_ISOLATION ON";
                _dal.DataEntities.ExecuteStoreCommand(cmd);
                // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls back
                // their work, so READ_COMMITTED_SNAPSHOT can be switched; MULTI_USER then opens
                // the database to everyone again.
                string cmd2 = @"
                            ALTER DATABASE MobilityMonitoring SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
                            ALTER DATABASE MobilityMonitoring SET READ_COMMITTED_SNAPSHOT ON;
                            ALTER DATABASE MobilityMonitoring SET MULTI_USER;";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                // From here on, all changes of this step share one ReadCommitted transaction.
                trx = _dal.BeginTransaction(IsolationLevel.ReadCommitted);

                ////////////////////////////
                // Add Client Table       //
                ////////////////////////////
                string cmd3 = @"
                            CREATE TABLE [dbo].[Client](
	                            [ClientId] [uniqueidentifier] NOT NULL,
	                            [CpuId] [nchar](50) NOT NULL,
	                            [MachineName] [nchar](255) NOT NULL,
	                            [UserName] [nchar](255) NOT NULL,
	                            [IsActive] [bit] NOT NULL,
	                            [IsImporting] [bit] NOT NULL,
	                            [ActivityCounter] [int] NOT NULL,
                                [License] [nchar](1024) NULL,
                                PRIMARY KEY (ClientId))";
                _dal.DataEntities.ExecuteStoreCommand(cmd3);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                ////////////////////////////
                // Add ClientID to LogTable //
                ////////////////////////////
                string cmd4 = @"
                            ALTER TABLE [dbo].[LogEntry] 
                            ADD [ClientId] [uniqueidentifier]";
                _dal.DataEntities.ExecuteStoreCommand(cmd4);
                string cmd5 = @"
                            ALTER TABLE [dbo].[LogEntry]
                            ADD CONSTRAINT [FK_LogEntry_Client]
                                FOREIGN KEY ([ClientId])
                                REFERENCES [dbo].[Client]
                                    ([ClientId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                _dal.DataEntities.ExecuteStoreCommand(cmd5);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                ////////////////////////////
                // Add Bool Fields to Settings //
                ////////////////////////////
                string cmd6 = @"
                            ALTER TABLE [dbo].[Settings] 
                            ADD [ImportFromTerminalServiceDrives] [bit] NOT NULL DEFAULT 'False'";
                _dal.DataEntities.ExecuteStoreCommand(cmd6);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                string cmd7 = @"
                            ALTER TABLE [dbo].[Settings] 
                            ADD [TreatTerminalServiceDevicesAsUsbDevices] [bit] NOT NULL DEFAULT 'True'";
                _dal.DataEntities.ExecuteStoreCommand(cmd7);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                ////////////////////////////
                // Remove Bool Fields from Settings //
                ////////////////////////////
                string cmd8 = @"
                            ALTER TABLE [dbo].[Settings]
                            DROP COLUMN [PrintInLandscapeMode]";
                _dal.DataEntities.ExecuteStoreCommand(cmd8);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                ///////////////////////////////////////////////////////
                // Add ShowMobilityToleranceWarning Field to Patient //
                //////////////////////////////////////////////////////
                string cmd9 = @"
                            ALTER TABLE [dbo].[Patient] 
                            ADD [ShowMobilityToleranceWarning] [bit] NOT NULL DEFAULT 'True'";
                _dal.DataEntities.ExecuteStoreCommand(cmd9);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                ///////////////////////////
                // Create Comment Table //
                //////////////////////////
                string cmd10 = @"
                            CREATE TABLE [dbo].[Comment] (
                                [CommentId] uniqueidentifier  NOT NULL,
                                [PatientId] uniqueidentifier  NOT NULL,
                                [CommentText] nchar(255)  NOT NULL,
                                [UserId] uniqueidentifier  NOT NULL,
                                [Time] datetime  NOT NULL,
                                [EditedOn] datetime  NOT NULL
                                PRIMARY KEY (CommentId));";
                _dal.DataEntities.ExecuteStoreCommand(cmd10);
                //////////////////////////
                // Setup Relationships //
                /////////////////////////
                string cmd11 = @"
                            ALTER TABLE [dbo].[Comment]
                            ADD CONSTRAINT [FK_Comment_Patient]
                                FOREIGN KEY ([PatientId])
                                REFERENCES [dbo].[Patient]
                                    ([PatientId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                _dal.DataEntities.ExecuteStoreCommand(cmd11);
                string cmd12 = @"
                            ALTER TABLE [dbo].[Comment]
                            ADD CONSTRAINT [FK_Comment_User]
                                FOREIGN KEY ([UserId])
                                REFERENCES [dbo].[User]
                                    ([UserId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                _dal.DataEntities.ExecuteStoreCommand(cmd12);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                ///////////////////////////
                // Create Department Table //
                //////////////////////////
                string cmd13 = @"
                            CREATE TABLE [dbo].[Department] (
                                [DepartmentId] uniqueidentifier  NOT NULL,
                                [Name] nvarchar(50)  NOT NULL
                                PRIMARY KEY (DepartmentId));";
                _dal.DataEntities.ExecuteStoreCommand(cmd13);

                //insert default department
                Guid id = Guid.NewGuid();
                // Inserts a default department with a new id, named from StringLib's
                // default-department text. Every existing user is linked to it below, and existing
                // patients get its id through the column default.
                string insertCommand = "INSERT INTO DEPARTMENT (DepartmentId, Name) VALUES ({0}, {1});";
                _dal.DataEntities.ExecuteStoreCommand(insertCommand, id, StringLib.InitialDepartments_DefaultDepartment);

                ///////////////////////////
                // Create DepartmentUser Table //
                //////////////////////////
                string cmd14 = @"
                            CREATE TABLE [dbo].[DepartmentUser] (
                                [DepartmentUserId] uniqueidentifier  NOT NULL,
                                [DepartmentId] uniqueidentifier  NOT NULL,
                                [UserId] uniqueidentifier  NOT NULL,
                                PRIMARY KEY (DepartmentUserId));";
                _dal.DataEntities.ExecuteStoreCommand(cmd14);
                //////////////////////////
                // Setup Relationships //
                /////////////////////////
                string cmd15 = @"
                            ALTER TABLE [dbo].[DepartmentUser]
                            ADD CONSTRAINT [FK_DepartmentUser_User]
                                FOREIGN KEY ([UserId])
                                REFERENCES [dbo].[User]
                                    ([UserId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                _dal.DataEntities.ExecuteStoreCommand(cmd15);
                string cmd16 = @"
                            ALTER TABLE [dbo].[DepartmentUser]
                            ADD CONSTRAINT [FK_DepartmentUser_Department]
                                FOREIGN KEY ([DepartmentId])
                                REFERENCES [dbo].[Department]
                                    ([DepartmentId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                _dal.DataEntities.ExecuteStoreCommand(cmd16);

                var q = @"
                                SELECT *
                                FROM [MobilityMonitoring].[dbo].[User]";
                // Every existing user is linked to the default department; the GUIDs are
                // concatenated into the statement text.
                foreach (User u in _dal.DataEntities.ExecuteStoreQuery<User>(q))
                {
                    string cmd17 = @"INSERT INTO [dbo].[DepartmentUser] ([DepartmentUserId], [DepartmentId], [UserId]) 
                                                                    VALUES ('" + Guid.NewGuid().ToString() + "', '" + id + "', '" + u.UserId.ToString() + "');";
                    _dal.DataEntities.ExecuteStoreCommand(cmd17);
                }

                // Adding a NOT NULL column with a default fills that department id into every
                // existing patient.
                string cmd18 = @"
                            ALTER TABLE [dbo].[Patient] 
                            ADD [DepartmentId] [uniqueidentifier] NOT NULL DEFAULT '" + id + "'";
                _dal.DataEntities.ExecuteStoreCommand(cmd18);
                //////////////////////////
                // Setup Relationships //
                /////////////////////////
                string cmd19 = @"
                            ALTER TABLE [dbo].[Patient]
                            ADD CONSTRAINT [FK_Patient_Department]
                                FOREIGN KEY ([DepartmentId])
                                REFERENCES [dbo].[Department]
                                    ([DepartmentId])
                                ON DELETE NO ACTION ON UPDATE NO ACTION;";
                _dal.DataEntities.ExecuteStoreCommand(cmd19);
                currentDoneTasks++;
                Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);

                trx.Commit();
                Logger.Log(LogType.DbUpdate, "Database was sucsessfully updated to version 1.1.0.0.");
                if (Configuration.WhatsNewVersionsToShow == null)
                    Configuration.WhatsNewVersionsToShow = new List<string>();
                Configuration.WhatsNewVersionsToShow.Add("1.1.0.0");
            }
            catch (Exception)
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Converts stored times to UTC after a full backup. Every row of CustomMonitoringEvent,
        /// LogEntry, MonitoringFile and MonitoringItem is rewritten one statement at a time inside
        /// a single transaction.
        /// </summary>
        private void UpdateTo_1_0_1_0()
        {
            DbTransaction trx = null;
            try
            {
                // The total is fixed steps plus one for each monitoring file, because the file
                // loop below counts each file.
                totalTasks = 6 + _dal.DataEntities.MonitoringFiles.Count();
                currentDoneTasks = 0;

                // The backup runs before the transaction opens. The target is a bare file name
                // holding the current date, and WITH INIT overwrites any backup set already in
                // that file.
                string query = @"backup database MobilityMonitoring to disk ={0} with init";
                string backupName = "MobilityMonitoring_1.0.0.1_" + DateTime.Now.ToString("dd.MM.yyy") + ".bak";
                int? oldTimeout = _dal.DataEntities.CommandTimeout;
                // The timeout is raised to 300 seconds for the backup, then restored to its old
                // value, which may be null.
                _dal.DataEntities.CommandTimeout = 300;
                int effectedRows = _dal.DataEntities.ExecuteStoreCommand(query, backupName);
                _dal.DataEntities.CommandTimeout = oldTimeout;
                Logger.Log(LogType.DbUpdate, "Database was sucsessfully backuped to device " + backupName);
                currentDoneTasks++;

                ///////////////////////////
                // Start Update Database //
                ///////////////////////////

                trx = _dal.BeginTransaction(IsolationLevel.ReadCommitted);
                /////////////
                // Update Settings
                //////////////
                string cmd = @"
                            ALTER TABLE [dbo].[Settings] 
                            ADD [DisplayStartHour] [tinyint] NOT NULL DEFAULT 12";
                _dal.DataEntities.ExecuteStoreCommand(cmd);
                currentDoneTasks++;

                string cmd2 = @"
                            ALTER TABLE [dbo].[Settings] 
                            ADD [ShowSmallChangeOfPosition] [bit] NOT NULL DEFAULT 'True'";
                _dal.DataEntities.ExecuteStoreCommand(cmd2);
                currentDoneTasks++;
                /////////////
                // Update CustomMonitoringEvents //
                /////////////
                string query1 = @"SELECT * FROM CustomMonitoringEvent";
                // Each stored time is read and written back through ToUniversalTime. Values read
                // from the database have an unspecified kind, which ToUniversalTime treats as
                // local time, so on a machine one hour ahead of UTC each time moves back one hour.
                foreach (CustomMonitoringEvent ev in _dal.DataEntities.ExecuteStoreQuery<CustomMonitoringEvent>(query1))
                {
                    _dal.DataEntities.ExecuteStoreCommand("UPDATE CustomMonitoringEvent SET Time = {0} WHERE CustomMonitoringEventId = {1}", ev.Time.ToUniversalTime(), ev.CustomMonitoringEventId);
                }
                currentDoneTasks++;
                /////////////
                // Update SystemEvents //
                /////////////
                string query2 = @"SELECT LogEntryId FROM LogEntry";
                // Log entry ids are read first, then each entry's time is fetched and converted
                // one by one.
                foreach (Guid id in _dal.DataEntities.ExecuteStoreQuery<Guid>(query2))
                {
                    string query3 = @"SELECT Time FROM LogEntry WHERE LogEntryId = {0}";
                    DateTime d = _dal.DataEntities.ExecuteStoreQuery<DateTime>(query3, id).First();
                    _dal.DataEntities.ExecuteStoreCommand("UPDATE LogEntry SET Time = {0} WHERE LogEntryId = {1}", d.ToUniversalTime(), id);
                }
                currentDoneTasks++;
                /////////////
                // Update Files and Items //
                /////////////
                string query4 = @"SELECT * FROM MonitoringFile";
                // For each monitoring file, its start and end are converted first, then all of its
                // items; each file counts as one task.
                foreach (MonitoringFile mf in _dal.DataEntities.ExecuteStoreQuery<MonitoringFile>(query4))
                {
                    _dal.DataEntities.ExecuteStoreCommand("UPDATE MonitoringFile SET MonitoringStartedAt = {0}, MonitoringEndedAt = {1} WHERE MonitoringFileId = {2}", mf.MonitoringStartedAt.ToUniversalTime(), mf.MonitoringEndedAt.ToUniversalTime(), mf.MonitoringFileId);
                    string query5 = @"SELECT * FROM MonitoringItem WHERE MonitoringFileId = {0}";
                    foreach (MonitoringItem mi in _dal.DataEntities.ExecuteStoreQuery<MonitoringItem>(query5, mf.MonitoringFileId))
                    {
                        _dal.DataEntities.ExecuteStoreCommand("UPDATE MonitoringItem SET Time = {0} WHERE MonitoringItemId = {1}", mi.Time.ToUniversalTime(), mi.MonitoringItemId);
                    }
                    currentDoneTasks++;
                }

                trx.Commit();
                Logger.Log(LogType.DbUpdate, "Database was sucsessfully updated to version 1.0.1.0.");
            }
            catch
            {
                if (trx != null)
                    trx.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Opens its own SQL connection with a fixed login on the local SQLEXPRESS instance, forces
        /// single-user mode to disconnect other sessions, and drops the MobilityMonitoring database
        /// entirely.
        /// </summary>
        private void UpdateTo_0_9_0_98()
        {
            totalTasks = 3;
            currentDoneTasks = 0;
            //fehler mit Entity-Model (das SQLEXPRESS wird nicht unterstuetz)
            //daher alternative mit STRING

            string strConn = @"data source=.\SQLEXPRESS;User Id=mobility_monitoring;Password=<DB_LOGIN_PASSWORD>;multipleactiveresultsets=True;";
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(strConn);
            sqlConn.Open();
            Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
            currentDoneTasks++;

            System.Data.SqlClient.SqlCommand cmd1 = sqlConn.CreateCommand();
            // Single-user mode with immediate rollback comes first, because DROP DATABASE fails
            // while other connections are using the database.
            cmd1.CommandText = @"USE [master] ALTER DATABASE [MobilityMonitoring] SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            cmd1.ExecuteNonQuery();
            Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
            currentDoneTasks++;

            System.Data.SqlClient.SqlCommand cmd2 = sqlConn.CreateCommand();
            cmd2.CommandText = @"DROP DATABASE [MobilityMonitoring]";
            cmd2.ExecuteNonQuery();
            Thread.Sleep(DB_UPDATE_TSK_WAIT_TIME);
            currentDoneTasks++;

            sqlConn.Close();
        }

        /// <summary>
        /// Each caller passes its number of progress steps. The counters are reset to that total
        /// and zero before the ReadCommitted transaction begins.
        /// </summary>
        private DbTransaction initDbUpateTransaction(int numbOfTasks)
        {
            totalTasks = numbOfTasks;
            currentDoneTasks = 0;
            return _dal.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Commits first, and only then writes the version string to every Settings row and logs
        /// it, so the version write is not part of the committed transaction.
        /// </summary>
        private void commitUpdateTransaction(DbTransaction trx, String versionStr)
        {
            trx.Commit();
            _dal.DataEntities.ExecuteStoreCommand("UPDATE [dbo].[Settings] SET DatabaseVersion = {0}", versionStr);
            Logger.Log(LogType.DbUpdate, "Database was sucsessfully updated to version " + versionStr);
        }

        /// <summary>remove a default Constraint  which is created by default if using SQL Server 2012 or 2014</summary>
        private void dropConstraint(MobilityMonitoringDataEntities DataEntities, string table, string column)
        {
            //cited from https://stackoverflow.com/questions/1447264/drop-down-with-specified-column-name
            string sql = @"
            declare @Command  nvarchar(1000);
            select @Command = 'ALTER TABLE [dbo].[' + t.name + '] drop constraint ' + d.name
                 from sys.tables t
                  join sys.default_constraints d
                   on d.parent_object_id = t.object_id
                  join sys.columns c
                   on c.object_id = t.object_id
                    and c.column_id = d.parent_column_id
                 where t.name = {0}
                  and c.name = {1}
                execute(@Command)";
            // Finds the default constraint bound to the given table and column through
            // sys.default_constraints and sys.columns, builds an ALTER TABLE DROP CONSTRAINT
            // statement from their names, and executes it. Table and column are sent as query
            // parameters.
            DataEntities.ExecuteStoreCommand(sql, table, column);
        }

        #endregion Update Db

        /// <summary>Resize the window to the size of the parent window</summary>
        private void SetWindowHight()
        {
            // ActualHeight and ActualWidth are set only after the main window has been laid out.
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>Update the ProgressBar after each finished task</summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            //if DispatcherTimer is called from a diffrent thread
            //  an exception will be thrown because the DialogResult
            //  can only be access from the thread that created it -> Dispatchter(Invoke)
            //so check for that possibility:
            if (!progressBar.Dispatcher.CheckAccess())
            {
                progressBar.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    new Action(delegate()
                                                    {
                                                        progressBar.Minimum = 0;
                                                        progressBar.Maximum = totalTasks;
                                                        progressBar.Value = currentDoneTasks;
                                                    }));
            }
            else
            {
                // A DispatcherTimer raises Tick on its dispatcher's thread, here the UI thread, so
                // this is the branch normally taken. The range is set again on each tick because
                // the worker changes totalTasks between steps: with totalTasks 7 and 3 tasks done,
                // the bar stands at 3 of 7.
                progressBar.Minimum = 0;
                progressBar.Maximum = totalTasks;
                progressBar.Value = currentDoneTasks;
            }
        }
    }
}
