namespace ZalneZa.MobilityMonitoring {
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="EventDefinition")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class EventDefinition : EntityObject {
        #region Factory Method
        
        /// <summary>
        /// Create a new EventDefinition object.
        /// </summary>
        /// <param name="eventDefinitionID">Initial value of EventDefinitionID.</param>
        /// <param name="eventDefinitionNumber">Initial value of EventDefinitionNumber.</param>
        /// <param name="eventDefinitionSetID">Initial value of EventDefinitionSetID.</param>
        /// <param name="name">Initial value of Name.</param>
        /// <param name="shortName">Initial value of ShortName.</param>
        /// <param name="backgroundColor">Initial value of BackgroundColor.</param>
        /// <param name="foregroundColor">Initial value of ForegroundColor.</param>
        /// <param name="abstract">Initial value of Abstract.</param>
        /// <param name="amountRequired">Initial value of AmountRequired.</param>
        public static EventDefinition CreateEventDefinition(global::System.Guid eventDefinitionID, int eventDefinitionNumber, global::System.Guid eventDefinitionSetID, global::System.String name, global::System.String shortName, global::System.Int64 backgroundColor, global::System.Int64 foregroundColor, global::System.Byte @abstract, global::System.Byte amountRequired) {
            EventDefinition eventDefinition = new EventDefinition();
            eventDefinition.EventDefinitionID = eventDefinitionID;
            eventDefinition.EventDefinitionNumber = eventDefinitionNumber;
            eventDefinition.EventDefinitionSetID = eventDefinitionSetID;
            eventDefinition.Name = name;
            eventDefinition.ShortName = shortName;
            eventDefinition.BackgroundColor = backgroundColor;
            eventDefinition.ForegroundColor = foregroundColor;
            eventDefinition.Abstract = @abstract;
            eventDefinition.AmountRequired = amountRequired;
            return eventDefinition;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid EventDefinitionID {
            get {
                return _EventDefinitionID;
            }
            set {
                if (_EventDefinitionID != value) {
                    OnEventDefinitionIDChanging(value);
                    ReportPropertyChanging("EventDefinitionID");
                    _EventDefinitionID = StructuralObject.SetValidValue(value, "EventDefinitionID");
                    ReportPropertyChanged("EventDefinitionID");
                    OnEventDefinitionIDChanged();
                }
            }
        }
        private global::System.Guid _EventDefinitionID;
        partial void OnEventDefinitionIDChanging(global::System.Guid value);
        partial void OnEventDefinitionIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 EventDefinitionNumber {
            get {
                return _EventDefinitionNumber;
            }
            set {
                OnEventDefinitionNumberChanging(value);
                ReportPropertyChanging("EventDefinitionNumber");
                _EventDefinitionNumber = StructuralObject.SetValidValue(value, "EventDefinitionNumber");
                ReportPropertyChanged("EventDefinitionNumber");
                OnEventDefinitionNumberChanged();
            }
        }
        private global::System.Int32 _EventDefinitionNumber;
        partial void OnEventDefinitionNumberChanging(global::System.Int32 value);
        partial void OnEventDefinitionNumberChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> ParentID {
            get {
                return _ParentID;
            }
            set {
                OnParentIDChanging(value);
                ReportPropertyChanging("ParentID");
                _ParentID = StructuralObject.SetValidValue(value, "ParentID");
                ReportPropertyChanged("ParentID");
                OnParentIDChanged();
            }
        }
        private Nullable<global::System.Guid> _ParentID;
        partial void OnParentIDChanging(Nullable<global::System.Guid> value);
        partial void OnParentIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid EventDefinitionSetID {
            get {
                return _EventDefinitionSetID;
            }
            set {
                OnEventDefinitionSetIDChanging(value);
                ReportPropertyChanging("EventDefinitionSetID");
                _EventDefinitionSetID = StructuralObject.SetValidValue(value, "EventDefinitionSetID");
                ReportPropertyChanged("EventDefinitionSetID");
                OnEventDefinitionSetIDChanged();
            }
        }
        private global::System.Guid _EventDefinitionSetID;
        partial void OnEventDefinitionSetIDChanging(global::System.Guid value);
        partial void OnEventDefinitionSetIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Name {
            get {
                return _Name;
            }
            set {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false, "Name");
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String ShortName {
            get {
                return _ShortName;
            }
            set {
                OnShortNameChanging(value);
                ReportPropertyChanging("ShortName");
                _ShortName = StructuralObject.SetValidValue(value, false, "ShortName");
                ReportPropertyChanged("ShortName");
                OnShortNameChanged();
            }
        }
        private global::System.String _ShortName;
        partial void OnShortNameChanging(global::System.String value);
        partial void OnShortNameChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 BackgroundColor {
            get {
                return _BackgroundColor;
            }
            set {
                OnBackgroundColorChanging(value);
                ReportPropertyChanging("BackgroundColor");
                _BackgroundColor = StructuralObject.SetValidValue(value, "BackgroundColor");
                ReportPropertyChanged("BackgroundColor");
                OnBackgroundColorChanged();
            }
        }
        private global::System.Int64 _BackgroundColor;
        partial void OnBackgroundColorChanging(global::System.Int64 value);
        partial void OnBackgroundColorChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ForegroundColor {
            get {
                return _ForegroundColor;
            }
            set {
                OnForegroundColorChanging(value);
                ReportPropertyChanging("ForegroundColor");
                _ForegroundColor = StructuralObject.SetValidValue(value, "ForegroundColor");
                ReportPropertyChanged("ForegroundColor");
                OnForegroundColorChanged();
            }
        }
        private global::System.Int64 _ForegroundColor;
        partial void OnForegroundColorChanging(global::System.Int64 value);
        partial void OnForegroundColorChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Abstract {
            get {
                return _Abstract;
            }
            set {
                OnAbstractChanging(value);
                ReportPropertyChanging("Abstract");
                _Abstract = StructuralObject.SetValidValue(value, "Abstract");
                ReportPropertyChanged("Abstract");
                OnAbstractChanged();
            }
        }
        private global::System.Byte _Abstract;
        partial void OnAbstractChanging(global::System.Byte value);
        partial void OnAbstractChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte AmountRequired {
            get {
                return _AmountRequired;
            }
            set {
                OnAmountRequiredChanging(value);
                ReportPropertyChanging("AmountRequired");
                _AmountRequired = StructuralObject.SetValidValue(value, "AmountRequired");
                ReportPropertyChanged("AmountRequired");
                OnAmountRequiredChanged();
            }
        }
        private global::System.Byte _AmountRequired;
        partial void OnAmountRequiredChanging(global::System.Byte value);
        partial void OnAmountRequiredChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String AmountUnit {
            get {
                return _AmountUnit;
            }
            set {
                OnAmountUnitChanging(value);
                ReportPropertyChanging("AmountUnit");
                _AmountUnit = StructuralObject.SetValidValue(value, true, "AmountUnit");
                ReportPropertyChanged("AmountUnit");
                OnAmountUnitChanged();
            }
        }
        private global::System.String _AmountUnit;
        partial void OnAmountUnitChanging(global::System.String value);
        partial void OnAmountUnitChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> AmountStep {
            get {
                return _AmountStep;
            }
            set {
                OnAmountStepChanging(value);
                ReportPropertyChanging("AmountStep");
                _AmountStep = StructuralObject.SetValidValue(value, "AmountStep");
                ReportPropertyChanged("AmountStep");
                OnAmountStepChanged();
            }
        }
        private Nullable<global::System.Decimal> _AmountStep;
        partial void OnAmountStepChanging(Nullable<global::System.Decimal> value);
        partial void OnAmountStepChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> AmountDefault {
            get {
                return _AmountDefault;
            }
            set {
                OnAmountDefaultChanging(value);
                ReportPropertyChanging("AmountDefault");
                _AmountDefault = StructuralObject.SetValidValue(value, "AmountDefault");
                ReportPropertyChanged("AmountDefault");
                OnAmountDefaultChanged();
            }
        }
        private Nullable<global::System.Decimal> _AmountDefault;
        partial void OnAmountDefaultChanging(Nullable<global::System.Decimal> value);
        partial void OnAmountDefaultChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> AmountMin {
            get {
                return _AmountMin;
            }
            set {
                OnAmountMinChanging(value);
                ReportPropertyChanging("AmountMin");
                _AmountMin = StructuralObject.SetValidValue(value, "AmountMin");
                ReportPropertyChanged("AmountMin");
                OnAmountMinChanged();
            }
        }
        private Nullable<global::System.Decimal> _AmountMin;
        partial void OnAmountMinChanging(Nullable<global::System.Decimal> value);
        partial void OnAmountMinChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Decimal> AmountMax {
            get {
                return _AmountMax;
            }
            set {
                OnAmountMaxChanging(value);
                ReportPropertyChanging("AmountMax");
                _AmountMax = StructuralObject.SetValidValue(value, "AmountMax");
                ReportPropertyChanged("AmountMax");
                OnAmountMaxChanged();
            }
        }
        private Nullable<global::System.Decimal> _AmountMax;
        partial void OnAmountMaxChanging(Nullable<global::System.Decimal> value);
        partial void OnAmountMaxChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Description {
            get {
                return _Description;
            }
            set {
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                _Description = StructuralObject.SetValidValue(value, true, "Description");
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        private global::System.String _Description;
        partial void OnDescriptionChanging(global::System.String value);
        partial void OnDescriptionChanged();
        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Event__EventDefi__08B54D69", "Event")]
        public EntityCollection<Event> Events {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Event>("MobilityMonitoringDataModel.FK__Event__EventDefi__08B54D69", "Event");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Event>("MobilityMonitoringDataModel.FK__Event__EventDefi__08B54D69", "Event", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__EventDefi__Event__05D8E0BE", "EventDefinitionSet")]
        public EventDefinitionSet EventDefinitionSet {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinitionSet>("MobilityMonitoringDataModel.FK__EventDefi__Event__05D8E0BE", "EventDefinitionSet").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinitionSet>("MobilityMonitoringDataModel.FK__EventDefi__Event__05D8E0BE", "EventDefinitionSet").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EventDefinitionSet> EventDefinitionSetReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinitionSet>("MobilityMonitoringDataModel.FK__EventDefi__Event__05D8E0BE", "EventDefinitionSet");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EventDefinitionSet>("MobilityMonitoringDataModel.FK__EventDefi__Event__05D8E0BE", "EventDefinitionSet", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__EventDefi__Paren__04E4BC85", "EventDefinition1")]
        public EntityCollection<EventDefinition> EventDefinition1 {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Paren__04E4BC85", "EventDefinition1");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Paren__04E4BC85", "EventDefinition1", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__EventDefi__Paren__04E4BC85", "EventDefinition")]
        public EventDefinition EventDefinition2 {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Paren__04E4BC85", "EventDefinition").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Paren__04E4BC85", "EventDefinition").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EventDefinition> EventDefinition2Reference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Paren__04E4BC85", "EventDefinition");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Paren__04E4BC85", "EventDefinition", value);
                }
            }
        }
        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="EventDefinitionSet")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class EventDefinitionSet : EntityObject {
        #region Factory Method
        
        /// <summary>
        /// Create a new EventDefinitionSet object.
        /// </summary>
        /// <param name="eventDefinitionSetID">Initial value of EventDefinitionSetID.</param>
        /// <param name="eventDefinitionSetNumber">Initial value of EventDefinitionSetNumber.</param>
        public static EventDefinitionSet CreateEventDefinitionSet(global::System.Guid eventDefinitionSetID, global::System.Int32 eventDefinitionSetNumber) {
            EventDefinitionSet eventDefinitionSet = new EventDefinitionSet();
            eventDefinitionSet.EventDefinitionSetID = eventDefinitionSetID;
            eventDefinitionSet.EventDefinitionSetNumber = eventDefinitionSetNumber;
            return eventDefinitionSet;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid EventDefinitionSetID {
            get {
                return _EventDefinitionSetID;
            }
            set {
                if (_EventDefinitionSetID != value) {
                    OnEventDefinitionSetIDChanging(value);
                    ReportPropertyChanging("EventDefinitionSetID");
                    _EventDefinitionSetID = StructuralObject.SetValidValue(value, "EventDefinitionSetID");
                    ReportPropertyChanged("EventDefinitionSetID");
                    OnEventDefinitionSetIDChanged();
                }
            }
        }
        private global::System.Guid _EventDefinitionSetID;
        partial void OnEventDefinitionSetIDChanging(global::System.Guid value);
        partial void OnEventDefinitionSetIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 EventDefinitionSetNumber {
            get {
                return _EventDefinitionSetNumber;
            }
            set {
                OnEventDefinitionSetNumberChanging(value);
                ReportPropertyChanging("EventDefinitionSetNumber");
                _EventDefinitionSetNumber = StructuralObject.SetValidValue(value, "EventDefinitionSetNumber");
                ReportPropertyChanged("EventDefinitionSetNumber");
                OnEventDefinitionSetNumberChanged();
            }
        }
        private global::System.Int32 _EventDefinitionSetNumber;
        partial void OnEventDefinitionSetNumberChanging(global::System.Int32 value);
        partial void OnEventDefinitionSetNumberChanged();
        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__EventDefi__Event__05D8E0BE", "EventDefinition")]
        public EntityCollection<EventDefinition> EventDefinitions {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Event__05D8E0BE", "EventDefinition");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EventDefinition>("MobilityMonitoringDataModel.FK__EventDefi__Event__05D8E0BE", "EventDefinition", value);
                }
            }
        }
        #endregion

    }
    #endregion
}
