/*
 * License format versions, including demo and unknown, and optional features numbered from 1, so
 * the value zero matches no feature.
 */
using System.ServiceProcess;
using System.Management;
using System.Windows;
using System.Windows.Interop;

namespace ZalneZa.MobilityMonitoring.Licensing
{
    public enum LicenseVersion
    {
        V1,
        V2,
        V3,
        Demo,
        Unknown
    }

    public enum MCMFeatureList
    {
        LiveView = 1,
        ActiveDirectory = 2,
        ObservationMarking = 3
    }
}
