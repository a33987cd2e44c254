using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.Licensing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Tells <see cref="DataLayer"/> that the current <see cref="Client"/> is the database cleaner.
        /// </summary>
        public void SetCurrentClientAsDatabaseCleaner()
        {
            // ClientType 1 is the monitoring viewer. When the current client has no row, nothing
            // is set.
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => c.MachineName == Environment.MachineName
                && c.UserName == Environment.UserName
                && c.ClientType == 1);
            if (clientFromDatabase.Any())
            {
                Client currentClientFromDatabase = clientFromDatabase.First();
                currentClientFromDatabase.IsDatabaseCleaner = true;
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Tells wether any other instance of the monitoring viewer has set itself as database cleaner.
        /// </summary>
        public bool IsOtherClientDatabaseCleaner()
        {
            // Any row that differs in machine, user or client type is treated as another client.
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => (c.MachineName != Environment.MachineName
                || c.UserName != Environment.UserName
                || c.ClientType != 1)
                && c.IsDatabaseCleaner);
            return clientFromDatabase.Any();
        }
        
        /// <summary>
        /// Writes a licensing list to the <see cref="Client"/> with the same machine name and user name as the <see cref="DataLayer"/>.
        /// </summary>
        public void SetClientLicenseString(string license)
        {
            // Throws a NullReferenceException when the current client has no row, for example
            // before EnsureClientEntry has run.
            Client currentClientFromDatabase = GetCurrentClient();
            currentClientFromDatabase.License = license;
            DataEntities.SaveChanges();
        }

        /// <summary>
        /// Writes a licensing list to the <see cref="Setting"/>.
        /// </summary>
        public void SetServerLicenseString(string license)
        {
            // Throws when the Settings table is empty.
            DataEntities.Settings.Select(c => c).First().License = license;
            DataEntities.SaveChanges();
        }

        /// <summary>
        /// Returns the <see cref="Client"/> from the connected datebase that matches the current machine name, the current user name and the <see cref="Client.ClientType"/> <em>(0 = Server, 1 = MonitoringViewer, 2 = Sensor)</em>.
        /// Returns null if such client does not exist in the database.
        /// </summary>
        /// <returns>Returns the <see cref="Client"/> from the connected datebase that matches the current machine name, the current user name and the <see cref="Client.ClientType"/> <em>(0 = Server, 1 = MonitoringViewer, 2 = Sensor)</em>.
        /// Returns null if such client does not exist in the database.</returns>
        public Client GetCurrentClient()
        {
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => c.MachineName == Environment.MachineName
                && c.UserName == Environment.UserName
                && c.ClientType == 1);
            if (clientFromDatabase.Any())
            {
                return clientFromDatabase.First();
            }
            return null;
        }

        /// <summary>
        /// Determines whether other instance of the monitoring viewer tells that it is importing data right now.
        /// </summary>
        public bool IsOtherClientImporting()
        {
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => (c.MachineName != Environment.MachineName
                 || c.UserName != Environment.UserName
                || c.ClientType != 1)
                && c.IsImporting);
            return clientFromDatabase.Any();
        }

        /// <summary>
        /// Tells <see cref="DataLayer"/> that the current <see cref="Client"/> is active or not active, but still running.
        /// </summary>
        public void SetClientActiveStatus(bool active)
        {
            SetClientActiveStatus(Environment.MachineName, Environment.UserName,  active);
        }

        /// <summary>
        /// Tells <see cref="DataLayer"/> that the <see cref="Client"/> with the given name and username matching is active or not active, but still running.
        /// </summary>
        public void SetClientActiveStatus(string machineName, string userName, bool active)
        {
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => c.MachineName == machineName
                && c.UserName == userName
                && c.ClientType == 1);
            if (clientFromDatabase.Any())
            {
                Client currentClientFromDatabase = clientFromDatabase.First();
                currentClientFromDatabase.IsActive = active;
                //if not active anymore, the client can't run the database cleaning, because
                //  the monitoring viewer will only accept the client as a cleaner if he is active, 
                //  and therefor would stay stucked .
                if (!active)
                    currentClientFromDatabase.IsDatabaseCleaner = false;
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Tells <see cref="DataLayer"/> that the current <see cref="Client"/> is importing or not importing <br />
        /// </summary>
        public void SetClientImportStatus(bool isImporting)
        {
            SetClientImportStatus(Environment.MachineName, Environment.UserName, isImporting);
        }

        /// <summary>
        /// Tells <see cref="DataLayer"/> that the current <see cref="Client"/> if importing or not importing
        /// </summary>
        public void SetClientImportStatus(string machineName, string userName, bool isImporting)
        {
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => c.MachineName == machineName
                && c.UserName == userName
                && c.ClientType == 1);
            if (clientFromDatabase.Any())
            {
                Client currentClientFromDatabase = clientFromDatabase.First();
                currentClientFromDatabase.IsImporting = isImporting;
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Increments the value stored in the database for the current client to let others know that is is alive.
        /// </summary>
        public void UpdateActivityCounter()
        {
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => c.MachineName == Environment.MachineName
                && c.UserName == Environment.UserName
                && c.ClientType == 1);
            // Throws when the current client has no row.
            Client currentClientFromDatabase = clientFromDatabase.First();
            currentClientFromDatabase.ActivityCounter++;
            DataEntities.SaveChanges();
        }

        /// <summary>
        /// Registers the current monitoring viewer as client, if no such machineName-userName-monitoringviewer combination is registered.
        /// Initializes parameters (newed client) which should be initialized using static methods outside any object.
        /// </summary>
        public void EnsureClientEntry()
        {
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => c.MachineName == Environment.MachineName
                && c.UserName == Environment.UserName
                && c.ClientType == 1);
            // No row is added when one already exists, so repeated calls are harmless; two
            // instances starting at once could both pass this check.
            if (clientFromDatabase.Count() == 0)
            {
                Client client = new Client
                {
                    ClientType = 1,
                    ClientId = Guid.NewGuid(),
                    CpuId = LicensingManager.CpuId,
                    MachineName = Environment.MachineName,
                    UserName = Environment.UserName,
                    IsActive = true,
                    IsImporting = false,
                    ActivityCounter = 0,
                    IsDatabaseCleaner = false,
                    showInternetConnectionErrorWhenLookingForLicenseLeases = true,
                    lastShowInternetConnectionErrorWhenLookingForLicenseLeases = Configuration.LowerEndDateForUiMessages,
                    showInternetConnectionErrorWhenLookingForUpdates = true,
                    lastShownInternetConnectionErrorWhenLookingForUpdates = Configuration.LowerEndDateForUiMessages
                };
                DataEntities.AddToClients(client);
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Returns a list of all clients but the current one, that are either active or importing.
        /// </summary>
        public List<Client> GetOtherActiveClients()
        {
            // Unlike the other checks this does not filter on ClientType, so servers and sensors
            // of other machines or users are included too.
            IQueryable<Client> clientFromDatabase = DataEntities.Clients.Where(c => (c.MachineName != Environment.MachineName
                 || c.UserName != Environment.UserName)
                && (c.IsActive || c.IsImporting));
            return clientFromDatabase.ToList();
        }

        /// <summary>
        /// Returns all wireless servers existing in the database.
        /// </summary>
        public List<WirelessServer> GetAllWirelessServers()
        {
            IQueryable<WirelessServer> wirelessServers = DataEntities.WirelessServers.Select(c => c);
            return wirelessServers.ToList();
        }

        /// <summary>
        /// Returns all communication interfaces a specific wireless server has. E.g. FTP, XXXX...
        /// </summary>
        /// <param name="wirelessServerId"></param>
        /// <returns></returns>
        public List<CommunicationInterface> GetAllCommunicationsInterfaceByWirelessServerId(Guid wirelessServerId)
        {
            IQueryable<CommunicationInterface> communiationInterface = DataEntities.CommunicationInterfaces.Where(c => c.WirelessServerID == wirelessServerId);
            return communiationInterface.ToList();
        }

        /// <summary>
        /// Save `show internet errors` kind of variables for the current client. Using this, the user will not be bothered with
        /// update errors several times per day as user interaction is required.
        /// </summary>
        /// <param name="showInternetConnectionErrorWhenLookingForLicenseLeases">If true, error notifications will be sent to the user.</param>
        /// <param name="lastShowInternetConnectionErrorWhenLookingForLicenseLeases">The lastly known date an error message was shown, which is used for silencing or fire away error messages.</param>
        public void SetShowInternetConnectionErrorWhenLookingForLicenseLeases(bool showInternetConnectionErrorWhenLookingForLicenseLeases, DateTime lastShowInternetConnectionErrorWhenLookingForLicenseLeases)
        {
            Client client = GetCurrentClient();
            if (client != null)
            {
                client.showInternetConnectionErrorWhenLookingForLicenseLeases = showInternetConnectionErrorWhenLookingForLicenseLeases;
                client.lastShowInternetConnectionErrorWhenLookingForLicenseLeases = lastShowInternetConnectionErrorWhenLookingForLicenseLeases;
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Save `show internet errors` kind of variables for the current client. Using this, the user will not be bothered with
        /// update errors several times per day as user interaction is required.
        /// </summary>
        /// <param name="showInternetConnectionErrorWhenLookingForUpdates">If true, error notifications will be sent to the user.</param>
        /// <param name="lastShownInternetConnectionErrorWhenLookingForUpdates">The lastly known date an error message was shown, which is used for silencing or fire away error messages.</param>
        public void SetShowInternetConnectionErrorWhenLookingForUpdates(bool showInternetConnectionErrorWhenLookingForUpdates, DateTime lastShownInternetConnectionErrorWhenLookingForUpdates)
        {
            Client client = GetCurrentClient();
            if (client != null)
            {
                client.showInternetConnectionErrorWhenLookingForUpdates = showInternetConnectionErrorWhenLookingForUpdates;
                client.lastShownInternetConnectionErrorWhenLookingForUpdates = lastShownInternetConnectionErrorWhenLookingForUpdates;
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Returns all undeleted monitoring files that do not have a reference to any <see cref="Patient"/>.
        /// </summary>
        /// <returns></returns>
        public List<MonitoringFile> GetUnassignedMonitoringFiles()
        {
            IQueryable<MonitoringFile> monitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted && c.PatientId == null);
            return monitoringFiles.ToList();
        }

        /// <summary>
        /// Assigns the monitoring file with the given id to the given patient.
        /// </summary>
        public void AssignUnassignedFile(Guid monitoringFileId, Guid patientId)
        {
            MonitoringFile file = GetMonitoringFileById(monitoringFileId);
            // Only changes the tracked entity; nothing is written until SaveChanges is called.
            // Throws when the file is missing or deleted.
            file.PatientId = patientId;
        }
    }
}
