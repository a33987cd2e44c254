namespace ZalneZa.MobilityMonitoring.Commands
{
    /// <summary>
    /// Gives the tab to open the settings on and whether this is the first run.
    /// </summary>
    public class ShowSettingsWindowCommandParameter
    {
        public int SelectedTabIndex { get; set; }
        public bool IsFirstRun { get; set; }
    }
}
