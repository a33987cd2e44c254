/*
 * Defines an Entity Framework entity for the MonitoringFile type of the
 * MobilityMonitoringDataModel conceptual model. It holds scalar columns, three single-valued
 * navigation references (FileGroup, Patient, User) and one collection of MonitoringItem entities.
 * Every mapped scalar setter runs the same sequence: a partial Changing hook,
 * ReportPropertyChanging, validation through StructuralObject.SetValidValue, ReportPropertyChanged
 * and a partial Changed hook, so an ObjectContext tracking the instance sees each assignment.
 * Navigation members keep no fields of their own; they read and write through the
 * RelationshipManager that EntityObject supplies, keyed by relationship and role name strings.
 * CreateMonitoringFile fills the non-nullable scalars in one call, before the object is added to
 * or attached to a context.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Entity.Core.Objects;

namespace ZalneZa.MobilityMonitoring
{
    [DataContract(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="MonitoringFile")]
    public partial class MonitoringFile : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new MonitoringFile object.
        /// </summary>
        /// <param name="monitoringFileId">Initial value of the MonitoringFileId property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="monitoringStartedAt">Initial value of the MonitoringStartedAt property.</param>
        /// <param name="monitoringEndedAt">Initial value of the MonitoringEndedAt property.</param>
        /// <param name="softwareVersion">Initial value of the SoftwareVersion property.</param>
        /// <param name="protocolVersion">Initial value of the ProtocolVersion property.</param>
        /// <param name="controlNight">Initial value of the ControlNight property.</param>
        /// <param name="fileName">Initial value of the FileName property.</param>
        /// <param name="lastCheckedItemCounter">Initial value of the LastCheckedItemCounter property.</param>
        /// <param name="fileState">Initial value of the FileState property.</param>
        /// <param name="createdWireless">Initial value of the CreatedWireless property.</param>
        /// <param name="fileGroupId">Initial value of the FileGroupId property.</param>
        public static MonitoringFile CreateMonitoringFile(global::System.Guid monitoringFileId, global::System.Guid userId, global::System.DateTime monitoringStartedAt, global::System.DateTime monitoringEndedAt, global::System.String softwareVersion, global::System.String protocolVersion, global::System.Byte controlNight, global::System.String fileName, global::System.Int32 lastCheckedItemCounter, global::System.Byte fileState, global::System.Boolean createdWireless, global::System.Guid fileGroupId)
        {
            // The parameterless constructor leaves the instance detached, so the assignments below
            // only run validation and raise notifications. PatientId, DeviceConfig and
            // ExtendedControlNight are not parameters and stay at null, null and 0.
            MonitoringFile monitoringFile = new MonitoringFile();
            // Each value goes through the public setter rather than the backing field, so
            // SetValidValue checks it here. A null softwareVersion, protocolVersion or fileName
            // makes the factory throw instead of returning a partly filled entity.
            monitoringFile.MonitoringFileId = monitoringFileId;
            monitoringFile.UserId = userId;
            monitoringFile.MonitoringStartedAt = monitoringStartedAt;
            monitoringFile.MonitoringEndedAt = monitoringEndedAt;
            monitoringFile.SoftwareVersion = softwareVersion;
            monitoringFile.ProtocolVersion = protocolVersion;
            monitoringFile.ControlNight = controlNight;
            monitoringFile.FileName = fileName;
            monitoringFile.LastCheckedItemCounter = lastCheckedItemCounter;
            monitoringFile.FileState = fileState;
            monitoringFile.CreatedWireless = createdWireless;
            monitoringFile.FileGroupId = fileGroupId;            
            // The FileGroup, Patient and User navigation properties are not set by this method.
            // The entity must still be added to or attached to a context before any of these
            // values reach the store.
            return monitoringFile;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// This is the only property marked EntityKeyProperty=true, so the entity key for this type
        /// is built from this one Guid.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MonitoringFileId
        {
            get
            {
                return _MonitoringFileId;
            }
            set
            {
                // Unlike the other setters, this one does nothing when the new Guid equals the
                // stored one, so assigning the current key raises no notifications. A different
                // value goes through the full sequence below.
                if (_MonitoringFileId != value)
                {
                    // The Changing hook sees the incoming value while the field still holds the
                    // old one. The Changed hook runs only after both the field and the change
                    // reporting have been updated.
                    OnMonitoringFileIdChanging(value);
                    ReportPropertyChanging("MonitoringFileId");
                    // A non-nullable Guid has nothing for SetValidValue to reject, so the value is
                    // stored as given.
                    _MonitoringFileId = StructuralObject.SetValidValue(value, "MonitoringFileId");
                    ReportPropertyChanged("MonitoringFileId");
                    OnMonitoringFileIdChanged();
                }
            }
        }
        /// <summary>
        /// The getter reads this field directly. Writing it without going through the setter skips
        /// ReportPropertyChanging and ReportPropertyChanged, so a tracking context would not learn
        /// of the change.
        /// </summary>
        private global::System.Guid _MonitoringFileId;
        /// <summary>
        /// Partial hooks like this pair have no effect unless another part of MonitoringFile
        /// implements them. Such a part is where per-property checks or side effects can go without
        /// editing this class body.
        /// </summary>
        partial void OnMonitoringFileIdChanging(global::System.Guid value);
        partial void OnMonitoringFileIdChanged();

    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // This setter has no equality guard, and neither does any non-key scalar setter
                // below, so assigning the current value still reports a change.
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private global::System.Guid _UserId;
        partial void OnUserIdChanging(global::System.Guid value);
        partial void OnUserIdChanged();

        /// <summary>
        /// The attribute marks this column as nullable, so a MonitoringFile can be stored with no
        /// PatientId. UserId and FileGroupId, by contrast, are plain Guids.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> PatientId
        {
            get
            {
                return _PatientId;
            }
            set
            {
                OnPatientIdChanging(value);
                ReportPropertyChanging("PatientId");
                // The Nullable<Guid> overload of SetValidValue accepts null, so setting PatientId
                // to null is valid.
                _PatientId = StructuralObject.SetValidValue(value, "PatientId");
                ReportPropertyChanged("PatientId");
                OnPatientIdChanged();
            }
        }
        /// <summary>
        /// The Patient navigation property further down does not read this field; it goes through
        /// the RelationshipManager instead.
        /// </summary>
        private Nullable<global::System.Guid> _PatientId;        
        partial void OnPatientIdChanging(Nullable<global::System.Guid> value);
        partial void OnPatientIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime MonitoringStartedAt
        {
            get
            {
                return _MonitoringStartedAt;
            }
            set
            {
                OnMonitoringStartedAtChanging(value);
                ReportPropertyChanging("MonitoringStartedAt");
                _MonitoringStartedAt = StructuralObject.SetValidValue(value, "MonitoringStartedAt");
                ReportPropertyChanged("MonitoringStartedAt");
                OnMonitoringStartedAtChanged();
            }
        }
        private global::System.DateTime _MonitoringStartedAt;
        partial void OnMonitoringStartedAtChanging(global::System.DateTime value);
        partial void OnMonitoringStartedAtChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime MonitoringEndedAt
        {
            get
            {
                return _MonitoringEndedAt;
            }
            set
            {
                OnMonitoringEndedAtChanging(value);
                ReportPropertyChanging("MonitoringEndedAt");
                _MonitoringEndedAt = StructuralObject.SetValidValue(value, "MonitoringEndedAt");
                ReportPropertyChanged("MonitoringEndedAt");
                OnMonitoringEndedAtChanged();
            }
        }
        private global::System.DateTime _MonitoringEndedAt;
        partial void OnMonitoringEndedAtChanging(global::System.DateTime value);
        partial void OnMonitoringEndedAtChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String DeviceConfig
        {
            get
            {
                return _DeviceConfig;
            }
            set
            {
                OnDeviceConfigChanging(value);
                ReportPropertyChanging("DeviceConfig");
                // The true argument tells SetValidValue that null is allowed, which matches
                // IsNullable=true on this property.
                _DeviceConfig = StructuralObject.SetValidValue(value, true, "DeviceConfig");
                ReportPropertyChanged("DeviceConfig");
                OnDeviceConfigChanged();
            }
        }
        private global::System.String _DeviceConfig;
        partial void OnDeviceConfigChanging(global::System.String value);
        partial void OnDeviceConfigChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String SoftwareVersion
        {
            get
            {
                return _SoftwareVersion;
            }
            set
            {
                OnSoftwareVersionChanging(value);
                ReportPropertyChanging("SoftwareVersion");
                // With false, SetValidValue rejects null. For example, setting SoftwareVersion to
                // null throws before the field changes, but the Changing hook and
                // ReportPropertyChanging have already run by then.
                _SoftwareVersion = StructuralObject.SetValidValue(value, false, "SoftwareVersion");
                ReportPropertyChanged("SoftwareVersion");
                OnSoftwareVersionChanged();
            }
        }
        private global::System.String _SoftwareVersion;
        partial void OnSoftwareVersionChanging(global::System.String value);
        partial void OnSoftwareVersionChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String ProtocolVersion
        {
            get
            {
                return _ProtocolVersion;
            }
            set
            {
                OnProtocolVersionChanging(value);
                ReportPropertyChanging("ProtocolVersion");
                // The same non-null rule applies as for SoftwareVersion. Only null is checked, so
                // an empty string is accepted.
                _ProtocolVersion = StructuralObject.SetValidValue(value, false, "ProtocolVersion");
                ReportPropertyChanged("ProtocolVersion");
                OnProtocolVersionChanged();
            }
        }
        private global::System.String _ProtocolVersion;
        partial void OnProtocolVersionChanging(global::System.String value);
        partial void OnProtocolVersionChanged();
    
        /// <summary>
        /// Because the type is byte, any assigned value already lies between 0 and 255.
        /// SetValidValue adds no further range check.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte ControlNight
        {
            get
            {
                return _ControlNight;
            }
            set
            {
                OnControlNightChanging(value);
                ReportPropertyChanging("ControlNight");
                _ControlNight = StructuralObject.SetValidValue(value, "ControlNight");
                ReportPropertyChanged("ControlNight");
                OnControlNightChanged();
            }
        }
        private global::System.Byte _ControlNight;
        partial void OnControlNightChanging(global::System.Byte value);
        partial void OnControlNightChanged();

        /// <summary>
        /// This property has no EdmScalarProperty or DataMember attribute, so EF does not map or
        /// track it, and DataContract serialization skips it. Its value exists only on this
        /// in-memory instance; a newly materialized entity starts with 0.
        /// </summary>
        public byte ExtendedControlNight { 
            get; set; }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                OnFileNameChanging(value);
                ReportPropertyChanging("FileName");
                // Null is rejected here as well. Neither this setter nor SetValidValue checks the
                // content or format of the name.
                _FileName = StructuralObject.SetValidValue(value, false, "FileName");
                ReportPropertyChanged("FileName");
                OnFileNameChanged();
            }
        }
        private global::System.String _FileName;
        partial void OnFileNameChanging(global::System.String value);
        partial void OnFileNameChanged();
    
        /// <summary>
        /// Any Int32, including zero and negative values, passes SetValidValue. The type is the
        /// only constraint enforced here.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 LastCheckedItemCounter
        {
            get
            {
                return _LastCheckedItemCounter;
            }
            set
            {
                OnLastCheckedItemCounterChanging(value);
                ReportPropertyChanging("LastCheckedItemCounter");
                _LastCheckedItemCounter = StructuralObject.SetValidValue(value, "LastCheckedItemCounter");
                ReportPropertyChanged("LastCheckedItemCounter");
                OnLastCheckedItemCounterChanged();
            }
        }
        private global::System.Int32 _LastCheckedItemCounter;
        partial void OnLastCheckedItemCounterChanging(global::System.Int32 value);
        partial void OnLastCheckedItemCounterChanged();
    
        /// <summary>
        /// The state is held as a raw byte. Nothing in this class maps the numbers to named states
        /// or limits which values may be assigned.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte FileState
        {
            get
            {
                return _FileState;
            }
            set
            {
                OnFileStateChanging(value);
                ReportPropertyChanging("FileState");
                _FileState = StructuralObject.SetValidValue(value, "FileState");
                ReportPropertyChanged("FileState");
                OnFileStateChanged();
            }
        }
        private global::System.Byte _FileState;
        partial void OnFileStateChanging(global::System.Byte value);
        partial void OnFileStateChanged();
    
        /// <summary>
        /// A Boolean cannot be null, so this column always holds true or false. An entity built
        /// without the factory starts at false.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean CreatedWireless
        {
            get
            {
                return _CreatedWireless;
            }
            set
            {
                OnCreatedWirelessChanging(value);
                ReportPropertyChanging("CreatedWireless");
                _CreatedWireless = StructuralObject.SetValidValue(value, "CreatedWireless");
                ReportPropertyChanged("CreatedWireless");
                OnCreatedWirelessChanged();
            }
        }
        private global::System.Boolean _CreatedWireless;
        partial void OnCreatedWirelessChanging(global::System.Boolean value);
        partial void OnCreatedWirelessChanged();
    
        /// <summary>
        /// Because this is a non-nullable Guid, an unset value is Guid.Empty rather than null.
        /// CreateMonitoringFile always requires a value for it.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid FileGroupId
        {
            get
            {
                return _FileGroupId;
            }
            set
            {
                OnFileGroupIdChanging(value);
                ReportPropertyChanging("FileGroupId");
                _FileGroupId = StructuralObject.SetValidValue(value, "FileGroupId");
                ReportPropertyChanged("FileGroupId");
                OnFileGroupIdChanged();
            }
        }
        private global::System.Guid _FileGroupId;
        partial void OnFileGroupIdChanging(global::System.Guid value);
        partial void OnFileGroupIdChanged();
    
        #endregion
    
        #region Navigation Properties
    
        /// <summary>
        /// XmlIgnore and SoapIgnore keep the related entity out of XML and SOAP serialization,
        /// while DataMember still includes it in DataContract serialization. There,
        /// IsReference=true on the class lets cycles between related entities be written once
        /// instead of repeating.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_FileGroup", "FileGroup")]
        public FileGroup FileGroup
        {
            get
            {
                // The relationship and role names are passed as strings on every access. They must
                // match the association in the model exactly, or the call fails at run time rather
                // than at compile time.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileGroup>("MobilityMonitoringDataModel.FK_MonitoringFile_FileGroup", "FileGroup").Value;
            }
            // Assigning sets Value on the same EntityReference that the getter reads, so the link
            // is recorded by the relationship manager rather than in a field of this class.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileGroup>("MobilityMonitoringDataModel.FK_MonitoringFile_FileGroup", "FileGroup").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for FileGroup in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<FileGroup> FileGroupReference
        {
            get
            {
                // This property returns the EntityReference object itself rather than the related
                // entity. Callers can use it to work with the relationship directly, for example
                // to call Load on it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<FileGroup>("MobilityMonitoringDataModel.FK_MonitoringFile_FileGroup", "FileGroup");
            }
            set
            {
                // A null assignment is ignored and clears nothing. A non-null reference is passed
                // to InitializeRelatedReference, which connects it to this entity, as happens when
                // the DataMember is deserialized.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<FileGroup>("MobilityMonitoringDataModel.FK_MonitoringFile_FileGroup", "FileGroup", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for Patient in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_Patient", "Patient")]
        public Patient Patient
        {
            get
            {
                // This follows the same pattern as FileGroup but uses the
                // FK_MonitoringFile_Patient association. The role name "Patient" must match the
                // model.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MonitoringFile_Patient", "Patient").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MonitoringFile_Patient", "Patient").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Patient in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Patient> PatientReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MonitoringFile_Patient", "Patient");
            }
            set
            {
                // The same rule applies as for FileGroupReference: null is ignored, and only a
                // non-null reference is initialized.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MonitoringFile_Patient", "Patient", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_User", "User")]
        public User User
        {
            get
            {
                // This follows the same pattern again, using the FK_MonitoringFile_User
                // association. UserId is a separate scalar and is not read here.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_MonitoringFile_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_MonitoringFile_User", "User").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for User in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_MonitoringFile_User", "User");
            }
            set
            {
                // Null is ignored; a non-null EntityReference<User> is initialized on the User
                // role.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("MobilityMonitoringDataModel.FK_MonitoringFile_User", "User", value);
                }
            }
        }
    
        /// <summary>
        /// There are no comments for MonitoringItems in the schema.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringItem_MonitoringFile", "MonitoringItem")]
        public EntityCollection<MonitoringItem> MonitoringItems
        {
            get
            {
                // Each call returns the EntityCollection from the RelationshipManager. Adding
                // items to it or removing items from it changes the relationship directly, because
                // this class keeps no field to replace.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MonitoringItem>("MobilityMonitoringDataModel.FK_MonitoringItem_MonitoringFile", "MonitoringItem");
            }
            set
            {
                // As with the reference setters, a null collection is ignored, and a non-null one
                // is passed to InitializeRelatedCollection for the MonitoringItem role.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MonitoringItem>("MobilityMonitoringDataModel.FK_MonitoringItem_MonitoringFile", "MonitoringItem", value);
                }
            }
        }
    
        #endregion
    
    }
}
