namespace ZalneZa.MobilityMonitoring {
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Es wurde allgemeine Informationen für das Objekt "Setting" definiert.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="Setting")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Setting : EntityObject {
        /// <summary>
        /// "Setting" Objekt erstellen
        /// </summary>
        /// <param name="settingsId">Ursprünglicher Wert der SettingsId-Eigenschaft.</param>
        /// <param name="nightStartHour">Ursprünglicher Wert der NightStartHour-Eigenschaft.</param>
        /// <param name="nightEndtHour">Ursprünglicher Wert der NightEndtHour-Eigenschaft.</param>
        /// <param name="displayTimeSpan">Ursprünglicher Wert der DisplayTimeSpan-Eigenschaft.</param>
        /// <param name="usePasswords">Ursprünglicher Wert der UsePasswords-Eigenschaft.</param>
        /// <param name="allowImportFromDisk">Ursprünglicher Wert der AllowImportFromDisk-Eigenschaft.</param>
        /// <param name="clearUsbStickAfterImportDefault">Ursprünglicher Wert der ClearUsbStickAfterImportDefault-Eigenschaft.</param>
        /// <param name="databaseVersion">Ursprünglicher Wert der DatabaseVersion-Eigenschaft.</param>
        /// <param name="displayStartHour">Ursprünglicher Wert der DisplayStartHour-Eigenschaft.</param>
        /// <param name="showSmallChangeOfPosition">Ursprünglicher Wert der ShowSmallChangeOfPosition-Eigenschaft.</param>
        /// <param name="clearLogAfterXDays">Ursprünglicher Wert der ClearLogAfterXDays-Eigenschaft.</param>
        public static Setting CreateSetting(global::System.Guid settingsId, global::System.Byte nightStartHour, global::System.Byte nightEndtHour, global::System.Byte displayTimeSpan, global::System.Boolean usePasswords, global::System.Boolean allowImportFromDisk, global::System.Boolean clearUsbStickAfterImportDefault, global::System.String databaseVersion, global::System.Byte displayStartHour, global::System.Boolean showSmallChangeOfPosition, global::System.Byte clearLogAfterXDays, global::System.Boolean suppressReceiverErrors) {
            Setting setting = new Setting();
            setting.SettingsId = settingsId;
            setting.NightStartHour = nightStartHour;
            setting.NightEndtHour = nightEndtHour;
            setting.DisplayTimeSpan = displayTimeSpan;
            setting.UsePasswords = usePasswords;
            setting.AllowImportFromDisk = allowImportFromDisk;
            setting.ClearUsbStickAfterImportDefault = clearUsbStickAfterImportDefault;
            setting.DatabaseVersion = databaseVersion;
            setting.DisplayStartHour = displayStartHour;
            setting.ShowSmallChangeOfPosition = showSmallChangeOfPosition;
            setting.ClearLogAfterXDays = clearLogAfterXDays;
            setting.SuppressReceiverErrors = suppressReceiverErrors;
            return setting;
        }
        /// <summary>
        /// Primitive SettingsId-Eigenschaft
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid SettingsId {
            get {
                return _SettingsId;
            }
            set {
                if ((_SettingsId != value)) {
                    ReportPropertyChanging("SettingsId");
                    _SettingsId = StructuralObject.SetValidValue(value, "SettingsId");
                    ReportPropertyChanged("SettingsId");
                }
            }
        }
        private global::System.Guid _SettingsId;
        
        /// <summary>
        /// Primitive-Eigenschaft Nachtbeginn
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte NightStartHour {
            get {
                return _NightStartHour;
            }
            set {
                ReportPropertyChanging("NightStartHour");
                _NightStartHour = StructuralObject.SetValidValue(value, "NightStartHour");
                ReportPropertyChanged("NightStartHour");
            }
        }
        private global::System.Byte _NightStartHour;
        
        /// <summary>
        /// Primitive-Eigenschaft Nachtende
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte NightEndtHour {
            get {
                return _NightEndtHour;
            }
            set {
                ReportPropertyChanging("NightEndtHour");
                _NightEndtHour = StructuralObject.SetValidValue(value, "NightEndtHour");
                ReportPropertyChanged("NightEndtHour");
            }
        }
        private global::System.Byte _NightEndtHour;
        
        /// <summary>
        /// Primitive-Eigenschaft Dauer
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte DisplayTimeSpan {
            get {
                return _DisplayTimeSpan;
            }
            set {
                ReportPropertyChanging("DisplayTimeSpan");
                _DisplayTimeSpan = StructuralObject.SetValidValue(value, "DisplayTimeSpan");
                ReportPropertyChanged("DisplayTimeSpan");
            }
        }
        private global::System.Byte _DisplayTimeSpan;
        
        /// <summary>
        /// Primitive-Eigenschaft Mit Passwörtern betreiben
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean UsePasswords {
            get {
                return _UsePasswords;
            }
            set {
                ReportPropertyChanging("UsePasswords");
                _UsePasswords = StructuralObject.SetValidValue(value, "UsePasswords");
                ReportPropertyChanged("UsePasswords");
            }
        }
        private global::System.Boolean _UsePasswords;
        
        /// <summary>
        /// Primitive-Eigenschaft Importieren erlaubt
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean AllowImportFromDisk {
            get {
                return _AllowImportFromDisk;
            }
            set {
                ReportPropertyChanging("AllowImportFromDisk");
                _AllowImportFromDisk = StructuralObject.SetValidValue(value, "AllowImportFromDisk");
                ReportPropertyChanged("AllowImportFromDisk");
            }
        }
        private global::System.Boolean _AllowImportFromDisk;
        
        /// <summary>
        /// Primitive-Eigenschaft ClearUsbStickAfterImportDefault
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean ClearUsbStickAfterImportDefault {
            get {
                return _ClearUsbStickAfterImportDefault;
            }
            set {
                ReportPropertyChanging("ClearUsbStickAfterImportDefault");
                _ClearUsbStickAfterImportDefault = StructuralObject.SetValidValue(value, "ClearUsbStickAfterImportDefault");
                ReportPropertyChanged("ClearUsbStickAfterImportDefault");
            }
        }
        private global::System.Boolean _ClearUsbStickAfterImportDefault;
        
        /// <summary>
        /// Primitive-Eigenschaft Letztes Verzeichnis für Bericht
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String InitialPdfSaveDirectory {
            get {
                return _InitialPdfSaveDirectory;
            }
            set {
                ReportPropertyChanging("InitialPdfSaveDirectory");
                _InitialPdfSaveDirectory = StructuralObject.SetValidValue(value, true, "InitialPdfSaveDirectory");
                ReportPropertyChanged("InitialPdfSaveDirectory");
            }
        }
        private global::System.String _InitialPdfSaveDirectory;

        /// <summary>
        /// Primitive-Eigenschaft DatabaseVersion
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String DatabaseVersion {
            get {
                return _DatabaseVersion;
            }
            set {
                ReportPropertyChanging("DatabaseVersion");
                _DatabaseVersion = StructuralObject.SetValidValue(value, false, "DatabaseVersion");
                ReportPropertyChanged("DatabaseVersion");
            }
        }
        private global::System.String _DatabaseVersion;

        /// <summary>
        /// Primitive-Eigenschaft License
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String License
        {
            get
            {
                return _License;
            }
            set
            {
                ReportPropertyChanging("License");
                _License = StructuralObject.SetValidValue(value, true, "License");
                ReportPropertyChanged("License");
            }
        }

        private global::System.String _License;

        /// <summary>
        /// Primitive-Eigenschaft DisplayStartHour
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Byte DisplayStartHour {
            get {
                return _DisplayStartHour;
            }
            set {
                ReportPropertyChanging("DisplayStartHour");
                _DisplayStartHour = StructuralObject.SetValidValue(value, "DisplayStartHour");
                ReportPropertyChanged("DisplayStartHour");
            }
        }
        private global::System.Byte _DisplayStartHour;

        /// <summary>
        /// Primitive-Eigenschaft ShowSmallChangeOfPosition
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean ShowSmallChangeOfPosition {
            get {
                return _ShowSmallChangeOfPosition;
            }
            set {
                ReportPropertyChanging("ShowSmallChangeOfPosition");
                _ShowSmallChangeOfPosition = StructuralObject.SetValidValue(value, "ShowSmallChangeOfPosition");
                ReportPropertyChanged("ShowSmallChangeOfPosition");
            }
        }
        private global::System.Boolean _ShowSmallChangeOfPosition;

        /// <summary>
        /// Primitive-Eigenschaft ClearLogAfterXDays
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Byte ClearLogAfterXDays {
            get {
                return _ClearLogAfterXDays;
            }
            set {
                ReportPropertyChanging("ClearLogAfterXDays");
                _ClearLogAfterXDays = StructuralObject.SetValidValue(value, "ClearLogAfterXDays");
                ReportPropertyChanged("ClearLogAfterXDays");
            }
        }
        private global::System.Byte _ClearLogAfterXDays;

        /// <summary>
        /// Primitive-Eigenschaft SuppressReceiverErrors
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Boolean SuppressReceiverErrors {
            get {
                return _SuppressReceiverErrors;
            }
            set {
                ReportPropertyChanging("SuppressReceiverErrors");
                _SuppressReceiverErrors = StructuralObject.SetValidValue(value, "SuppressReceiverErrors");
                ReportPropertyChanged("SuppressReceiverErrors");
            }
        }
        private global::System.Boolean _SuppressReceiverErrors;

        /// <summary>
        /// Primitive-Eigenschaft UserManagement
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> UserManagement
        {
            get
            {
                return _UserManagement;
            }
            set
            {
                ReportPropertyChanging("UserManagement");
                _UserManagement = StructuralObject.SetValidValue(value, "UserManagement");
                ReportPropertyChanged("UserManagement");
            }
        }
        private Nullable<global::System.Int32> _UserManagement;

        /// <summary>
        /// Primitive-Eigenschaft AD_Domain
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String AD_Domain
        {
            get
            {
                return _AD_Domain;
            }
            set
            {
                ReportPropertyChanging("AD_Domain");
                _AD_Domain = StructuralObject.SetValidValue(value, true, "AD_Domain");
                ReportPropertyChanged("AD_Domain");
            }
        }
        private global::System.String _AD_Domain;

        /// <summary>
        /// Primitive-Eigenschaft AD_User
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String AD_User
        {
            get
            {
                return _AD_User;
            }
            set
            {
                ReportPropertyChanging("AD_User");
                _AD_User = StructuralObject.SetValidValue(value, true, "AD_User");
                ReportPropertyChanged("AD_User");
            }
        }
        private global::System.String _AD_User;

        /// <summary>
        /// Primitive-Eigenschaft AD_Password
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String AD_Password
        {
            get
            {
                return _AD_Password;
            }
            set
            {
                ReportPropertyChanging("AD_Password");
                _AD_Password = StructuralObject.SetValidValue(value, true, "AD_Password");
                ReportPropertyChanged("AD_Password");
            }
        }
        private global::System.String _AD_Password;

        /// <summary>
        /// Primitive-Eigenschaft AD_AdminGroupName
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String AD_AdminGroupName
        {
            get
            {
                return _AD_AdminGroupName;
            }
            set
            {
                ReportPropertyChanging("AD_AdminGroupName");
                _AD_AdminGroupName = StructuralObject.SetValidValue(value, true, "AD_AdminGroupName");
                ReportPropertyChanged("AD_AdminGroupName");
            }
        }
        private global::System.String _AD_AdminGroupName;

    }
    
    /// <summary>
    /// Es wurde allgemeine Informationen für das Objekt "SystemEventType" definiert.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="SystemEventType")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SystemEventType : EntityObject {
        /// <summary>
        /// "SystemEventType" Objekt erstellen
        /// </summary>
        /// <param name="systemEventTypeId">Ursprünglicher Wert der SystemEventTypeId-Eigenschaft.</param>
        public static SystemEventType CreateSystemEventType(global::System.Guid systemEventTypeId) {
            SystemEventType systemEventType = new SystemEventType();
            systemEventType.SystemEventTypeId = systemEventTypeId;
            return systemEventType;
        }
        /// <summary>
        /// Primitive-Eigenschaft SystemEventTypeId
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid SystemEventTypeId {
            get {
                return _SystemEventTypeId;
            }
            set {
                if ((_SystemEventTypeId != value)) {
                    ReportPropertyChanging("SystemEventTypeId");
                    _SystemEventTypeId = StructuralObject.SetValidValue(value, "SystemEventTypeId");
                    ReportPropertyChanged("SystemEventTypeId");
                }
            }
        }
        private global::System.Guid _SystemEventTypeId;
    
        /// <summary>
        /// Primitive-Eigenschaft Name
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Name {
            get {
                return _Name;
            }
            set {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, true, "Name");
                ReportPropertyChanged("Name");
            }
        }
        private global::System.String _Name;
        
        #region Navigationseigenschaften
        
        /// <summary>
        /// Navigationseigenschaft für die Beziehung "MobilityMonitoringDataModel.FK_LogEntry_SystemEventType"
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_LogEntry_SystemEventType", "LogEntry")]
        public EntityCollection<LogEntry> LogEntries {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<LogEntry>("MobilityMonitoringDataModel.FK_LogEntry_SystemEventType", "LogEntry");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<LogEntry>("MobilityMonitoringDataModel.FK_LogEntry_SystemEventType", "LogEntry", value);
                }
            }
        }

        #endregion
    }
}
