using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Xml.Serialization;
using System.Runtime.Serialization;
namespace ZalneZa.MobilityMonitoring
{
    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="MonitoringItem")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class MonitoringItem : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new MonitoringItem object.
        /// </summary>
        /// <param name="monitoringItemId">Initial value of the MonitoringItemId property.</param>
        /// <param name="monitoringFileId">Initial value of the MonitoringFileId property.</param>
        /// <param name="time">Initial value of the Time property.</param>
        /// <param name="counter">Initial value of the Counter property.</param>
        /// <param name="bedExit_FuntionSetting">Initial value of the BedExit_FuntionSetting property.</param>
        /// <param name="bedExit_Alert">Initial value of the BedExit_Alert property.</param>
        /// <param name="bedExit_Call">Initial value of the BedExit_Call property.</param>
        /// <param name="mobility_Function">Initial value of the Mobility_Function property.</param>
        /// <param name="mobility_Settings">Initial value of the Mobility_Settings property.</param>
        /// <param name="mobility_Alert">Initial value of the Mobility_Alert property.</param>
        /// <param name="mobility_Call">Initial value of the Mobility_Call property.</param>
        /// <param name="mobility_UserInput">Initial value of the Mobility_UserInput property.</param>
        /// <param name="measures_ControlSignal">Initial value of the Measures_ControlSignal property.</param>
        /// <param name="measures_RelevantMovement">Initial value of the Measures_RelevantMovement property.</param>
        /// <param name="measures_Displacement">Initial value of the Measures_Displacement property.</param>
        /// <param name="measures_Variance">Initial value of the Measures_Variance property.</param>
        /// <param name="measures_LastActivity">Initial value of the Measures_LastActivity property.</param>
        /// <param name="measures_Position">Initial value of the Measures_Position property.</param>
        /// <param name="measures_Mass">Initial value of the Measures_Mass property.</param>
        /// <param name="measures_CalculatedMicroActivity">Initial value of the Measures_CalculatedMicroActivity property.</param>
        /// <param name="system_Error">Initial value of the System_Error property.</param>
        /// <param name="bedExit_Confirmation">Initial value of the BedExit_Confirmation property.</param>
        /// <param name="userInterface_AccousticAlert">Initial value of the UserInterface_AccousticAlert property.</param>
        /// <param name="userInterface_KeysUnlocked">Initial value of the UserInterface_KeysUnlocked property.</param>
        /// <param name="measures_BedEmptyTimer">Initial value of the Measures_BedEmptyTimer property.</param>
        /// <param name="system_ErrorTimer">Initial value of the System_ErrorTimer property.</param>
        public static MonitoringItem CreateMonitoringItem(global::System.Guid monitoringItemId, global::System.Guid monitoringFileId, global::System.DateTime time, global::System.Int32 counter, global::System.Byte bedExit_FuntionSetting, global::System.Byte bedExit_Alert, global::System.Byte bedExit_Call, global::System.Byte mobility_Function, global::System.Byte mobility_Settings, global::System.Byte mobility_Alert, global::System.Byte mobility_Call, global::System.Byte mobility_UserInput, global::System.Byte measures_ControlSignal, global::System.Byte measures_RelevantMovement, global::System.Byte measures_Displacement, global::System.Byte measures_Variance, global::System.Int32 measures_LastActivity, global::System.Int16 measures_Position, global::System.Int16 measures_Mass, global::System.Decimal measures_CalculatedMicroActivity, global::System.Int64 system_Error, global::System.Boolean bedExit_Confirmation, global::System.Boolean userInterface_AccousticAlert, global::System.Boolean userInterface_KeysUnlocked, global::System.Int32 measures_BedEmptyTimer, global::System.Int32 system_ErrorTimer)
        {
            MonitoringItem monitoringItem = new MonitoringItem();
            monitoringItem.MonitoringItemId = monitoringItemId;
            monitoringItem.MonitoringFileId = monitoringFileId;
            monitoringItem.Time = time;
            monitoringItem.Counter = counter;
            monitoringItem.BedExit_FuntionSetting = bedExit_FuntionSetting;
            monitoringItem.BedExit_Alert = bedExit_Alert;
            monitoringItem.BedExit_Call = bedExit_Call;
            monitoringItem.Mobility_Function = mobility_Function;
            monitoringItem.Mobility_Settings = mobility_Settings;
            monitoringItem.Mobility_Alert = mobility_Alert;
            monitoringItem.Mobility_Call = mobility_Call;
            monitoringItem.Mobility_UserInput = mobility_UserInput;
            monitoringItem.Measures_ControlSignal = measures_ControlSignal;
            monitoringItem.Measures_RelevantMovement = measures_RelevantMovement;
            monitoringItem.Measures_Displacement = measures_Displacement;
            monitoringItem.Measures_Variance = measures_Variance;
            monitoringItem.Measures_LastActivity = measures_LastActivity;
            monitoringItem.Measures_Position = measures_Position;
            monitoringItem.Measures_Mass = measures_Mass;
            monitoringItem.Measures_CalculatedMicroActivity = measures_CalculatedMicroActivity;
            monitoringItem.System_Error = system_Error;
            monitoringItem.BedExit_Confirmation = bedExit_Confirmation;
            monitoringItem.UserInterface_AccousticAlert = userInterface_AccousticAlert;
            monitoringItem.UserInterface_KeysUnlocked = userInterface_KeysUnlocked;
            monitoringItem.Measures_BedEmptyTimer = measures_BedEmptyTimer;
            monitoringItem.System_ErrorTimer = system_ErrorTimer;
            return monitoringItem;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MonitoringItemId
        {
            get
            {
                return _MonitoringItemId;
            }
            set
            {
                if (_MonitoringItemId != value)
                {
                    OnMonitoringItemIdChanging(value);
                    ReportPropertyChanging("MonitoringItemId");
                    _MonitoringItemId = StructuralObject.SetValidValue(value, "MonitoringItemId");
                    ReportPropertyChanged("MonitoringItemId");
                    OnMonitoringItemIdChanged();
                }
            }
        }
        private global::System.Guid _MonitoringItemId;
        partial void OnMonitoringItemIdChanging(global::System.Guid value);
        partial void OnMonitoringItemIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MonitoringFileId
        {
            get
            {
                return _MonitoringFileId;
            }
            set
            {
                OnMonitoringFileIdChanging(value);
                ReportPropertyChanging("MonitoringFileId");
                _MonitoringFileId = StructuralObject.SetValidValue(value, "MonitoringFileId");
                ReportPropertyChanged("MonitoringFileId");
                OnMonitoringFileIdChanged();
            }
        }
        private global::System.Guid _MonitoringFileId;
        partial void OnMonitoringFileIdChanging(global::System.Guid value);
        partial void OnMonitoringFileIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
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
                OnTimeChanging(value);
                ReportPropertyChanging("Time");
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
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Counter
        {
            get
            {
                return _Counter;
            }
            set
            {
                OnCounterChanging(value);
                ReportPropertyChanging("Counter");
                _Counter = StructuralObject.SetValidValue(value, "Counter");
                ReportPropertyChanged("Counter");
                OnCounterChanged();
            }
        }
        private global::System.Int32 _Counter;
        partial void OnCounterChanging(global::System.Int32 value);
        partial void OnCounterChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte BedExit_FuntionSetting
        {
            get
            {
                return _BedExit_FuntionSetting;
            }
            set
            {
                OnBedExit_FuntionSettingChanging(value);
                ReportPropertyChanging("BedExit_FuntionSetting");
                _BedExit_FuntionSetting = StructuralObject.SetValidValue(value, "BedExit_FuntionSetting");
                ReportPropertyChanged("BedExit_FuntionSetting");
                OnBedExit_FuntionSettingChanged();
            }
        }
        private global::System.Byte _BedExit_FuntionSetting;
        partial void OnBedExit_FuntionSettingChanging(global::System.Byte value);
        partial void OnBedExit_FuntionSettingChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte BedExit_Alert
        {
            get
            {
                return _BedExit_Alert;
            }
            set
            {
                OnBedExit_AlertChanging(value);
                ReportPropertyChanging("BedExit_Alert");
                _BedExit_Alert = StructuralObject.SetValidValue(value, "BedExit_Alert");
                ReportPropertyChanged("BedExit_Alert");
                OnBedExit_AlertChanged();
            }
        }
        private global::System.Byte _BedExit_Alert;
        partial void OnBedExit_AlertChanging(global::System.Byte value);
        partial void OnBedExit_AlertChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte BedExit_Call
        {
            get
            {
                return _BedExit_Call;
            }
            set
            {
                OnBedExit_CallChanging(value);
                ReportPropertyChanging("BedExit_Call");
                _BedExit_Call = StructuralObject.SetValidValue(value, "BedExit_Call");
                ReportPropertyChanged("BedExit_Call");
                OnBedExit_CallChanged();
            }
        }
        private global::System.Byte _BedExit_Call;
        partial void OnBedExit_CallChanging(global::System.Byte value);
        partial void OnBedExit_CallChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Mobility_Function
        {
            get
            {
                return _Mobility_Function;
            }
            set
            {
                OnMobility_FunctionChanging(value);
                ReportPropertyChanging("Mobility_Function");
                _Mobility_Function = StructuralObject.SetValidValue(value, "Mobility_Function");
                ReportPropertyChanged("Mobility_Function");
                OnMobility_FunctionChanged();
            }
        }
        private global::System.Byte _Mobility_Function;
        partial void OnMobility_FunctionChanging(global::System.Byte value);
        partial void OnMobility_FunctionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Mobility_Settings
        {
            get
            {
                return _Mobility_Settings;
            }
            set
            {
                OnMobility_SettingsChanging(value);
                ReportPropertyChanging("Mobility_Settings");
                _Mobility_Settings = StructuralObject.SetValidValue(value, "Mobility_Settings");
                ReportPropertyChanged("Mobility_Settings");
                OnMobility_SettingsChanged();
            }
        }
        private global::System.Byte _Mobility_Settings;
        partial void OnMobility_SettingsChanging(global::System.Byte value);
        partial void OnMobility_SettingsChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Mobility_Alert
        {
            get
            {
                return _Mobility_Alert;
            }
            set
            {
                OnMobility_AlertChanging(value);
                ReportPropertyChanging("Mobility_Alert");
                _Mobility_Alert = StructuralObject.SetValidValue(value, "Mobility_Alert");
                ReportPropertyChanged("Mobility_Alert");
                OnMobility_AlertChanged();
            }
        }
        private global::System.Byte _Mobility_Alert;
        partial void OnMobility_AlertChanging(global::System.Byte value);
        partial void OnMobility_AlertChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Mobility_Call
        {
            get
            {
                return _Mobility_Call;
            }
            set
            {
                OnMobility_CallChanging(value);
                ReportPropertyChanging("Mobility_Call");
                _Mobility_Call = StructuralObject.SetValidValue(value, "Mobility_Call");
                ReportPropertyChanged("Mobility_Call");
                OnMobility_CallChanged();
            }
        }
        private global::System.Byte _Mobility_Call;
        partial void OnMobility_CallChanging(global::System.Byte value);
        partial void OnMobility_CallChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Mobility_UserInput
        {
            get
            {
                return _Mobility_UserInput;
            }
            set
            {
                OnMobility_UserInputChanging(value);
                ReportPropertyChanging("Mobility_UserInput");
                _Mobility_UserInput = StructuralObject.SetValidValue(value, "Mobility_UserInput");
                ReportPropertyChanged("Mobility_UserInput");
                OnMobility_UserInputChanged();
            }
        }
        private global::System.Byte _Mobility_UserInput;
        partial void OnMobility_UserInputChanging(global::System.Byte value);
        partial void OnMobility_UserInputChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Measures_ControlSignal
        {
            get
            {
                return _Measures_ControlSignal;
            }
            set
            {
                OnMeasures_ControlSignalChanging(value);
                ReportPropertyChanging("Measures_ControlSignal");
                _Measures_ControlSignal = StructuralObject.SetValidValue(value, "Measures_ControlSignal");
                ReportPropertyChanged("Measures_ControlSignal");
                OnMeasures_ControlSignalChanged();
            }
        }
        private global::System.Byte _Measures_ControlSignal;
        partial void OnMeasures_ControlSignalChanging(global::System.Byte value);
        partial void OnMeasures_ControlSignalChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Measures_RelevantMovement
        {
            get
            {
                return _Measures_RelevantMovement;
            }
            set
            {
                OnMeasures_RelevantMovementChanging(value);
                ReportPropertyChanging("Measures_RelevantMovement");
                _Measures_RelevantMovement = StructuralObject.SetValidValue(value, "Measures_RelevantMovement");
                ReportPropertyChanged("Measures_RelevantMovement");
                OnMeasures_RelevantMovementChanged();
            }
        }
        private global::System.Byte _Measures_RelevantMovement;
        partial void OnMeasures_RelevantMovementChanging(global::System.Byte value);
        partial void OnMeasures_RelevantMovementChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Measures_Displacement
        {
            get
            {
                return _Measures_Displacement;
            }
            set
            {
                OnMeasures_DisplacementChanging(value);
                ReportPropertyChanging("Measures_Displacement");
                _Measures_Displacement = StructuralObject.SetValidValue(value, "Measures_Displacement");
                ReportPropertyChanged("Measures_Displacement");
                OnMeasures_DisplacementChanged();
            }
        }
        private global::System.Byte _Measures_Displacement;
        partial void OnMeasures_DisplacementChanging(global::System.Byte value);
        partial void OnMeasures_DisplacementChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte Measures_Variance
        {
            get
            {
                return _Measures_Variance;
            }
            set
            {
                OnMeasures_VarianceChanging(value);
                ReportPropertyChanging("Measures_Variance");
                _Measures_Variance = StructuralObject.SetValidValue(value, "Measures_Variance");
                ReportPropertyChanged("Measures_Variance");
                OnMeasures_VarianceChanged();
            }
        }
        private global::System.Byte _Measures_Variance;
        partial void OnMeasures_VarianceChanging(global::System.Byte value);
        partial void OnMeasures_VarianceChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Measures_LastActivity
        {
            get
            {
                return _Measures_LastActivity;
            }
            set
            {
                OnMeasures_LastActivityChanging(value);
                ReportPropertyChanging("Measures_LastActivity");
                _Measures_LastActivity = StructuralObject.SetValidValue(value, "Measures_LastActivity");
                ReportPropertyChanged("Measures_LastActivity");
                OnMeasures_LastActivityChanged();
            }
        }
        private global::System.Int32 _Measures_LastActivity;
        partial void OnMeasures_LastActivityChanging(global::System.Int32 value);
        partial void OnMeasures_LastActivityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int16 Measures_Position
        {
            get
            {
                return _Measures_Position;
            }
            set
            {
                OnMeasures_PositionChanging(value);
                ReportPropertyChanging("Measures_Position");
                _Measures_Position = StructuralObject.SetValidValue(value, "Measures_Position");
                ReportPropertyChanged("Measures_Position");
                OnMeasures_PositionChanged();
            }
        }
        private global::System.Int16 _Measures_Position;
        partial void OnMeasures_PositionChanging(global::System.Int16 value);
        partial void OnMeasures_PositionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int16 Measures_Mass
        {
            get
            {
                return _Measures_Mass;
            }
            set
            {
                OnMeasures_MassChanging(value);
                ReportPropertyChanging("Measures_Mass");
                _Measures_Mass = StructuralObject.SetValidValue(value, "Measures_Mass");
                ReportPropertyChanged("Measures_Mass");
                OnMeasures_MassChanged();
            }
        }
        private global::System.Int16 _Measures_Mass;
        partial void OnMeasures_MassChanging(global::System.Int16 value);
        partial void OnMeasures_MassChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Decimal Measures_CalculatedMicroActivity
        {
            get
            {
                return _Measures_CalculatedMicroActivity;
            }
            set
            {
                OnMeasures_CalculatedMicroActivityChanging(value);
                ReportPropertyChanging("Measures_CalculatedMicroActivity");
                _Measures_CalculatedMicroActivity = StructuralObject.SetValidValue(value, "Measures_CalculatedMicroActivity");
                ReportPropertyChanged("Measures_CalculatedMicroActivity");
                OnMeasures_CalculatedMicroActivityChanged();
            }
        }
        private global::System.Decimal _Measures_CalculatedMicroActivity;
        partial void OnMeasures_CalculatedMicroActivityChanging(global::System.Decimal value);
        partial void OnMeasures_CalculatedMicroActivityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 System_Error
        {
            get
            {
                return _System_Error;
            }
            set
            {
                OnSystem_ErrorChanging(value);
                ReportPropertyChanging("System_Error");
                _System_Error = StructuralObject.SetValidValue(value, "System_Error");
                ReportPropertyChanged("System_Error");
                OnSystem_ErrorChanged();
            }
        }
        private global::System.Int64 _System_Error;
        partial void OnSystem_ErrorChanging(global::System.Int64 value);
        partial void OnSystem_ErrorChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean BedExit_Confirmation
        {
            get
            {
                return _BedExit_Confirmation;
            }
            set
            {
                OnBedExit_ConfirmationChanging(value);
                ReportPropertyChanging("BedExit_Confirmation");
                _BedExit_Confirmation = StructuralObject.SetValidValue(value, "BedExit_Confirmation");
                ReportPropertyChanged("BedExit_Confirmation");
                OnBedExit_ConfirmationChanged();
            }
        }
        private global::System.Boolean _BedExit_Confirmation;
        partial void OnBedExit_ConfirmationChanging(global::System.Boolean value);
        partial void OnBedExit_ConfirmationChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean UserInterface_AccousticAlert
        {
            get
            {
                return _UserInterface_AccousticAlert;
            }
            set
            {
                OnUserInterface_AccousticAlertChanging(value);
                ReportPropertyChanging("UserInterface_AccousticAlert");
                _UserInterface_AccousticAlert = StructuralObject.SetValidValue(value, "UserInterface_AccousticAlert");
                ReportPropertyChanged("UserInterface_AccousticAlert");
                OnUserInterface_AccousticAlertChanged();
            }
        }
        private global::System.Boolean _UserInterface_AccousticAlert;
        partial void OnUserInterface_AccousticAlertChanging(global::System.Boolean value);
        partial void OnUserInterface_AccousticAlertChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean UserInterface_KeysUnlocked
        {
            get
            {
                return _UserInterface_KeysUnlocked;
            }
            set
            {
                OnUserInterface_KeysUnlockedChanging(value);
                ReportPropertyChanging("UserInterface_KeysUnlocked");
                _UserInterface_KeysUnlocked = StructuralObject.SetValidValue(value, "UserInterface_KeysUnlocked");
                ReportPropertyChanged("UserInterface_KeysUnlocked");
                OnUserInterface_KeysUnlockedChanged();
            }
        }
        private global::System.Boolean _UserInterface_KeysUnlocked;
        partial void OnUserInterface_KeysUnlockedChanging(global::System.Boolean value);
        partial void OnUserInterface_KeysUnlockedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Measures_BedEmptyTimer
        {
            get
            {
                return _Measures_BedEmptyTimer;
            }
            set
            {
                OnMeasures_BedEmptyTimerChanging(value);
                ReportPropertyChanging("Measures_BedEmptyTimer");
                _Measures_BedEmptyTimer = StructuralObject.SetValidValue(value, "Measures_BedEmptyTimer");
                ReportPropertyChanged("Measures_BedEmptyTimer");
                OnMeasures_BedEmptyTimerChanged();
            }
        }
        private global::System.Int32 _Measures_BedEmptyTimer;
        partial void OnMeasures_BedEmptyTimerChanging(global::System.Int32 value);
        partial void OnMeasures_BedEmptyTimerChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 System_ErrorTimer
        {
            get
            {
                return _System_ErrorTimer;
            }
            set
            {
                OnSystem_ErrorTimerChanging(value);
                ReportPropertyChanging("System_ErrorTimer");
                _System_ErrorTimer = StructuralObject.SetValidValue(value, "System_ErrorTimer");
                ReportPropertyChanged("System_ErrorTimer");
                OnSystem_ErrorTimerChanged();
            }
        }
        private global::System.Int32 _System_ErrorTimer;
        partial void OnSystem_ErrorTimerChanging(global::System.Int32 value);
        partial void OnSystem_ErrorTimerChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringItem_MonitoringFile", "MonitoringFile")]
        public MonitoringFile MonitoringFile
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringItem_MonitoringFile", "MonitoringFile").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringItem_MonitoringFile", "MonitoringFile").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<MonitoringFile> MonitoringFileReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringItem_MonitoringFile", "MonitoringFile");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringItem_MonitoringFile", "MonitoringFile", value);
                }
            }
        }

        #endregion
    }

    #endregion
}
