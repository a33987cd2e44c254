/*
 * Maps one LogEntry row of MobilityMonitoringDataModel to an Entity Framework entity object. The
 * row records a system event type at a given time, can optionally be tied to a user and a client,
 * and can carry a message. Each scalar setter runs the same sequence: a partial Changing hook,
 * ReportPropertyChanging so the change tracker can capture the old value, an assignment through
 * StructuralObject.SetValidValue, ReportPropertyChanged, and a partial Changed hook. Navigation
 * properties have no fields of their own; they read and write through the relationship manager,
 * keyed by association name and target role.
 */
namespace ZalneZa.MobilityMonitoring {
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="LogEntry")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class LogEntry : EntityObject {
        /// <summary>
        /// Create a new LogEntry object.
        /// </summary>
        /// <param name="logEntryId">Initial value of the LogEntryId property.</param>
        /// <param name="systemEventTypeId">Initial value of the SystemEventTypeId property.</param>
        /// <param name="time">Initial value of the Time property.</param>
        public static LogEntry CreateLogEntry(System.Guid logEntryId, System.Guid systemEventTypeId, global::System.DateTime time) {
            // Only the three non-nullable columns are set, and each goes through its property
            // setter, so the hooks and notifications run even on this new object. For example,
            // CreateLogEntry(a, b, t) yields LogEntryId a, SystemEventTypeId b and Time t, with
            // UserId, ClientId and Message left null.
            LogEntry logEntry = new LogEntry();
            logEntry.LogEntryId = logEntryId;
            logEntry.SystemEventTypeId = systemEventTypeId;
            logEntry.Time = time;
            return logEntry;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid LogEntryId {
            get {
                return _LogEntryId;
            }
            set {
                // Only the key setter compares first, so assigning the same key again does
                // nothing. Changing the key of an entity already attached to a context makes
                // ReportPropertyChanging throw, so this guard lets an identical value be
                // reassigned without error.
                if (_LogEntryId != value) {
                    OnLogEntryIdChanging(value);
                    // ReportPropertyChanging must run before the field is overwritten and be
                    // paired with ReportPropertyChanged for the same property name. The tracker
                    // records the original value at this point, and a Changed call with no
                    // matching Changing call is rejected.
                    ReportPropertyChanging("LogEntryId");
                    _LogEntryId = StructuralObject.SetValidValue(value, "LogEntryId");
                    ReportPropertyChanged("LogEntryId");
                    OnLogEntryIdChanged();
                }
            }
        }
        private System.Guid _LogEntryId;
        /// <summary>
        /// If no other part of this partial class implements these hooks, the compiler removes both
        /// calls from the setter.
        /// </summary>
        partial void OnLogEntryIdChanging(System.Guid value);
        partial void OnLogEntryIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.Guid> UserId {
            get {
                return _UserId;
            }
            set {
                // There is no equality check here, so assigning the current value still raises
                // both notifications and both hooks. Null is accepted and leaves the entry without
                // a user id.
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private Nullable<System.Guid> _UserId;
        partial void OnUserIdChanging(Nullable<System.Guid> value);
        partial void OnUserIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid SystemEventTypeId {
            get {
                return _SystemEventTypeId;
            }
            set {
                OnSystemEventTypeIdChanging(value);
                ReportPropertyChanging("SystemEventTypeId");
                // This scalar and the SystemEventType navigation are set through separate paths;
                // this setter does not touch the relationship manager.
                _SystemEventTypeId = StructuralObject.SetValidValue(value, "SystemEventTypeId");
                ReportPropertyChanged("SystemEventTypeId");
                OnSystemEventTypeIdChanged();
            }
        }
        private System.Guid _SystemEventTypeId;
        partial void OnSystemEventTypeIdChanging(System.Guid value);
        partial void OnSystemEventTypeIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime Time {
            get {
                return _Time;
            }
            set {
                OnTimeChanging(value);
                ReportPropertyChanging("Time");
                // Until it is assigned, Time holds default(DateTime); CreateLogEntry always
                // supplies a value.
                _Time = StructuralObject.SetValidValue(value, "Time");
                ReportPropertyChanged("Time");
                OnTimeChanged();
            }
        }
        private global::System.DateTime _Time;
        partial void OnTimeChanging(global::System.DateTime value);
        partial void OnTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Message {
            get {
                return _Message;
            }
            set {
                OnMessageChanging(value);
                ReportPropertyChanging("Message");
                // The true argument declares the column nullable, so a null message is stored as
                // given. MonitoringDevice.DeviceId passes false instead and rejects null.
                _Message = StructuralObject.SetValidValue(value, true, "Message");
                ReportPropertyChanged("Message");
                OnMessageChanged();
            }
        }
        private string _Message;
        partial void OnMessageChanging(string value);
        partial void OnMessageChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.Guid> ClientId {
            get {
                return _ClientId;
            }
            set {
                OnClientIdChanging(value);
                ReportPropertyChanging("ClientId");
                // Null means the entry is not tied to a client id; the related Client entity is
                // reached separately through the navigation properties below.
                _ClientId = StructuralObject.SetValidValue(value, "ClientId");
                ReportPropertyChanged("ClientId");
                OnClientIdChanged();
            }
        }
        private Nullable<System.Guid> _ClientId;
        partial void OnClientIdChanging(Nullable<System.Guid> value);
        partial void OnClientIdChanged();

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_LogEntry_Client", "Client")]
        public Client Client {
            get {
                // The Client is not kept in a field but read from the relationship manager's
                // reference for FK_LogEntry_Client. Value is null when no Client is attached or
                // loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("MobilityMonitoringDataModel.FK_LogEntry_Client", "Client").Value;
            }
            // Assigning null here clears the relationship, whereas ClientReference ignores null.
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("MobilityMonitoringDataModel.FK_LogEntry_Client", "Client").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Client> ClientReference {
            get {
                // Returns the EntityReference object itself, which backs the Client property
                // above, so callers can load it or read its EntityKey.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Client>("MobilityMonitoringDataModel.FK_LogEntry_Client", "Client");
            }
            set {
                // A null argument is skipped, so this setter can install a reference for the
                // association but never remove one.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Client>("MobilityMonitoringDataModel.FK_LogEntry_Client", "Client", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_LogEntry_SystemEventType", "SystemEventType")]
        public SystemEventType SystemEventType {
            get {
                // Follows the same pattern as Client, for association FK_LogEntry_SystemEventType;
                // it is null until the related type is attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SystemEventType>("MobilityMonitoringDataModel.FK_LogEntry_SystemEventType", "SystemEventType").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SystemEventType>("MobilityMonitoringDataModel.FK_LogEntry_SystemEventType", "SystemEventType").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<SystemEventType> SystemEventTypeReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SystemEventType>("MobilityMonitoringDataModel.FK_LogEntry_SystemEventType", "SystemEventType");
            }
            set {
                // Null is ignored here as well; only a non-null reference is installed.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<SystemEventType>("MobilityMonitoringDataModel.FK_LogEntry_SystemEventType", "SystemEventType", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_LogEntry_User", "User")]
        public User User {
            get {
                // Reads the User through association FK_LogEntry_User; the result is null when the
                // entry has no related user attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_LogEntry_User", "User").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_LogEntry_User", "User").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_LogEntry_User", "User");
            }
            set {
                // Skips null, so assigning null cannot detach the user; set the User property to
                // null for that.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("MobilityMonitoringDataModel.FK_LogEntry_User", "User", value);
                }
            }
        }

        #endregion
    }
}
