namespace ZalneZa.MobilityMonitoring.Extensions
{
    /// <summary>
    /// Implicit values follow declaration order, so reordering the members changes what any stored
    /// number maps to.
    /// </summary>
    public enum PatientDisplayType
    {
        /// <summary>
        /// Patient was never discharged and has recent monitoring data
        /// </summary>
        CurrentData,
        /// <summary>
        /// Patient was never discharged but has no recent monitoring data
        /// </summary>
        OlderData,
        /// <summary>
        /// Patient has status "Discharged" and was never assigned to a stationary
        /// </summary>
        Discharged,
        /// <summary>
        /// Patient has no monitoring data and never was assinged to a stationary
        /// </summary>
        WithoutData
    }
}
