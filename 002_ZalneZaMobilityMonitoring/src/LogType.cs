namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// Most areas come in pairs, a plain and an Error member. Values are implicit, so inserting a
    /// member renumbers every later one.
    /// </summary>
    public enum LogType
    {
        General,
        Error,
        UpdateError,
        Update,
        MonitoringFile,
        MonitoringFileError,
        CustomMonitoringEvent,
        CustomMonitoringEventError,
        Patient,
        PatientError,
        User,
        UserError,
        Security,
        SecurityError,
        UICommand,
        UICommandError,
        MonitoringFileImport,
        MonitoringFileImportError,
        Licensing,
        LicensingError,
        SystemSettings,
        SystemSettingsError,
        Print,
        PrintError,
        PDF,
        PDFError,
        MobilityTolerance,
        DbUpdate,
        DbUpdateError,
        DbInstall,
        DbInstallError,
        ClientManagement,
        ClientManagementError,
        Comment,
        CommentError,
        Department,
        DepartmentError,
        UnassignedFiles,
        UnassignedFilesError,
        LiveView,
        LiveViewError,
        WirelessServerUpdate,
        WirelessServerUpdateError,
        DbCleaning,
        DbCleaningError,
        Observation,
        ObservationError
    }
}
