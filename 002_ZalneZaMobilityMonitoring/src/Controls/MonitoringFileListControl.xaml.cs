/*
 * Shows one patient's monitoring files grouped into day buckets, where a bucket's day begins at a
 * configured hour instead of midnight. A static table keyed by patient id is filled as each
 * control loads, using its Tag as the key. Other code uses that table to push in a newly added
 * file through UpdateView or to refresh button command parameters through UpdateBindings. The list
 * is built from the data layer the first time the control becomes visible. Both that load and
 * later additions bucket files through DetermineStartDate, so a file lands in the same day either
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    /// <summary>
    /// Interaction logic for MonitoringFileListControl.  
    /// </summary>
    public partial class MonitoringFileListControl : UserControl
    {
        #region Dependencies

        /// <summary>
        /// Registered with default metadata and no change callback, so the control only stores the
        /// button reference.
        /// </summary>
        public static readonly DependencyProperty AssoziatedExpanderButtonProperty =
             DependencyProperty.Register("AssoziatedExpanderButton", typeof(RoundImageButton), typeof(MonitoringFileListControl), new UIPropertyMetadata());

        #endregion

        /// <summary>
        /// Stays null until the Loaded handler runs; the delete handler and GetFiles both use it.
        /// </summary>
        protected DataLayer _dal;
        /// <summary>
        /// Shared by every instance and maps a patient Guid to the control that most recently
        /// loaded for it. Entries are only overwritten on re-registration or wiped by
        /// ReInitializeViews.
        /// </summary>
        private static Hashtable viewHash = new Hashtable();

        #region Public Method

        /// <summary>
        /// Does nothing when no control is registered for the patient. UpdateModel also does
        /// nothing if that control's list has not been loaded yet.
        /// </summary>
        public static void UpdateView(Guid patientId, MonitoringFile monitoringFile)
        {
            if (viewHash.ContainsKey(patientId))
                ((MonitoringFileListControl)viewHash[patientId]).UpdateModel(monitoringFile);
        }


        /// <summary>
        /// Returns null for an unregistered patient, because the Hashtable indexer yields null for
        /// a missing key.
        /// </summary>
        public static MonitoringFileListControl GetControl(Guid patientId)
        {
            return (viewHash[patientId] as MonitoringFileListControl);
        }

        /// <summary>
        /// The last registration wins, so if two controls load with the same patient id, only the
        /// later one receives UpdateView and UpdateBindings calls.
        /// </summary>
        private static void RegisterView(Guid patientId, MonitoringFileListControl control)
        {
            if (!viewHash.ContainsKey(patientId))
                viewHash.Add(patientId, control);
            else
                viewHash[patientId] = control;
        }

        /// <summary>
        /// Controls that are already loaded are not re-added until their Loaded event fires again.
        /// </summary>
        public static void ReInitializeViews()
        {
            viewHash.Clear();
        }


        #endregion

        public MonitoringFileListControl()
        {
            InitializeComponent();
            // Tag is read in Loaded rather than here, because properties assigned by the parent
            // are not yet set while the constructor runs.
            this.Loaded += new RoutedEventHandler(MonitoringFileListControl_Loaded);
        }

        void MonitoringFileListControl_Loaded(object sender, RoutedEventArgs e)
        {
            _dal = new DataLayer();
            // The unboxing cast throws if Tag is null or not a Guid. Each Loaded event creates a
            // fresh DataLayer and re-registers this control.
            RegisterView((Guid)this.Tag, this);
        }

        private void UpdateModel(MonitoringFile newMonitoringFile)
        {
            // Only applies once GetFiles has supplied the ObservableCollection. Before that,
            // ItemsSource is null and the new file is picked up by the first load instead.
            ObservableCollection<MonitoringFileContainer> monitoringFileContainers = MonitoringFilesItemsControl.ItemsSource as ObservableCollection<MonitoringFileContainer>;
            if (monitoringFileContainers == null) return;

            var newStartDate = DetermineStartDate(newMonitoringFile.MonitoringStartedAt.ToLocalTime());
            MonitoringFileContainer container = monitoringFileContainers.Where(c => c.Date.Date == newStartDate).FirstOrDefault();
            if (container == null)
            {
                container = new MonitoringFileContainer() { Date = newStartDate, PatientId = (Guid)Tag, Files = new ObservableCollection<MonitoringFile>() };
                monitoringFileContainers.Add(container);
            }

            container.Files.Add(newMonitoringFile);
            // The bucket takes the largest ControlNight among its files. The list is never empty
            // here because a file was just added; for example, files with 0 and 2 give 2.
            container.ControlNight = container.Files.OrderByDescending(c => c.ControlNight).Select(c => c.ControlNight).First();
            // New buckets and files are appended at the end, so the reorder restores newest-first
            // order.
            ReorderMonitoringFileContainers(monitoringFileContainers);
        }

        /// <summary>
        /// Sorts with Move instead of replacing collections, so the bound ItemsControl gets move
        /// notifications and keeps its items. For each target position i, the item is moved from
        /// its current index to i. Example with dates [1st, 3rd, 2nd]: i=0 moves index 1 to 0,
        /// giving [3rd, 1st, 2nd]; i=1 moves index 2 to 1, giving [3rd, 2nd, 1st]; i=2 changes
        /// nothing.
        /// </summary>
        private void ReorderMonitoringFileContainers(ObservableCollection<MonitoringFileContainer> monitoringFileContainers)
        {
            List<MonitoringFileContainer> orderedFileList = new List<MonitoringFileContainer>(monitoringFileContainers);
            orderedFileList = orderedFileList.OrderByDescending(c => c.Date).ToList();

            for (int i = 0; i < orderedFileList.Count; i++)
            {
                int oldIndex = monitoringFileContainers.IndexOf(orderedFileList[i]);
                monitoringFileContainers.Move(oldIndex, i);
            }

            // Files inside each bucket are then ordered newest first by MonitoringStartedAt, using
            // the same move technique.
            foreach (MonitoringFileContainer monitoringFileContainer in monitoringFileContainers)
            {
                List<MonitoringFile> monitoringFiles = new List<MonitoringFile>(monitoringFileContainer.Files);
                monitoringFiles = monitoringFiles.OrderByDescending(c => c.MonitoringStartedAt).ToList();
                for (int i = 0; i < monitoringFiles.Count; i++)
                {
                    int oldIndex = monitoringFileContainer.Files.IndexOf(monitoringFiles[i]);
                    monitoringFileContainer.Files.Move(oldIndex, i);
                }
            }
        }

        /// <summary>
        /// Loads once, on the first visible state with a Tag set. Later visibility changes keep the
        /// existing collection, which only UpdateModel and deletion modify afterwards.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == System.Windows.Visibility.Visible)
            {
                if (MonitoringFilesItemsControl.ItemsSource == null && Tag != null)
                {

                    MonitoringFilesItemsControl.ItemsSource = GetFiles();
                }
            }
        }

        private void DeleteMonitoringFileButton_Click(object sender, RoutedEventArgs e)
        {
            if (!LicensingManager.IsLicenseValid())
            {
                LicensingManager.ShowLicenseInvalidMessage("");
                return;
            }
            if (_dal.IsOtherClientImporting())
            {
                System.Windows.Forms.MessageBox.Show(MMStringLib.StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_message, MMStringLib.StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            // Tag holds either a single MonitoringFile or a collection of files. ToArray copies
            // the collection, so removing items from it later does not disturb the loops over
            // monitoringFiles.
            ImageButton button = sender as ImageButton;
            MonitoringFile[] monitoringFiles = new MonitoringFile[0];
            if (button.Tag is MonitoringFile)
                monitoringFiles = new MonitoringFile[] { button.Tag as MonitoringFile };
            else
                monitoringFiles = ((ObservableCollection<MonitoringFile>)button.Tag).ToArray();

            // Every file is checked before the user is asked. If any one is missing, an error is
            // shown and nothing is deleted.
            foreach (MonitoringFile monitoringFile in monitoringFiles)
            {
                if (!_dal.MonitoringFileExists(monitoringFile.MonitoringFileId))
                {
                    MessageBox.Show(MMStringLib.StringLib.Database_ObjectNotFound_message,
                                    MMStringLib.StringLib.Database_ObjectNotFound_caption,
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

            }


            String questionMessage = MMStringLib.StringLib.MonitoringFileListControl_deleteMonitoringFile_Message;
            String questionCaption = MMStringLib.StringLib.MonitoringFileListControl_deleteMonitoringFile_Caption;

            // Plural wording is used only when more than one file is selected.
            if (monitoringFiles.Count() > 1)
            {
                questionMessage = MMStringLib.StringLib.MonitoringFileListControl_deleteMultipleMonitoringFiles_Message;
                questionCaption = MMStringLib.StringLib.MonitoringFileListControl_deleteMultipleMonitoringFiles_Caption;
            }

            MessageBoxResult result = MessageBox.Show(questionMessage, questionCaption,
                                                    MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                foreach (MonitoringFile monitoringFile in monitoringFiles)
                {
                    DeleteMonitoringFileCommandParameter commandParam = new DeleteMonitoringFileCommandParameter()
                    {
                        MonitoringFileId = monitoringFile.MonitoringFileId,
                        LeavePatientLink = false
                    };
                    // One command execution per file, each with LeavePatientLink false.
                    DeleteMonitoringFileCommand.Execute(commandParam);
                }

                ObservableCollection<MonitoringFileContainer> mfContainer = MonitoringFilesItemsControl.ItemsSource as ObservableCollection<MonitoringFileContainer>;
                // The bucket is found by the first file's id only, and all selected files are
                // removed from that single bucket.
                MonitoringFileContainer deleteFromContainer = mfContainer.Where(c => c.Files.Where(d => d.MonitoringFileId == monitoringFiles[0].MonitoringFileId).Any()).First();

                foreach (MonitoringFile monitoringFile in monitoringFiles)
                {
                    deleteFromContainer.Files.Remove(monitoringFile);
                }

                // An emptied bucket is removed so no day header is left without files.
                if (deleteFromContainer.Files.Count == 0) mfContainer.Remove(deleteFromContainer);
            }
        }

        /// <summary>
        /// Buckets appear in the order the data layer returns files; unlike UpdateModel, no reorder
        /// is applied here. Each loaded file's ExtendedControlNight is reset to 0.
        /// </summary>
        public ObservableCollection<MonitoringFileContainer> GetFiles()
        {
            var patientId = (Guid)Tag;

            var containers = new ObservableCollection<MonitoringFileContainer>();
            // StoreWins reloads the tracked MonitoringFiles entities from the database and
            // overwrites in-memory values, so the query reflects the stored state.
            _dal.DataEntities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, _dal.DataEntities.MonitoringFiles);


            List<MonitoringFile> monitoringFiles = _dal.GetMonitoringFilesByPatientId(patientId);

            foreach (var monitoringFile in monitoringFiles)
            {

                monitoringFile.ExtendedControlNight = 0;

                // The start time is converted to local time before bucketing, so the day-start
                // hour applies to the workstation's clock, as in UpdateModel.
                DateTime startDate = DetermineStartDate(monitoringFile.MonitoringStartedAt.ToLocalTime());
                MonitoringFileContainer container = containers.Where(c => c.Date.Date == startDate).FirstOrDefault();
                if (container == null)
                {
                    container = new MonitoringFileContainer() { Date = startDate, PatientId = (Guid)Tag, Files = new ObservableCollection<MonitoringFile>() };
                    container.ControlNight = 0;
                    containers.Add(container);
                }

                container.Files.Add(monitoringFile);
                // Same maximum rule as in UpdateModel, so a bucket's ControlNight matches however
                // its files arrived.
                container.ControlNight = container.Files.OrderByDescending(c => c.ControlNight).Select(c => c.ControlNight).First();
            }

            return containers;
        }
        /// <summary>
        /// Example with fileListDayStartsAt = 6: a start at 03:30 on the 5th has hour 3 &lt; 6 and
        /// goes to the 4th, while 07:00 on the 5th stays on the 5th. Returns midnight of the bucket
        /// day; a setting of 0 never shifts.
        /// </summary>
        private DateTime DetermineStartDate(DateTime startDate)
        {
            if (startDate.Hour < Configuration.Settings.fileListDayStartsAt)
                startDate = startDate.AddDays(-1);

            return startDate.Date;

        }

        public RoundImageButton AssoziatedExpanderButton
        {
            get { return (RoundImageButton)GetValue(AssoziatedExpanderButtonProperty); }
            set { SetValue(AssoziatedExpanderButtonProperty, value); }
        }

        #region Unloaded Handling
        /// <summary>
        /// Holds the ImageButtons that are currently loaded, so UpdateBindings can reach them.
        /// Removing a button on unload keeps the list from holding buttons that are no longer
        /// shown.
        /// </summary>
        private List<ImageButton> bindedButtons = new List<ImageButton>();
        private void Button_Loaded(object sender, RoutedEventArgs e)
        {
            bindedButtons.Add(sender as ImageButton);
        }

        private void Button_Unloaded(object sender, RoutedEventArgs e)
        {
            bindedButtons.Remove(sender as ImageButton);
        }

        #endregion

        #region Managed

        /// <summary>
        /// Pushes each tracked button's CommandParameter binding to re-read its source value. Does
        /// nothing for a patient with no registered control.
        /// </summary>
        public static void UpdateBindings(Guid patientId)
        {
            if (viewHash.ContainsKey(patientId))
            {
                foreach (var item in ((MonitoringFileListControl)viewHash[patientId]).bindedButtons)
                {
                    BindingOperations.GetBindingExpressionBase(item, ImageButton.CommandParameterProperty).UpdateTarget();
                }
            }
        }
        #endregion
    }
}
