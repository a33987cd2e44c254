/*
 * Holds one shared instance of every application command, created when the class is first used and
 * handed out through read-only static properties. UI code and other commands reach a command only
 * through these properties, so each action is backed by a single object for the whole process.
 * CloseAnalysisViewCommand, for example, finishes by executing the instance behind
 * ShowPatiensViewCommand. The command classes come from both the Logical and the UI namespaces
 * imported above. No registration call is needed, because reading any property initializes every
 * field at once.
 */
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Commands.UI;

namespace ZalneZa.MobilityMonitoring.Commands
{
    /// <summary>
    /// Being static, the class cannot be instantiated or subclassed, and its fields live as long as
    /// the application domain.
    /// </summary>
    public static class AppCommands
    {
        /// <summary>
        /// Static field initializers run once, in the order they are written, when the type is
        /// first accessed. If any command constructor throws, the type initializer fails and every
        /// later access to AppCommands throws TypeInitializationException.
        /// </summary>
        static ICommand manageMonitoringFileListVisibilityCommand = new ManageMonitoringFileListVisibilityCommand();

        /// <summary>
        /// Every read returns the same instance, so any state a command keeps in its fields is
        /// shared by all bindings and callers that use it.
        /// </summary>
        public static ICommand ManageMonitoringFileListVisibilityCommand
        {
            get { return manageMonitoringFileListVisibilityCommand; }
        }

        static ICommand openAnalysisViewCommand = new OpenAnalysisViewCommand();

        public static ICommand OpenAnalysisViewCommand
        {
            get { return openAnalysisViewCommand; }
        }

        static ICommand showAnalysisViewCommand = new ShowAnalysisViewCommand();

        public static ICommand ShowAnalysisViewCommand
        {
            get { return showAnalysisViewCommand; }
        }

        /// <summary>
        /// CloseAnalysisViewCommand executes this instance with a null parameter after it removes a
        /// tab, so this command's Execute is reached with null.
        /// </summary>
        static ICommand showPatiensViewCommand = new ShowPatiensViewCommand();

        public static ICommand ShowPatiensViewCommand
        {
            get { return showPatiensViewCommand; }
        }

        /// <summary>
        /// Expects an AnalysisViewCommandParameter. Its MenuId selects both the tab and the toolbar
        /// button that get removed.
        /// </summary>
        static ICommand closeAnalysisViewCommand = new CloseAnalysisViewCommand();

        public static ICommand CloseAnalysisViewCommand
        {
            get { return closeAnalysisViewCommand; }
        }

        static ICommand createNewPatientCommand = new CreateNewPatientCommand();

        public static ICommand CreateNewPatientCommand
        {
            get { return createNewPatientCommand; }
        }

        static ICommand updatePatientCommand = new UpdatePatientCommand();

        public static ICommand UpdatePatientCommand
        {
            get { return updatePatientCommand; }
        }

        static ICommand importMonitoringFilesCommand = new ImportMonitoringFilesCommand();

        public static ICommand ImportMonitoringFilesCommand
        {
            get { return importMonitoringFilesCommand; }
        }

        static ICommand openManagePatientWindowCommand = new OpenManagePatientWindowCommand();

        public static ICommand OpenManagePatientWindowCommand
        {
            get { return openManagePatientWindowCommand; }
        }

        static ICommand deleteCustomMonitoringEventCommand = new DeleteCustomMonitoringEventCommand();

        public static ICommand DeleteCustomMonitoringEventCommand
        {
            get { return deleteCustomMonitoringEventCommand; }
        }

        static ICommand printPatientAnalysisViewCommand = new PrintPatientAnalysisViewCommand();

        public static ICommand PrintPatientAnalysisViewCommand
        {
            get { return printPatientAnalysisViewCommand; }
        }

        /// <summary>
        /// The string library keys named after this command are also used for the overwrite warning
        /// in the comment overview PDF export.
        /// </summary>
        static ICommand generatePatientAnalysisViewPdfCommand = new GeneratePatientAnalysisViewPdfCommand();

        public static ICommand GeneratePatientAnalysisViewPdfCommand
        {
            get { return generatePatientAnalysisViewPdfCommand; }
        }

        static ICommand loginCommand = new LoginCommand();

        public static ICommand LoginCommand
        {
            get { return loginCommand; }
        }

        static ICommand showSettingsWindowCommand = new ShowSettingsWindowCommand();

        public static ICommand ShowSettingsWindowCommand
        {
            get { return showSettingsWindowCommand; }
        }

        static ICommand deleteMonitoringFileCommand = new DeleteMonitoringFileCommand();

        public static ICommand DeleteMonitoringFileCommand
        {
            get { return deleteMonitoringFileCommand; }
        }

        static ICommand openReAssignMonitoringFileCommand = new OpenReAssignMonitoringFileCommand();

        public static ICommand OpenReAssignMonitoringFileCommand
        {
            get { return openReAssignMonitoringFileCommand; }
        }

        static ICommand reAssignMonitoringFileCommand = new ReAssignMonitoringFileCommand();

        public static ICommand ReAssignMonitoringFileCommand
        {
            get { return reAssignMonitoringFileCommand; }
        }

        /// <summary>
        /// From here on each field sits directly above its property instead of being separated by a
        /// blank line. The pattern is unchanged: one instance per getter and no setter, so a
        /// command can only be replaced by editing its initializer.
        /// </summary>
        static ICommand activateUserCommand = new ActivateUserCommand();
        public static ICommand ActivateUserCommand
        {
            get { return activateUserCommand; }
        }

        static ICommand deactivateUserCommand = new DeactivateUserCommand();
        public static ICommand DeactivateUserCommand
        {
            get { return deactivateUserCommand; }
        }

        static ICommand createNewUserCommand = new CreateNewUserCommand();
        public static ICommand CreateNewUserCommand
        {
            get { return createNewUserCommand; }
        }

        static ICommand changePasswordCommand = new ChangePasswordCommand();
        public static ICommand ChangePasswordCommand
        {
            get { return changePasswordCommand; }
        }

        static ICommand openImportFilesWindowCommand = new OpenImportFilesWindowCommand();
        public static ICommand OpenImportFilesWindowCommand
        {
            get { return openImportFilesWindowCommand; }
        }

        static ICommand removeFileFromDataSourceCommand = new RemoveFileFromDataSourceCommand();
        public static ICommand RemoveFileFromDataSourceCommand
        {
            get { return removeFileFromDataSourceCommand; }
        }

        static ICommand removeFolderFromDataSourceCommand = new RemoveFolderFromDataSourceCommand();
        public static ICommand RemoveFolderFromDataSourceCommand
        {
            get { return removeFolderFromDataSourceCommand; }
        }

        static ICommand requestNewSingleLicenseCommand = new RequestNewSingleLicenseCommand();
        public static ICommand RequestNewSingleLicenseCommand
        {
            get { return requestNewSingleLicenseCommand; }
        }

        static ICommand requestNewVolumeLicenseCommand = new RequestNewVolumeLicenseCommand();
        public static ICommand RequestNewVolumeLicenseCommand
        {
            get { return requestNewVolumeLicenseCommand; }
        }

        static ICommand renewLicenseCommand = new RenewLicenseCommand();
        public static ICommand RenewLicenseCommand
        {
            get { return renewLicenseCommand; }
        }

        static ICommand upgradeCommand = new UpgradeCommand();
        public static ICommand UpgradeCommand
        {
            get { return upgradeCommand; }
        }

        static ICommand checkForUpdateCommand = new CheckForUpdateCommand();
        public static ICommand CheckForUpdateCommand
        {
            get { return checkForUpdateCommand; }
        }

        static ICommand showHelpCommand = new ShowHelpCommand();
        public static ICommand ShowHelpCommand
        {
            get { return showHelpCommand; }
        }

        static ICommand openManageMonitoringToleranceWindowCommand = new OpenManageMonitoringToleranceWindowCommand();
        public static ICommand OpenManageMonitoringToleranceWindowCommand
        {
            get { return openManageMonitoringToleranceWindowCommand; }
        }

        static ICommand deletePatientCommand = new DeletePatientCommand();
        public static ICommand DeletePatientCommand
        {
            get { return deletePatientCommand; }
        }

        /// <summary>
        /// This command ignores its parameter. After a successful connection test it saves the new
        /// connection string and restarts the application.
        /// </summary>
        static ICommand configureDatabaseConnectionCommand = new ConfigureDatabaseConnectionCommand();
        public static ICommand ConfigureDatabaseConnectionCommand
        {
            get { return configureDatabaseConnectionCommand; }
        }

        static ICommand openCommentWindowCommand = new OpenCommentWindowCommand();
        public static ICommand OpenCommentWindowCommand
        {
            get { return openCommentWindowCommand; }
        }

        static ICommand addCommentCommand = new AddCommentCommand();
        public static ICommand AddCommentCommand
        {
            get { return addCommentCommand; }
        }

        static ICommand removeCommentCommand = new RemoveCommentCommand();
        public static ICommand RemoveCommentCommand
        {
            get { return removeCommentCommand; }
        }

        static ICommand openMultiAnalysisViewCommand = new OpenMultiAnalysisViewCommand();
        public static ICommand OpenMultiAnalysisViewCommand
        {
            get { return openMultiAnalysisViewCommand; }
        }

        /// <summary>
        /// Expects a PrintCommentOverviewParameter. Its public date format and separator fields
        /// belong to this single instance, so changing them changes the file names offered to every
        /// caller.
        /// </summary>
        static ICommand generateCommentOverviewPdfCommand = new GenerateCommentOverviewPdfCommand();
        public static ICommand GenerateCommentOverviewPdfCommand
        {
            get { return generateCommentOverviewPdfCommand; }
        }

        static ICommand printCommentOverviewCommand = new PrintCommentOverviewCommand();
        public static ICommand PrintCommentOverviewCommand
        {
            get { return printCommentOverviewCommand; }
        }

        static ICommand addUserToDepartmentCommand = new AddUserToDepartmentCommand();
        public static ICommand AddUserToDepartmentCommand
        {
            get { return addUserToDepartmentCommand; }
        }

        static ICommand removeUserFromDepartmentCommand = new RemoveUserFromDepartmentCommand();
        public static ICommand RemoveUserFromDepartmentCommand
        {
            get { return removeUserFromDepartmentCommand; }
        }

        static ICommand updateDepartmentCommand = new UpdateDepartmentCommand();
        public static ICommand UpdateDepartmentCommand
        {
            get { return updateDepartmentCommand; }
        }

        static ICommand addDepartmentCommand = new AddDepartmentCommand();
        public static ICommand AddDepartmentCommand
        {
            get { return addDepartmentCommand; }
        }

        static ICommand deleteDepartmentCommand = new DeleteDepartmentCommand();
        public static ICommand DeleteDepartmentCommand
        {
            get { return deleteDepartmentCommand; }
        }

        static ICommand setShowMobilityToleranceWarningOnPatientCommand = new SetShowMobilityToleranceWarningOnPatientCommand();
        public static ICommand SetShowMobilityToleranceWarningOnPatientCommand
        {
            get { return setShowMobilityToleranceWarningOnPatientCommand; }
        }

        static ICommand startTeamViewerCommand = new StartTeamViewerCommand();
        public static ICommand StartTeamViewerCommand
        {
            get { return startTeamViewerCommand; }
        }

        static ICommand logoutCommand = new LogoutCommand();
        public static ICommand LogoutCommand
        {
            get { return logoutCommand; }
        }

        static ICommand showMobilityAnalysisStandardSampleDocumentCommand = new ShowMobilityAnalysisStandardSampleDocumentCommand();
        public static ICommand ShowMobilityAnalysisStandardSampleDocumentCommand
        {
            get { return showMobilityAnalysisStandardSampleDocumentCommand; }
        }

        static ICommand openAssignUnassignedFilesWindowCommand = new OpenAssignUnassignedFilesWindowCommand();
        public static ICommand OpenAssignUnassignedFilesWindowCommand
        {
            get { return openAssignUnassignedFilesWindowCommand; }
        }

        static ICommand assignUnassignedFilesCommand = new AssignUnassignedFilesCommand();
        public static ICommand AssignUnassignedFilesCommand
        {
            get { return assignUnassignedFilesCommand; }
        }

        static ICommand openLiveViewCommand = new OpenLiveViewCommand();
        public static ICommand OpenLiveViewCommand
        {
            get { return openLiveViewCommand; }
        }

        static ICommand openBrowserCommand = new OpenBrowserCommand();
        public static ICommand OpenBrowserCommand
        {
            get { return openBrowserCommand; }
        }

        static ICommand addObservationCommand = new AddObservationCommand();
        public static ICommand AddObservationCommand
        {
            get { return addObservationCommand; }
        }

        /// <summary>
        /// A constructor that reads a property whose field is declared further down sees null,
        /// because that field has not been initialized yet. This is the last initializer, so its
        /// constructor can read every other property.
        /// </summary>
        static ICommand exportAllPatientsAnalysisViewToPdfCommand = new ExportAllPatientsAnalysisViewToPdfCommand();
        public static ICommand ExportAllPatientsAnalysisViewToPdfCommand
        {
            get { return exportAllPatientsAnalysisViewToPdfCommand; }
        }
    }
}
