using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalneZa.MobilityMonitoring
{
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="Event")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Event : EntityObject
    {
        public static Event CreateEvent(global::System.Guid eventID, global::System.Guid eventDefinitionID, global::System.Guid patientID, global::System.DateTime timestamp)
        {
            Event eventValue = new Event();
            eventValue.EventID = eventID;
            eventValue.EventDefinitionID = eventDefinitionID;
            eventValue.PatientID = patientID;
            eventValue.Timestamp = timestamp;
            return eventValue;
        }

        #region Scalar Properties

        private global::System.Guid _EventID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid EventID
        {
            get
            {
                return _EventID;
            }
            set
            {
                if (_EventID != value)
                {
                    ReportPropertyChanging("EventID");
                    _EventID = StructuralObject.SetValidValue(value, "EventID");
                    ReportPropertyChanged("EventID");
                }
            }
        }

        private global::System.Guid _EventDefinitionID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid EventDefinitionID
        {
            get
            {
                return _EventDefinitionID;
            }
            set
            {
                ReportPropertyChanging("EventDefinitionID");
                _EventDefinitionID = StructuralObject.SetValidValue(value, "EventDefinitionID");
                ReportPropertyChanged("EventDefinitionID");
            }
        }

        private global::System.Guid _PatientID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid PatientID
        {
            get
            {
                return _PatientID;
            }
            set
            {
                ReportPropertyChanging("PatientID");
                _PatientID = StructuralObject.SetValidValue(value, "PatientID");
                ReportPropertyChanged("PatientID");
            }
        }

        private Nullable<global::System.Guid> _UserID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> UserID
        {
            get
            {
                return _UserID;
            }
            set
            {
                ReportPropertyChanging("UserID");
                _UserID = StructuralObject.SetValidValue(value, "UserID");
                ReportPropertyChanged("UserID");
            }
        }

        private global::System.DateTime _Timestamp;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime Timestamp
        {
            get
            {
                return _Timestamp;
            }
            set
            {
                ReportPropertyChanging("Timestamp");
                _Timestamp = StructuralObject.SetValidValue(value, "Timestamp");
                ReportPropertyChanged("Timestamp");
            }
        }

        private Nullable<decimal> _Amount;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<decimal> Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                ReportPropertyChanging("Amount");
                _Amount = StructuralObject.SetValidValue(value, "Amount");
                ReportPropertyChanged("Amount");
            }
        }

        private global::System.String _Comment;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                ReportPropertyChanging("Comment");
                _Comment = StructuralObject.SetValidValue(value, true, "Comment");
                ReportPropertyChanged("Comment");
            }
        }

        #endregion

        #region Navigation Properties

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Event__EventDefi__08B54D69", "EventDefinition")]
        public EventDefinition EventDefinition
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__Event__EventDefi__08B54D69", "EventDefinition").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__Event__EventDefi__08B54D69", "EventDefinition").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EventDefinition> EventDefinitionReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__Event__EventDefi__08B54D69", "EventDefinition");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__Event__EventDefi__08B54D69", "EventDefinition", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Event__PatientID__09A971A2", "Patient")]
        public Patient Patient
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Event__PatientID__09A971A2", "Patient").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Event__PatientID__09A971A2", "Patient").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Patient> PatientReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Event__PatientID__09A971A2", "Patient");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Event__PatientID__09A971A2", "Patient", value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Event__UserID__0A9D95DB", "User")]
        public User User
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK__Event__UserID__0A9D95DB", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK__Event__UserID__0A9D95DB", "User").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK__Event__UserID__0A9D95DB", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("MobilityMonitoringDataModel.FK__Event__UserID__0A9D95DB", "User", value);
                }
            }
        }

        #endregion
    }
}
