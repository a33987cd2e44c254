/*
 * Runs two periodic jobs on the WPF dispatcher. One bumps this client's activity counter in the
 * database. The other reads the counters of the other active clients and deactivates any client
 * whose counter has not changed since the previous check. The last counter seen for each client is
 * kept in a static table shared across ticks, so a client can only be judged from its second check
 * on. InitializeClientManagementTimer starts both jobs, and errors in either job are logged at
 * most once per hour.
 */
using System;
using System.Data.Objects;
using System.Windows;
using System.Windows.Markup;
using System.Printing;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Extensions;
using System.Windows.Threading;
using System.Data.Objects.SqlClient;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.ServiceProcess;

namespace ZalneZa.MobilityMonitoring.ClientManagement
{
    public class ClientManager
    {
        /// <summary>
        /// Time each job last logged an error. Starting at MinValue means the first failure is
        /// always logged, because MinValue is earlier than any "now minus 60 minutes".
        /// </summary>
        static DateTime updateClientActivityCounterOccurredAt = DateTime.MinValue;
        static DateTime checkForClientConnectabilityOccurredAt = DateTime.MinValue;

        /// <summary>
        /// Maps "machine/user" keys to the activity counter read at the previous check. Only the
        /// connectability tick reads or writes it.
        /// </summary>
        static System.Collections.Hashtable clientActivityCounters = new System.Collections.Hashtable();

        public static void InitializeClientManagementTimer()
        {
            var checkForClientConnectabilityTimer = new DispatcherTimer();
            // TimeSpan(0, 0, n) takes hours, minutes and seconds, so the setting is a number of
            // seconds.
            checkForClientConnectabilityTimer.Interval = new System.TimeSpan(0, 0, Configuration.Settings.checkForClientConnectabilityEveryXSeconds);
            checkForClientConnectabilityTimer.Tick += new EventHandler(checkForClientConnectabilityTimer_Tick);
            checkForClientConnectabilityTimer.Start();

            var updateClientActivityCounterTimer = new DispatcherTimer();
            updateClientActivityCounterTimer.Interval = new System.TimeSpan(0, 0, Configuration.Settings.updateClientActivityCounterEveryXSeconds);
            updateClientActivityCounterTimer.Tick += new EventHandler(updateClientActivityCounterTimer_Tick);
            updateClientActivityCounterTimer.Start();
        }

        static void updateClientActivityCounterTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                using (var dataLayer = new DataLayer())
                    dataLayer.UpdateActivityCounter();
            }
            catch (Exception ex)
            {
                // Throttles logging: any further failure within an hour of the last logged error
                // is dropped without a log entry.
                if (updateClientActivityCounterOccurredAt < DateTime.Now.AddMinutes(-60))
                {
                    string errorMessage = ex.Message;
                    if (ex.InnerException != null) errorMessage = ex.InnerException.Message;

                    Logger.Log(LogType.ClientManagementError, "Error updating client activity counter: " + errorMessage);
                    updateClientActivityCounterOccurredAt = DateTime.Now;
                }
            }
        }

        static void checkForClientConnectabilityTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                using (var dataLayer = new DataLayer())
                {
                    foreach (Client client in dataLayer.GetOtherActiveClients())
                    {
                        // The trimmed machine and user names joined by a slash form the table key,
                        // so the same machine with another user is a separate client.
                        string uniqueClientKey = client.MachineName.Trim() + "/" + client.UserName.Trim();

                        if (clientActivityCounters.ContainsKey(uniqueClientKey))
                        {
                            int currentActivityCounter = client.ActivityCounter;
                            int previousActivityCounter = (int)clientActivityCounters[uniqueClientKey];

                            // An equal value means the client did not update its counter during a
                            // whole check interval. For example, 42 stored and 42 read again leads
                            // to deactivation. Reading 43 instead goes to the else branch, which
                            // stores 43 for the next check.
                            if (currentActivityCounter == previousActivityCounter)
                            {
                                // This client doesn't seem to be running anymore. -> Deactivate it.
                                dataLayer.SetClientActiveStatus(client.MachineName, client.UserName, false);
                                dataLayer.SetClientImportStatus(client.MachineName, client.UserName, false);

                                Logger.Log(LogType.ClientManagement, "Client " + uniqueClientKey + " seems to be crashed and was set inactive.");
                            }
                            else
                            {
                                clientActivityCounters[uniqueClientKey] = currentActivityCounter;
                            }
                        }
                        else
                        {
                            // A first sighting only records the counter, because no decision can
                            // be made without a previous value.
                            clientActivityCounters.Add(uniqueClientKey, client.ActivityCounter);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (checkForClientConnectabilityOccurredAt < DateTime.Now.AddMinutes(-60))
                {
                    string errorMessage = ex.Message;
                    if (ex.InnerException != null) errorMessage = ex.InnerException.Message;

                    Logger.Log(LogType.ClientManagementError, "Error checking for client connectivity: " + errorMessage);
                    checkForClientConnectabilityOccurredAt = DateTime.Now;
                }
            }

        }
    }
}
