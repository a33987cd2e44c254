/*
 * Chooses whether output goes to a printer or to PDF.
 */
namespace ZalneZa.MobilityMonitoring.Controls
{
    public enum PrintDialogTypes
    {
        Print, PDF
    }
}
