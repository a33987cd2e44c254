namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// The small image button of list rows (expander, delete, date buttons).
    /// </summary>
    public class RoundImageButton : ImageButton
    {
    }
}
