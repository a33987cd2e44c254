using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalneZa.MobilityMonitoring
{
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="Observation")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Observation : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Observation object.
        /// </summary>
        /// <param name="observationId">Initial value of the ObservationId property.</param>
        /// <param name="patientId">Initial value of the PatientId property.</param>
        /// <param name="time">Initial value of the Time property.</param>
        /// <param name="durationMinutes">Initial value of the DurationMinutes property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        public static Observation CreateObservation(global::System.Guid observationId, global::System.Guid patientId, global::System.DateTime time, global::System.Int16 durationMinutes, global::System.Guid userId)
        {
            Observation observation = new Observation();
            observation.ObservationId = observationId;
            observation.PatientId = patientId;
            observation.Time = time;
            observation.DurationMinutes = durationMinutes;
            observation.UserId = userId;
            return observation;
        }

        #endregion
        #region Primitive Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid ObservationId
        {
            get
            {
                return _ObservationId;
            }
            set
            {
                if (_ObservationId != value)
                {
                    ReportPropertyChanging("ObservationId");
                    _ObservationId = StructuralObject.SetValidValue(value, "ObservationId");
                    ReportPropertyChanged("ObservationId");
                }
            }
        }
        private global::System.Guid _ObservationId;
        private global::System.Guid _PatientId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid PatientId
        {
            get
            {
                return _PatientId;
            }
            set
            {
                ReportPropertyChanging("PatientId");
                _PatientId = StructuralObject.SetValidValue(value, "PatientId");
                ReportPropertyChanged("PatientId");
            }
        }
        private global::System.DateTime _Time;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime Time
        {
            get
            {
                return _Time;
            }
            set
            {
                ReportPropertyChanging("Time");
                _Time = StructuralObject.SetValidValue(value, "Time");
                ReportPropertyChanged("Time");
            }
        }
        private global::System.Int16 _DurationMinutes;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int16 DurationMinutes
        {
            get
            {
                return _DurationMinutes;
            }
            set
            {
                ReportPropertyChanging("DurationMinutes");
                _DurationMinutes = StructuralObject.SetValidValue(value, "DurationMinutes");
                ReportPropertyChanged("DurationMinutes");
            }
        }
        private global::System.Guid _UserId;
    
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
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
            }
        }

        #endregion
        #region Navigation Properties

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Observati__Patie__6442E2C9", "Patient")]
        public Patient Patient
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Observati__Patie__6442E2C9", "Patient").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Observati__Patie__6442E2C9", "Patient").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Patient> PatientReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Observati__Patie__6442E2C9", "Patient");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Patient>("MobilityMonitoringDataModel.FK__Observati__Patie__6442E2C9", "Patient", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Observati__UserI__65370702", "User")]
        public User User
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK__Observati__UserI__65370702", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK__Observati__UserI__65370702", "User").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK__Observati__UserI__65370702", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("MobilityMonitoringDataModel.FK__Observati__UserI__65370702", "User", value);
                }
            }
        }

        #endregion
    }
}
