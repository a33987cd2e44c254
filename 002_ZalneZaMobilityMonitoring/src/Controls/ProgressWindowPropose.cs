/*
 * Selects what a progress window is shown for: the PFD output or printing.
 */
using System.Windows;
using System.Windows.Xps.Packaging;
using System.Windows.Markup;
using System.Windows.Xps.Serialization;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public enum ProgressWindowPropose
    {
        PFD, Print
    }
}
