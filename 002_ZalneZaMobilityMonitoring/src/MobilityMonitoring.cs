using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.ComponentModel;
using System.Data.Common;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;
using System.Xml.Serialization;
using System.Runtime.Serialization;

[assembly: EdmSchemaAttribute()]
#region EDM Relationship Metadata

[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_Comment_Patient", "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Patient), "Comment", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Comment), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_Comment_User", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.User), "Comment", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Comment), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_CommunicationInterface_WirelessServer", "WirelessServer", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.WirelessServer), "CommunicationInterface", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.CommunicationInterface), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_CustomMonitoringEvent_Patient", "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Patient), "CustomMonitoringEvent", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.CustomMonitoringEvent), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_CustomMonitoringEvent_User", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.User), "CustomMonitoringEvent", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.CustomMonitoringEvent), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_DepartmentUser_Department", "Department", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Department), "DepartmentUser", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.DepartmentUser), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_DepartmentUser_User", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.User), "DepartmentUser", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.DepartmentUser), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_FileGroup_MonitoringDevice", "MonitoringDevice", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.MonitoringDevice), "FileGroup", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.FileGroup), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_LogEntry_Client", "Client", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ZalneZa.MobilityMonitoring.Client), "LogEntry", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.LogEntry), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_LogEntry_SystemEventType", "SystemEventType", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.SystemEventType), "LogEntry", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.LogEntry), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_LogEntry_User", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ZalneZa.MobilityMonitoring.User), "LogEntry", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.LogEntry), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_MobilityToleranceSettings_Patient", "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Patient), "MobilityToleranceSetting", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.MobilityToleranceSetting), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_FileGroup", "FileGroup", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.FileGroup), "MonitoringFile", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.MonitoringFile), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_Patient", "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ZalneZa.MobilityMonitoring.Patient), "MonitoringFile", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.MonitoringFile), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_User", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.User), "MonitoringFile", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.MonitoringFile), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_MonitoringItem_MonitoringFile", "MonitoringFile", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.MonitoringFile), "MonitoringItem", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.MonitoringItem), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_Patient_Department", "Department", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Department), "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Patient), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK_Patient_EditedBy", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ZalneZa.MobilityMonitoring.User), "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Patient), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__EventDefi__Event__05D8E0BE", "EventDefinitionSet", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.EventDefinitionSet), "EventDefinition", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.EventDefinition), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__EventDefi__Paren__04E4BC85", "EventDefinition", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ZalneZa.MobilityMonitoring.EventDefinition), "EventDefinition1", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.EventDefinition), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__Event__EventDefi__08B54D69", "EventDefinition", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.EventDefinition), "Event", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Event), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__Event__PatientID__09A971A2", "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Patient), "Event", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Event), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__Event__UserID__0A9D95DB", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ZalneZa.MobilityMonitoring.User), "Event", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Event), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__Observati__Patie__6442E2C9", "Patient", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.Patient), "Observation", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Observation), true)]
[assembly: EdmRelationshipAttribute("MobilityMonitoringDataModel", "FK__Observati__UserI__65370702", "User", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(ZalneZa.MobilityMonitoring.User), "Observation", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ZalneZa.MobilityMonitoring.Observation), true)]

#endregion
namespace ZalneZa.MobilityMonitoring
{
    #region Contexts
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class MobilityMonitoringDataEntities : ObjectContext
    {
        #region Constructors
        /// <summary>
        /// Initializes a new MobilityMonitoringDataEntities object using the connection string found in the 'MobilityMonitoringDataEntities' section of the application configuration file.
        /// </summary>
        public MobilityMonitoringDataEntities() : base("name=MobilityMonitoringDataEntities", "MobilityMonitoringDataEntities")
        {
            // Lazy loading makes navigation collections such as Client.LogEntries query the
            // database on first access. That works only while this context is open. Reading a
            // collection that was never loaded fails once the context is disposed, so load what a
            // view needs before disposing.
            this.ContextOptions.LazyLoadingEnabled = true;
            // Runs after the options are set, so a partial implementation already sees lazy
            // loading on. With no implementing part, the compiler drops the call.
            OnContextCreated();
        }

        /// <summary>
        /// Initialize a new MobilityMonitoringDataEntities object.
        /// </summary>
        public MobilityMonitoringDataEntities(string connectionString) : base(connectionString, "MobilityMonitoringDataEntities")
        {
            // The string may be a named entry of the form "name=..." or a full entity connection
            // string carrying the metadata. Either way, the container name passed alongside must
            // match the model's container.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }

        /// <summary>
        /// Initialize a new MobilityMonitoringDataEntities object.
        /// </summary>
        public MobilityMonitoringDataEntities(EntityConnection connection) : base(connection, "MobilityMonitoringDataEntities")
        {
            // With a connection created outside, the context does not take ownership of it. The
            // caller still has to dispose it, after the context is done with it.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }

        #endregion

        #region Partial Methods

        /// <summary>
        /// Hook for another part of this partial class. A partial method returns void, and when no
        /// part implements it, both declaration and calls vanish at compile time.
        /// </summary>
        partial void OnContextCreated();

        #endregion

        #region ObjectSet Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Client> Clients
        {
            // The set is created on first access and reused for the life of this context. The
            // string must name an entity set in the model, otherwise CreateObjectSet throws. Like
            // the context itself, this lazy initialization assumes a single thread.
            get { return _Clients  ?? (_Clients = CreateObjectSet<Client>("Clients")); }
        }
        private ObjectSet<Client> _Clients;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Comment> Comments
        {
            get { return _Comments  ?? (_Comments = CreateObjectSet<Comment>("Comments")); }
        }
        private ObjectSet<Comment> _Comments;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CommunicationInterface> CommunicationInterfaces
        {
            get { return _CommunicationInterfaces  ?? (_CommunicationInterfaces = CreateObjectSet<CommunicationInterface>("CommunicationInterfaces")); }
        }
        private ObjectSet<CommunicationInterface> _CommunicationInterfaces;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CustomMonitoringEvent> CustomMonitoringEvents
        {
            get { return _CustomMonitoringEvents  ?? (_CustomMonitoringEvents = CreateObjectSet<CustomMonitoringEvent>("CustomMonitoringEvents")); }
        }
        private ObjectSet<CustomMonitoringEvent> _CustomMonitoringEvents;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Department> Departments
        {
            get { return _Departments  ?? (_Departments = CreateObjectSet<Department>("Departments")); }
        }
        private ObjectSet<Department> _Departments;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<DepartmentUser> DepartmentUsers
        {
            get { return _DepartmentUsers  ?? (_DepartmentUsers = CreateObjectSet<DepartmentUser>("DepartmentUsers")); }
        }
        private ObjectSet<DepartmentUser> _DepartmentUsers;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Event> Events
        {
            get { return _Events  ?? (_Events = CreateObjectSet<Event>("Events")); }
        }
        private ObjectSet<Event> _Events;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<EventDefinition> EventDefinitions
        {
            get { return _EventDefinitions  ?? (_EventDefinitions = CreateObjectSet<EventDefinition>("EventDefinitions")); }
        }
        private ObjectSet<EventDefinition> _EventDefinitions;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<EventDefinitionSet> EventDefinitionSets
        {
            get { return _EventDefinitionSets  ?? (_EventDefinitionSets = CreateObjectSet<EventDefinitionSet>("EventDefinitionSets")); }
        }
        private ObjectSet<EventDefinitionSet> _EventDefinitionSets;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FileGroup> FileGroups
        {
            get { return _FileGroups  ?? (_FileGroups = CreateObjectSet<FileGroup>("FileGroups")); }
        }
        private ObjectSet<FileGroup> _FileGroups;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<LogEntry> LogEntries
        {
            get { return _LogEntries  ?? (_LogEntries = CreateObjectSet<LogEntry>("LogEntries")); }
        }
        private ObjectSet<LogEntry> _LogEntries;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MobilityToleranceSetting> MobilityToleranceSettings
        {
            get { return _MobilityToleranceSettings  ?? (_MobilityToleranceSettings = CreateObjectSet<MobilityToleranceSetting>("MobilityToleranceSettings")); }
        }
        private ObjectSet<MobilityToleranceSetting> _MobilityToleranceSettings;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MonitoringDevice> MonitoringDevices
        {
            get { return _MonitoringDevices  ?? (_MonitoringDevices = CreateObjectSet<MonitoringDevice>("MonitoringDevices")); }
        }
        private ObjectSet<MonitoringDevice> _MonitoringDevices;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MonitoringFile> MonitoringFiles
        {
            get { return _MonitoringFiles  ?? (_MonitoringFiles = CreateObjectSet<MonitoringFile>("MonitoringFiles")); }
        }
        private ObjectSet<MonitoringFile> _MonitoringFiles;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MonitoringItem> MonitoringItems
        {
            get { return _MonitoringItems  ?? (_MonitoringItems = CreateObjectSet<MonitoringItem>("MonitoringItems")); }
        }
        private ObjectSet<MonitoringItem> _MonitoringItems;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Observation> Observations
        {
            get { return _Observations  ?? (_Observations = CreateObjectSet<Observation>("Observations")); }
        }
        private ObjectSet<Observation> _Observations;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Patient> Patients
        {
            get { return _Patients  ?? (_Patients = CreateObjectSet<Patient>("Patients")); }
        }
        private ObjectSet<Patient> _Patients;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<SystemEventType> SystemEventTypes
        {
            // As with every set property, the first read creates the set for this context. Later
            // reads return the same instance.
            get { return _SystemEventTypes  ?? (_SystemEventTypes = CreateObjectSet<SystemEventType>("SystemEventTypes")); }
        }
        private ObjectSet<SystemEventType> _SystemEventTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<User> Users
        {
            get { return _Users  ?? (_Users = CreateObjectSet<User>("Users")); }
        }
        private ObjectSet<User> _Users;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<WirelessServer> WirelessServers
        {
            get { return _WirelessServers  ?? (_WirelessServers = CreateObjectSet<WirelessServer>("WirelessServers")); }
        }
        private ObjectSet<WirelessServer> _WirelessServers;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<WirelessServerUpdate> WirelessServerUpdates
        {
            get { return _WirelessServerUpdates  ?? (_WirelessServerUpdates = CreateObjectSet<WirelessServerUpdate>("WirelessServerUpdates")); }
        }
        private ObjectSet<WirelessServerUpdate> _WirelessServerUpdates;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Setting> Settings
        {
            get { return _Settings  ?? (_Settings = CreateObjectSet<Setting>("Settings")); }
        }
        private ObjectSet<Setting> _Settings;

        #endregion
        #region AddTo Methods

        /// <summary>
        /// Deprecated Method for adding a new object to the Clients EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToClients(Client client)
        {
            // Attaches the object in the Added state under the named set. It is inserted on the
            // next SaveChanges. Untracked objects reachable through its navigation properties are
            // added with it. A null argument or an object already tracked by another context makes
            // the call throw.
            base.AddObject("Clients", client);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Comments EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToComments(Comment comment)
        {
            // Same as AddToClients: the comment enters the Added state and is inserted on
            // SaveChanges, and a null argument throws. The Add method of Comments does the same
            // work.
            base.AddObject("Comments", comment);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the CommunicationInterfaces EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCommunicationInterfaces(CommunicationInterface communicationInterface)
        {
            base.AddObject("CommunicationInterfaces", communicationInterface);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the CustomMonitoringEvents EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCustomMonitoringEvents(CustomMonitoringEvent customMonitoringEvent)
        {
            base.AddObject("CustomMonitoringEvents", customMonitoringEvent);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Departments EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDepartments(Department department)
        {
            base.AddObject("Departments", department);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the DepartmentUsers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDepartmentUsers(DepartmentUser departmentUser)
        {
            base.AddObject("DepartmentUsers", departmentUser);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Events EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEvents(Event @event)
        {
            base.AddObject("Events", @event);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EventDefinitions EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEventDefinitions(EventDefinition eventDefinition)
        {
            base.AddObject("EventDefinitions", eventDefinition);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EventDefinitionSets EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEventDefinitionSets(EventDefinitionSet eventDefinitionSet)
        {
            base.AddObject("EventDefinitionSets", eventDefinitionSet);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the FileGroups EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFileGroups(FileGroup fileGroup)
        {
            base.AddObject("FileGroups", fileGroup);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the LogEntries EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToLogEntries(LogEntry logEntry)
        {
            base.AddObject("LogEntries", logEntry);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the MobilityToleranceSettings EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMobilityToleranceSettings(MobilityToleranceSetting mobilityToleranceSetting)
        {
            base.AddObject("MobilityToleranceSettings", mobilityToleranceSetting);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the MonitoringDevices EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMonitoringDevices(MonitoringDevice monitoringDevice)
        {
            base.AddObject("MonitoringDevices", monitoringDevice);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the MonitoringFiles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMonitoringFiles(MonitoringFile monitoringFile)
        {
            base.AddObject("MonitoringFiles", monitoringFile);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the MonitoringItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMonitoringItems(MonitoringItem monitoringItem)
        {
            base.AddObject("MonitoringItems", monitoringItem);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Observations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToObservations(Observation observation)
        {
            base.AddObject("Observations", observation);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Patients EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPatients(Patient patient)
        {
            base.AddObject("Patients", patient);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the SystemEventTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSystemEventTypes(SystemEventType systemEventType)
        {
            // Entities added here are inserted on SaveChanges. A key that matches an object
            // already tracked by this context makes AddObject throw.
            base.AddObject("SystemEventTypes", systemEventType);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Users EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToUsers(User user)
        {
            base.AddObject("Users", user);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the WirelessServers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToWirelessServers(WirelessServer wirelessServer)
        {
            base.AddObject("WirelessServers", wirelessServer);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the WirelessServerUpdates EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToWirelessServerUpdates(WirelessServerUpdate wirelessServerUpdate)
        {
            base.AddObject("WirelessServerUpdates", wirelessServerUpdate);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Settings EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSettings(Setting setting)
        {
            // Settings rows follow the same rule. Adding two settings with one key to one context
            // fails on the second add.
            base.AddObject("Settings", setting);
        }

        #endregion
    }

    #endregion

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="Client")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Client : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Client object.
        /// </summary>
        /// <param name="clientId">Initial value of the ClientId property.</param>
        /// <param name="cpuId">Initial value of the CpuId property.</param>
        /// <param name="machineName">Initial value of the MachineName property.</param>
        /// <param name="userName">Initial value of the UserName property.</param>
        /// <param name="isActive">Initial value of the IsActive property.</param>
        /// <param name="isImporting">Initial value of the IsImporting property.</param>
        /// <param name="activityCounter">Initial value of the ActivityCounter property.</param>
        /// <param name="isDatabaseCleaner">Initial value of the IsDatabaseCleaner property.</param>
        /// <param name="showInternetConnectionErrorWhenLookingForLicenseLeases">Initial value of the showInternetConnectionErrorWhenLookingForLicenseLeases property.</param>
        /// <param name="lastShowInternetConnectionErrorWhenLookingForLicenseLeases">Initial value of the lastShowInternetConnectionErrorWhenLookingForLicenseLeases property.</param>
        /// <param name="showInternetConnectionErrorWhenLookingForUpdates">Initial value of the showInternetConnectionErrorWhenLookingForUpdates property.</param>
        /// <param name="lastShownInternetConnectionErrorWhenLookingForUpdates">Initial value of the lastShownInternetConnectionErrorWhenLookingForUpdates property.</param>
        /// <param name="clientType">Initial value of the ClientType property.</param>
        public static Client CreateClient(global::System.Guid clientId, global::System.String cpuId, global::System.String machineName, global::System.String userName, global::System.Boolean isActive, global::System.Boolean isImporting, global::System.Int32 activityCounter, global::System.Boolean isDatabaseCleaner, global::System.Boolean showInternetConnectionErrorWhenLookingForLicenseLeases, global::System.DateTime lastShowInternetConnectionErrorWhenLookingForLicenseLeases, global::System.Boolean showInternetConnectionErrorWhenLookingForUpdates, global::System.DateTime lastShownInternetConnectionErrorWhenLookingForUpdates, global::System.Int32 clientType)
        {
            // Only non-nullable members are parameters. License stays null and LogEntries stays
            // empty. The new object belongs to no context until it is added through Clients or
            // AddToClients.
            Client client = new Client();
            client.ClientId = clientId;
            client.CpuId = cpuId;
            client.MachineName = machineName;
            client.UserName = userName;
            client.IsActive = isActive;
            client.IsImporting = isImporting;
            client.ActivityCounter = activityCounter;
            client.IsDatabaseCleaner = isDatabaseCleaner;
            // These member names start in lower case and must stay as they are. The model mapping
            // and the strings reported to the state manager use the exact spelling, including the
            // differing "lastShow" and "lastShown" prefixes of the two timestamps.
            client.showInternetConnectionErrorWhenLookingForLicenseLeases = showInternetConnectionErrorWhenLookingForLicenseLeases;
            client.lastShowInternetConnectionErrorWhenLookingForLicenseLeases = lastShowInternetConnectionErrorWhenLookingForLicenseLeases;
            client.showInternetConnectionErrorWhenLookingForUpdates = showInternetConnectionErrorWhenLookingForUpdates;
            client.lastShownInternetConnectionErrorWhenLookingForUpdates = lastShownInternetConnectionErrorWhenLookingForUpdates;
            client.ClientType = clientType;
            return client;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid ClientId
        {
            // Returns the stored key without touching the state manager. Reading never marks the
            // entity as modified.
            get
            {
                return _ClientId;
            }
            set
            {
                // The key is the only property guarded by an equality test. Assigning the value it
                // already holds raises no notifications. Assigning a different value while the
                // context tracks the entity makes Entity Framework throw, because key members
                // cannot change once attached. So set the key before AddObject or attaching.
                if (_ClientId != value)
                {
                    OnClientIdChanging(value);
                    // ReportPropertyChanging must run before the field is written, so the state
                    // manager can capture the original value. ReportPropertyChanged runs after, so
                    // listeners see the new one. Swapping them loses the original value. The
                    // string must equal the property name exactly, or Entity Framework rejects it.
                    ReportPropertyChanging("ClientId");
                    _ClientId = StructuralObject.SetValidValue(value, "ClientId");
                    ReportPropertyChanged("ClientId");
                    OnClientIdChanged();
                }
            }
        }
        /// <summary>
        /// Holds Guid.Empty until assigned. Two new clients both left at Guid.Empty would have the
        /// same key, so the second add to one context collides with the first.
        /// </summary>
        private global::System.Guid _ClientId;
        partial void OnClientIdChanging(global::System.Guid value);
        partial void OnClientIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CpuId
        {
            get
            {
                return _CpuId;
            }
            set
            {
                // Unlike the key, this setter has no equality test. Assigning the value it already
                // holds still raises PropertyChanging and PropertyChanged and reports the member
                // to the state manager. Callers that bind to these setters or set them in loops
                // should compare first if they want no spurious change traffic.
                OnCpuIdChanging(value);
                ReportPropertyChanging("CpuId");
                // The false argument marks the member as non-nullable. A null throws
                // ConstraintException here, before the field changes. An empty string passes,
                // since only null is checked. CpuId, MachineName and UserName all follow this
                // rule.
                _CpuId = StructuralObject.SetValidValue(value, false, "CpuId");
                ReportPropertyChanged("CpuId");
                OnCpuIdChanged();
            }
        }
        private global::System.String _CpuId;
        partial void OnCpuIdChanging(global::System.String value);
        partial void OnCpuIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String MachineName
        {
            get
            {
                return _MachineName;
            }
            set
            {
                OnMachineNameChanging(value);
                ReportPropertyChanging("MachineName");
                _MachineName = StructuralObject.SetValidValue(value, false, "MachineName");
                ReportPropertyChanged("MachineName");
                OnMachineNameChanged();
            }
        }
        private global::System.String _MachineName;
        partial void OnMachineNameChanging(global::System.String value);
        partial void OnMachineNameChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                OnUserNameChanging(value);
                ReportPropertyChanging("UserName");
                _UserName = StructuralObject.SetValidValue(value, false, "UserName");
                ReportPropertyChanged("UserName");
                OnUserNameChanged();
            }
        }
        private global::System.String _UserName;
        partial void OnUserNameChanging(global::System.String value);
        partial void OnUserNameChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                OnIsActiveChanging(value);
                ReportPropertyChanging("IsActive");
                _IsActive = StructuralObject.SetValidValue(value, "IsActive");
                ReportPropertyChanged("IsActive");
                OnIsActiveChanged();
            }
        }
        /// <summary>
        /// A bool defaults to false, so a Client built without the factory starts inactive.
        /// </summary>
        private global::System.Boolean _IsActive;
        partial void OnIsActiveChanging(global::System.Boolean value);
        partial void OnIsActiveChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsImporting
        {
            get
            {
                return _IsImporting;
            }
            set
            {
                OnIsImportingChanging(value);
                ReportPropertyChanging("IsImporting");
                _IsImporting = StructuralObject.SetValidValue(value, "IsImporting");
                ReportPropertyChanged("IsImporting");
                OnIsImportingChanged();
            }
        }
        /// <summary>
        /// Defaults to false like the other flags. Nothing here stops it being left true if the
        /// process that set it ends without clearing it.
        /// </summary>
        private global::System.Boolean _IsImporting;
        partial void OnIsImportingChanging(global::System.Boolean value);
        partial void OnIsImportingChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ActivityCounter
        {
            get
            {
                return _ActivityCounter;
            }
            set
            {
                OnActivityCounterChanging(value);
                ReportPropertyChanging("ActivityCounter");
                // Any Int32 is accepted and no range is enforced. A caller that increments it must
                // handle overflow itself: in an unchecked context, 2147483647 + 1 becomes
                // -2147483648.
                _ActivityCounter = StructuralObject.SetValidValue(value, "ActivityCounter");
                ReportPropertyChanged("ActivityCounter");
                OnActivityCounterChanged();
            }
        }
        private global::System.Int32 _ActivityCounter;
        partial void OnActivityCounterChanging(global::System.Int32 value);
        partial void OnActivityCounterChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String License
        {
            get
            {
                return _License;
            }
            set
            {
                OnLicenseChanging(value);
                ReportPropertyChanging("License");
                // License is the one nullable string on Client. Passing true lets null through.
                // CreateClient leaves it null because the factory takes only the non-nullable
                // members.
                _License = StructuralObject.SetValidValue(value, true, "License");
                ReportPropertyChanged("License");
                OnLicenseChanged();
            }
        }
        private global::System.String _License;
        partial void OnLicenseChanging(global::System.String value);
        partial void OnLicenseChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsDatabaseCleaner
        {
            get
            {
                return _IsDatabaseCleaner;
            }
            set
            {
                OnIsDatabaseCleanerChanging(value);
                ReportPropertyChanging("IsDatabaseCleaner");
                _IsDatabaseCleaner = StructuralObject.SetValidValue(value, "IsDatabaseCleaner");
                ReportPropertyChanged("IsDatabaseCleaner");
                OnIsDatabaseCleanerChanged();
            }
        }
        private global::System.Boolean _IsDatabaseCleaner;
        partial void OnIsDatabaseCleanerChanging(global::System.Boolean value);
        partial void OnIsDatabaseCleanerChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean showInternetConnectionErrorWhenLookingForLicenseLeases
        {
            get
            {
                return _showInternetConnectionErrorWhenLookingForLicenseLeases;
            }
            set
            {
                OnshowInternetConnectionErrorWhenLookingForLicenseLeasesChanging(value);
                ReportPropertyChanging("showInternetConnectionErrorWhenLookingForLicenseLeases");
                _showInternetConnectionErrorWhenLookingForLicenseLeases = StructuralObject.SetValidValue(value, "showInternetConnectionErrorWhenLookingForLicenseLeases");
                ReportPropertyChanged("showInternetConnectionErrorWhenLookingForLicenseLeases");
                OnshowInternetConnectionErrorWhenLookingForLicenseLeasesChanged();
            }
        }
        private global::System.Boolean _showInternetConnectionErrorWhenLookingForLicenseLeases;
        partial void OnshowInternetConnectionErrorWhenLookingForLicenseLeasesChanging(global::System.Boolean value);
        partial void OnshowInternetConnectionErrorWhenLookingForLicenseLeasesChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime lastShowInternetConnectionErrorWhenLookingForLicenseLeases
        {
            get
            {
                return _lastShowInternetConnectionErrorWhenLookingForLicenseLeases;
            }
            set
            {
                OnlastShowInternetConnectionErrorWhenLookingForLicenseLeasesChanging(value);
                ReportPropertyChanging("lastShowInternetConnectionErrorWhenLookingForLicenseLeases");
                // DateTime is a non-nullable struct, so this member always holds a value. A caller
                // that never sets it keeps default(DateTime), midnight on 1 January of year 1. The
                // value is stored as given, Kind included, with no conversion between local and
                // universal time.
                _lastShowInternetConnectionErrorWhenLookingForLicenseLeases = StructuralObject.SetValidValue(value, "lastShowInternetConnectionErrorWhenLookingForLicenseLeases");
                ReportPropertyChanged("lastShowInternetConnectionErrorWhenLookingForLicenseLeases");
                OnlastShowInternetConnectionErrorWhenLookingForLicenseLeasesChanged();
            }
        }
        private global::System.DateTime _lastShowInternetConnectionErrorWhenLookingForLicenseLeases;
        partial void OnlastShowInternetConnectionErrorWhenLookingForLicenseLeasesChanging(global::System.DateTime value);
        partial void OnlastShowInternetConnectionErrorWhenLookingForLicenseLeasesChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean showInternetConnectionErrorWhenLookingForUpdates
        {
            get
            {
                return _showInternetConnectionErrorWhenLookingForUpdates;
            }
            set
            {
                OnshowInternetConnectionErrorWhenLookingForUpdatesChanging(value);
                ReportPropertyChanging("showInternetConnectionErrorWhenLookingForUpdates");
                // Each show flag pairs with a last-shown timestamp. The two are separate members,
                // and nothing here keeps them in step; whoever flips the flag must update the
                // matching timestamp too.
                _showInternetConnectionErrorWhenLookingForUpdates = StructuralObject.SetValidValue(value, "showInternetConnectionErrorWhenLookingForUpdates");
                ReportPropertyChanged("showInternetConnectionErrorWhenLookingForUpdates");
                OnshowInternetConnectionErrorWhenLookingForUpdatesChanged();
            }
        }
        private global::System.Boolean _showInternetConnectionErrorWhenLookingForUpdates;
        partial void OnshowInternetConnectionErrorWhenLookingForUpdatesChanging(global::System.Boolean value);
        partial void OnshowInternetConnectionErrorWhenLookingForUpdatesChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime lastShownInternetConnectionErrorWhenLookingForUpdates
        {
            get
            {
                return _lastShownInternetConnectionErrorWhenLookingForUpdates;
            }
            set
            {
                OnlastShownInternetConnectionErrorWhenLookingForUpdatesChanging(value);
                ReportPropertyChanging("lastShownInternetConnectionErrorWhenLookingForUpdates");
                _lastShownInternetConnectionErrorWhenLookingForUpdates = StructuralObject.SetValidValue(value, "lastShownInternetConnectionErrorWhenLookingForUpdates");
                ReportPropertyChanged("lastShownInternetConnectionErrorWhenLookingForUpdates");
                OnlastShownInternetConnectionErrorWhenLookingForUpdatesChanged();
            }
        }
        private global::System.DateTime _lastShownInternetConnectionErrorWhenLookingForUpdates;
        partial void OnlastShownInternetConnectionErrorWhenLookingForUpdatesChanging(global::System.DateTime value);
        partial void OnlastShownInternetConnectionErrorWhenLookingForUpdatesChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ClientType
        {
            get
            {
                return _ClientType;
            }
            set
            {
                OnClientTypeChanging(value);
                ReportPropertyChanging("ClientType");
                // Any Int32 is stored; no range or set of allowed values is enforced here.
                _ClientType = StructuralObject.SetValidValue(value, "ClientType");
                ReportPropertyChanged("ClientType");
                OnClientTypeChanged();
            }
        }
        private global::System.Int32 _ClientType;
        partial void OnClientTypeChanging(global::System.Int32 value);
        partial void OnClientTypeChanged();

        #endregion
    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_LogEntry_Client", "LogEntry")]
        public EntityCollection<LogEntry> LogEntries
        {
            get
            {
                // Returns the same tracked collection on every call for this entity. With lazy
                // loading on and the entity attached, enumerating it loads the related log entries
                // once. The relationship name must match the association in the model, or the
                // lookup throws.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<LogEntry>("MobilityMonitoringDataModel.FK_LogEntry_Client", "LogEntry");
            }
            set
            {
                // A null assignment is ignored and does not clear the relationship. The setter
                // lets a deserializer supply the collection. InitializeRelatedCollection throws if
                // the collection is already initialized, so it works only on an entity whose
                // relationship has not been set up yet.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<LogEntry>("MobilityMonitoringDataModel.FK_LogEntry_Client", "LogEntry", value);
                }
            }
        }

        #endregion
    }

    #endregion

}
