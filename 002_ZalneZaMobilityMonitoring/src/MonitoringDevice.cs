/*
 * Represents a monitoring device as an Entity Framework entity object. It has a GUID key, a
 * required DeviceId string, an optional connection quality byte and an optional last connection
 * time. Scalar setters share the hook-and-notify sequence, and only the key setter has the
 * equality shortcut. FileGroup entities are reached as a collection through the relationship
 * manager under FK_FileGroup_MonitoringDevice, so adding to or removing from FileGroups changes
 * those relationships rather than a local list.
 */
namespace ZalneZa.MobilityMonitoring {
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="MonitoringDevice")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class MonitoringDevice : EntityObject {
        /// <summary>
        /// Create a new MonitoringDevice object.
        /// </summary>
        /// <param name="monitoringDeviceId">Initial value of the MonitoringDeviceId property.</param>
        /// <param name="deviceId">Initial value of the DeviceId property.</param>
        public static MonitoringDevice CreateMonitoringDevice(System.Guid monitoringDeviceId, string deviceId) {
            // Sets the key and the required DeviceId, leaving ConnectionQuality and LastConnection
            // null. A null deviceId makes the DeviceId setter throw, so the factory cannot produce
            // a device without one.
            MonitoringDevice monitoringDevice = new MonitoringDevice();
            monitoringDevice.MonitoringDeviceId = monitoringDeviceId;
            monitoringDevice.DeviceId = deviceId;
            return monitoringDevice;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid MonitoringDeviceId {
            get {
                return _MonitoringDeviceId;
            }
            set {
                // Reassigning an identical key is skipped, which avoids the error the tracker
                // raises when an attached entity's key changes.
                if (_MonitoringDeviceId != value) {
                    OnMonitoringDeviceIdChanging(value);
                    ReportPropertyChanging("MonitoringDeviceId");
                    _MonitoringDeviceId = StructuralObject.SetValidValue(value, "MonitoringDeviceId");
                    ReportPropertyChanged("MonitoringDeviceId");
                    OnMonitoringDeviceIdChanged();
                }
            }
        }
        private System.Guid _MonitoringDeviceId;
        partial void OnMonitoringDeviceIdChanging(System.Guid value);
        partial void OnMonitoringDeviceIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string DeviceId {
            get {
                return _DeviceId;
            }
            set {
                OnDeviceIdChanging(value);
                ReportPropertyChanging("DeviceId");
                // False declares the column non-nullable, so SetValidValue throws for null. That
                // exception comes after ReportPropertyChanging has run but before the field is
                // assigned, so the old value stays. An empty string is not null and is accepted.
                _DeviceId = StructuralObject.SetValidValue(value, false, "DeviceId");
                ReportPropertyChanged("DeviceId");
                OnDeviceIdChanged();
            }
        }
        private string _DeviceId;
        partial void OnDeviceIdChanging(string value);
        partial void OnDeviceIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<byte> ConnectionQuality {
            get {
                // Null means no quality value is stored; otherwise the value lies between 0 and
                // 255.
                return _ConnectionQuality;
            }
            set {
                OnConnectionQualityChanging(value);
                ReportPropertyChanging("ConnectionQuality");
                _ConnectionQuality = StructuralObject.SetValidValue(value, "ConnectionQuality");
                ReportPropertyChanged("ConnectionQuality");
                OnConnectionQualityChanged();
            }
        }
        private Nullable<byte> _ConnectionQuality;
        partial void OnConnectionQualityChanging(Nullable<byte> value);
        partial void OnConnectionQualityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> LastConnection {
            get {
                return _LastConnection;
            }
            set {
                // Null when no last connection time has been stored for the device.
                OnLastConnectionChanging(value);
                ReportPropertyChanging("LastConnection");
                _LastConnection = StructuralObject.SetValidValue(value, "LastConnection");
                ReportPropertyChanged("LastConnection");
                OnLastConnectionChanged();
            }
        }
        private Nullable<System.DateTime> _LastConnection;
        partial void OnLastConnectionChanging(Nullable<System.DateTime> value);
        partial void OnLastConnectionChanged();

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_FileGroup_MonitoringDevice", "FileGroup")]
        public EntityCollection<FileGroup> FileGroups {
            get {
                // Returns the EntityCollection held by the relationship manager. It is empty until
                // related FileGroups are added or loaded, and changes made to it act on the
                // relationships.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<FileGroup>("MobilityMonitoringDataModel.FK_FileGroup_MonitoringDevice", "FileGroup");
            }
            set {
                // A null argument is skipped, so related FileGroups cannot be cleared by assigning
                // null; remove them through the collection instead.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<FileGroup>("MobilityMonitoringDataModel.FK_FileGroup_MonitoringDevice", "FileGroup", value);
                }
            }
        }

        #endregion
    }
}
