/*
 * Stores, for one patient, a whole number of hours as a byte together with the date from which
 * that value applies, as an Entity Framework entity object. Setters follow the sequence of
 * Changing hook, ReportPropertyChanging, SetValidValue, ReportPropertyChanged and Changed hook,
 * and only the key setter skips the sequence when the value is unchanged. The Patient navigation
 * reads and writes through the relationship manager under association
 * FK_MobilityToleranceSettings_Patient.
 */
namespace ZalneZa.MobilityMonitoring {
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="MobilityToleranceSetting")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class MobilityToleranceSetting : EntityObject {
        /// <summary>
        /// Create a new MobilityToleranceSetting object.
        /// </summary>
        /// <param name="mobilityToleranceSettingsId">Initial value of the MobilityToleranceSettingsId property.</param>
        /// <param name="patientId">Initial value of the PatientId property.</param>
        /// <param name="mobilityToleranceHours">Initial value of the MobilityToleranceHours property.</param>
        /// <param name="validFrom">Initial value of the ValidFrom property.</param>
        public static MobilityToleranceSetting CreateMobilityToleranceSetting(System.Guid mobilityToleranceSettingsId, System.Guid patientId, byte mobilityToleranceHours, global::System.DateTime validFrom) {
            // All four columns are non-nullable, so the factory sets every scalar. For example,
            // CreateMobilityToleranceSetting(id, p, 12, d) yields 12 hours for patient p, starting
            // from d.
            MobilityToleranceSetting mobilityToleranceSetting = new MobilityToleranceSetting();
            mobilityToleranceSetting.MobilityToleranceSettingsId = mobilityToleranceSettingsId;
            mobilityToleranceSetting.PatientId = patientId;
            mobilityToleranceSetting.MobilityToleranceHours = mobilityToleranceHours;
            mobilityToleranceSetting.ValidFrom = validFrom;
            return mobilityToleranceSetting;
        }
        /// <summary>
        /// This is the entity key. Its setter compares before notifying, because the tracker
        /// rejects a changed key on an attached entity.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid MobilityToleranceSettingsId {
            get {
                return _MobilityToleranceSettingsId;
            }
            set {
                if (_MobilityToleranceSettingsId != value) {
                    OnMobilityToleranceSettingsIdChanging(value);
                    ReportPropertyChanging("MobilityToleranceSettingsId");
                    _MobilityToleranceSettingsId = StructuralObject.SetValidValue(value, "MobilityToleranceSettingsId");
                    ReportPropertyChanged("MobilityToleranceSettingsId");
                    OnMobilityToleranceSettingsIdChanged();
                }
            }
        }
        private System.Guid _MobilityToleranceSettingsId;
        partial void OnMobilityToleranceSettingsIdChanging(System.Guid value);
        partial void OnMobilityToleranceSettingsIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid PatientId {
            get {
                return _PatientId;
            }
            set {
                // This setter changes only the scalar column; it does not update the Patient
                // navigation reference.
                OnPatientIdChanging(value);
                ReportPropertyChanging("PatientId");
                _PatientId = StructuralObject.SetValidValue(value, "PatientId");
                ReportPropertyChanged("PatientId");
                OnPatientIdChanged();
            }
        }
        private System.Guid _PatientId;
        partial void OnPatientIdChanging(System.Guid value);
        partial void OnPatientIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public byte MobilityToleranceHours {
            // A byte limits the value to 0 through 255 hours. A caller holding an int must narrow
            // it; in an unchecked context, (byte)300 becomes 44.
            get {
                return _MobilityToleranceHours;
            }
            set {
                OnMobilityToleranceHoursChanging(value);
                ReportPropertyChanging("MobilityToleranceHours");
                _MobilityToleranceHours = StructuralObject.SetValidValue(value, "MobilityToleranceHours");
                ReportPropertyChanged("MobilityToleranceHours");
                OnMobilityToleranceHoursChanged();
            }
        }
        private byte _MobilityToleranceHours;
        partial void OnMobilityToleranceHoursChanging(byte value);
        partial void OnMobilityToleranceHoursChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime ValidFrom {
            get {
                return _ValidFrom;
            }
            set {
                OnValidFromChanging(value);
                ReportPropertyChanging("ValidFrom");
                // The value is stored exactly as given; nothing here inspects or converts its
                // DateTimeKind.
                _ValidFrom = StructuralObject.SetValidValue(value, "ValidFrom");
                ReportPropertyChanged("ValidFrom");
                OnValidFromChanged();
            }
        }
        private global::System.DateTime _ValidFrom;
        partial void OnValidFromChanging(global::System.DateTime value);
        partial void OnValidFromChanged();

        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MobilityToleranceSettings_Patient", "Patient")]
        public Patient Patient {
            get {
                // Null when no Patient is attached or loaded for this setting.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MobilityToleranceSettings_Patient", "Patient").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MobilityToleranceSettings_Patient", "Patient").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Patient> PatientReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MobilityToleranceSettings_Patient", "Patient");
            }
            set {
                // Null is ignored, so this setter can replace the reference but not remove it.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Patient>("MobilityMonitoringDataModel.FK_MobilityToleranceSettings_Patient", "Patient", value);
                }
            }
        }

        #endregion
    }
}
