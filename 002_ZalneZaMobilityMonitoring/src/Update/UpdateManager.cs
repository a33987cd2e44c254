/*
 * Runs one delayed update check after start-up and offers two entry points that forward to shared
 * application commands: checking for updates and upgrading the software only.
 * InitializeUpdateTimer sets the update flag and starts a timer, and the tick handler runs the
 * check once.
 */
using ZalneZa.MobilityMonitoring.Commands.Logical;
using Dispatcher = System.Windows.Threading.Dispatcher;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;

namespace ZalneZa.MobilityMonitoring.Update
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    public class UpdateManager
    {
        public static void InitializeUpdateTimer()
        {            
            Configuration.AppUpdatePossible = true;
            DispatcherTimer dispatcherTimer = new DispatcherTimer();            
            // The interval is in whole seconds, so a setting of 30 makes the first tick come 30
            // seconds after this call.
            dispatcherTimer.Interval = new System.TimeSpan(0, 0, Configuration.Settings.checkForUpdateSecondsAfterAppStart);
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Start();
        }

        static void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            // While AppUpdatePossible is false the timer keeps running, so the check is tried
            // again every interval; the first tick that finds it true stops the timer.
            if (Configuration.AppUpdatePossible == false)
                return;
            
            ((DispatcherTimer)sender).Stop();
            CheckForUpdate();
        }

        public static void CheckForUpdate()
        {
            CheckForUpdateCommand.Execute(null);
        }

        public static void UpdateSoftwareOnly()
        {
            var param = new UpgradeCommandParameter { UpgradeSoftware = true, UpgradeDatabase = false };
            UpgradeCommand.Execute(param);
        }
    }
}
