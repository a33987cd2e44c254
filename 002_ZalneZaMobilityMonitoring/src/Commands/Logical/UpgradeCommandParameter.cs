/*
 * Options for UpgradeCommand; setting UpgradeDatabase to true makes it wait until no other client
 * is active.
 */
namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class UpgradeCommandParameter
    {
        public bool UpgradeSoftware { get; set; }
        public bool UpgradeDatabase { get; set; }
    }
}
