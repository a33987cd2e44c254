using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalneZa.MobilityMonitoring
{
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="Patient")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Patient : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Patient object.
        /// </summary>
        /// <param name="patientId">Initial value of the PatientId property.</param>
        /// <param name="firstname">Initial value of the Firstname property.</param>
        /// <param name="lastname">Initial value of the Lastname property.</param>
        /// <param name="birthDate">Initial value of the BirthDate property.</param>
        /// <param name="departmentId">Initial value of the DepartmentId property.</param>
        /// <param name="showMobilityToleranceWarning">Initial value of the ShowMobilityToleranceWarning property.</param>
        /// <param name="containsNewData">Initial value of the ContainsNewData property.</param>
        public static Patient CreatePatient(global::System.Guid patientId, global::System.String firstname, global::System.String lastname, global::System.DateTime birthDate, global::System.Guid departmentId, global::System.Boolean showMobilityToleranceWarning, global::System.Boolean containsNewData)
        {
            Patient patient = new Patient();
            patient.PatientId = patientId;
            patient.Firstname = firstname;
            patient.Lastname = lastname;
            patient.BirthDate = birthDate;
            patient.DepartmentId = departmentId;
            patient.ShowMobilityToleranceWarning = showMobilityToleranceWarning;
            patient.ContainsNewData = containsNewData;
            return patient;
        }

        #endregion
        #region Primitive Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid PatientId
        {
            get
            {
                return _PatientId;
            }
            set
            {
                if (_PatientId != value)
                {
                    ReportPropertyChanging("PatientId");
                    _PatientId = StructuralObject.SetValidValue(value, "PatientId");
                    ReportPropertyChanged("PatientId");
                }
            }
        }
        private global::System.Guid _PatientId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Firstname
        {
            get
            {
                return _Firstname;
            }
            set
            {
                ReportPropertyChanging("Firstname");
                _Firstname = StructuralObject.SetValidValue(value, false, "Firstname");
                ReportPropertyChanged("Firstname");
            }
        }
        private global::System.String _Firstname;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Lastname
        {
            get
            {
                return _Lastname;
            }
            set
            {
                ReportPropertyChanging("Lastname");
                _Lastname = StructuralObject.SetValidValue(value, false, "Lastname");
                ReportPropertyChanged("Lastname");
            }
        }
        private global::System.String _Lastname;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime BirthDate
        {
            get
            {
                return _BirthDate;
            }
            set
            {
                ReportPropertyChanging("BirthDate");
                _BirthDate = StructuralObject.SetValidValue(value, "BirthDate");
                ReportPropertyChanged("BirthDate");
            }
        }
        private global::System.DateTime _BirthDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid DepartmentId
        {
            get
            {
                return _DepartmentId;
            }
            set
            {
                ReportPropertyChanging("DepartmentId");
                _DepartmentId = StructuralObject.SetValidValue(value, "DepartmentId");
                ReportPropertyChanged("DepartmentId");
            }
        }
        private global::System.Guid _DepartmentId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean ShowMobilityToleranceWarning
        {
            get
            {
                return _ShowMobilityToleranceWarning;
            }
            set
            {
                ReportPropertyChanging("ShowMobilityToleranceWarning");
                _ShowMobilityToleranceWarning = StructuralObject.SetValidValue(value, "ShowMobilityToleranceWarning");
                ReportPropertyChanged("ShowMobilityToleranceWarning");
            }
        }
        private global::System.Boolean _ShowMobilityToleranceWarning;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean ContainsNewData
        {
            get
            {
                return _ContainsNewData;
            }
            set
            {
                ReportPropertyChanging("ContainsNewData");
                _ContainsNewData = StructuralObject.SetValidValue(value, "ContainsNewData");
                ReportPropertyChanged("ContainsNewData");
            }
        }
        private global::System.Boolean _ContainsNewData;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PatientNumber
        {
            get
            {
                return _PatientNumber;
            }
            set
            {
                ReportPropertyChanging("PatientNumber");
                _PatientNumber = StructuralObject.SetValidValue(value, true, "PatientNumber");
                ReportPropertyChanged("PatientNumber");
            }
        }
        private global::System.String _PatientNumber;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> EntryDate
        {
            get
            {
                return _EntryDate;
            }
            set
            {
                ReportPropertyChanging("EntryDate");
                _EntryDate = StructuralObject.SetValidValue(value, "EntryDate");
                ReportPropertyChanged("EntryDate");
            }
        }
        private Nullable<global::System.DateTime> _EntryDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> DischargeDate
        {
            get
            {
                return _DischargeDate;
            }
            set
            {
                ReportPropertyChanging("DischargeDate");
                _DischargeDate = StructuralObject.SetValidValue(value, "DischargeDate");
                ReportPropertyChanged("DischargeDate");
            }
        }
        private Nullable<global::System.DateTime> _DischargeDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> EditedOn
        {
            get
            {
                return _EditedOn;
            }
            set
            {
                ReportPropertyChanging("EditedOn");
                _EditedOn = StructuralObject.SetValidValue(value, "EditedOn");
                ReportPropertyChanged("EditedOn");
            }
        }
        private Nullable<global::System.DateTime> _EditedOn;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> EditedBy
        {
            get
            {
                return _EditedBy;
            }
            set
            {
                ReportPropertyChanging("EditedBy");
                _EditedBy = StructuralObject.SetValidValue(value, "EditedBy");
                ReportPropertyChanged("EditedBy");
            }
        }
        private Nullable<global::System.Guid> _EditedBy;

        #endregion
        #region Navigation Properties

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_Comment_Patient", "Comment")]
        public EntityCollection<Comment> Comments
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Comment>("MobilityMonitoringDataModel.FK_Comment_Patient", "Comment");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Comment>("MobilityMonitoringDataModel.FK_Comment_Patient", "Comment", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_CustomMonitoringEvent_Patient", "CustomMonitoringEvent")]
        public EntityCollection<CustomMonitoringEvent> CustomMonitoringEvents
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CustomMonitoringEvent>("MobilityMonitoringDataModel.FK_CustomMonitoringEvent_Patient", "CustomMonitoringEvent");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CustomMonitoringEvent>("MobilityMonitoringDataModel.FK_CustomMonitoringEvent_Patient", "CustomMonitoringEvent", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_Patient_Department", "Department")]
        public Department Department
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Department>("MobilityMonitoringDataModel.FK_Patient_Department", "Department").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Department>("MobilityMonitoringDataModel.FK_Patient_Department", "Department").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Department> DepartmentReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Department>("MobilityMonitoringDataModel.FK_Patient_Department", "Department");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Department>("MobilityMonitoringDataModel.FK_Patient_Department", "Department", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Event__PatientID__09A971A2", "Event")]
        public EntityCollection<Event> Events
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Event>("MobilityMonitoringDataModel.FK__Event__PatientID__09A971A2", "Event");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Event>("MobilityMonitoringDataModel.FK__Event__PatientID__09A971A2", "Event", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MobilityToleranceSettings_Patient", "MobilityToleranceSetting")]
        public EntityCollection<MobilityToleranceSetting> MobilityToleranceSettings
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MobilityToleranceSetting>("MobilityMonitoringDataModel.FK_MobilityToleranceSettings_Patient", "MobilityToleranceSetting");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MobilityToleranceSetting>("MobilityMonitoringDataModel.FK_MobilityToleranceSettings_Patient", "MobilityToleranceSetting", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_Patient", "MonitoringFile")]
        public EntityCollection<MonitoringFile> MonitoringFiles
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringFile_Patient", "MonitoringFile");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringFile_Patient", "MonitoringFile", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Observati__Patie__6442E2C9", "Observation")]
        public EntityCollection<Observation> Observations
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Observation>("MobilityMonitoringDataModel.FK__Observati__Patie__6442E2C9", "Observation");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Observation>("MobilityMonitoringDataModel.FK__Observati__Patie__6442E2C9", "Observation", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_Patient_EditedBy", "User")]
        public User User
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_Patient_EditedBy", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_Patient_EditedBy", "User").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_Patient_EditedBy", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("MobilityMonitoringDataModel.FK_Patient_EditedBy", "User", value);
                }
            }
        }

        #endregion
    }
}
