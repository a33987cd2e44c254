namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// The navigation buttons of the analysis views (hour and day back and forward).
    /// </summary>
    public class SemiCircleImageButton : ImageButton
    {
    }
}
