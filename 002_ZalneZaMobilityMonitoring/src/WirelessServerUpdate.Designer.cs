namespace ZalneZa.MobilityMonitoring {
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    
    
        
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="WirelessServerUpdate")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class WirelessServerUpdate : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new WirelessServerUpdate object.
        /// </summary>
        /// <param name="wirelessServerUpdateId">Initial value of the WirelessServerUpdateId property.</param>
        /// <param name="version">Initial value of the Version property.</param>
        /// <param name="buildType">Initial value of the BuildType property.</param>
        /// <param name="updateFromVersion">Initial value of the UpdateFromVersion property.</param>
        /// <param name="installer">Initial value of the Installer property.</param>
        /// <param name="signature">Initial value of the Signature property.</param>
        /// <param name="timestamp">Initial value of the Timestamp property.</param>
        public static WirelessServerUpdate CreateWirelessServerUpdate(global::System.Guid wirelessServerUpdateId, global::System.String version, global::System.String buildType, global::System.String updateFromVersion, global::System.Byte[] installer, global::System.Byte[] signature, global::System.DateTime timestamp) {
            WirelessServerUpdate wirelessServerUpdate = new WirelessServerUpdate();
            wirelessServerUpdate.WirelessServerUpdateId = wirelessServerUpdateId;
            wirelessServerUpdate.Version = version;
            wirelessServerUpdate.BuildType = buildType;
            wirelessServerUpdate.UpdateFromVersion = updateFromVersion;
            wirelessServerUpdate.Installer = installer;
            wirelessServerUpdate.Signature = signature;
            wirelessServerUpdate.Timestamp = timestamp;
            return wirelessServerUpdate;
        }
        #region Primitive Properties
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid WirelessServerUpdateId {
            get {
                return _WirelessServerUpdateId;
            }
            set {
                if (_WirelessServerUpdateId != value) {
                    OnWirelessServerUpdateIdChanging(value);
                    ReportPropertyChanging("WirelessServerUpdateId");
                    _WirelessServerUpdateId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "WirelessServerUpdateId");
                    ReportPropertyChanged("WirelessServerUpdateId");
                    OnWirelessServerUpdateIdChanged();
                }
            }
        }
        private global::System.Guid _WirelessServerUpdateId;
        partial void OnWirelessServerUpdateIdChanging(global::System.Guid value);
        partial void OnWirelessServerUpdateIdChanged();
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Version {
            get {
                return _Version;
            }
            set {
                OnVersionChanging(value);
                ReportPropertyChanging("Version");
                _Version = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Version");
                ReportPropertyChanged("Version");
                OnVersionChanged();
            }
        }
        private global::System.String _Version;
        partial void OnVersionChanging(global::System.String value);
        partial void OnVersionChanged();
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String BuildType {
            get {
                return _BuildType;
            }
            set {
                OnBuildTypeChanging(value);
                ReportPropertyChanging("BuildType");
                _BuildType = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "BuildType");
                ReportPropertyChanged("BuildType");
                OnBuildTypeChanged();
            }
        }
        private global::System.String _BuildType;
        partial void OnBuildTypeChanging(global::System.String value);
        partial void OnBuildTypeChanged();
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String UpdateFromVersion {
            get {
                return _UpdateFromVersion;
            }
            set {
                OnUpdateFromVersionChanging(value);
                ReportPropertyChanging("UpdateFromVersion");
                _UpdateFromVersion = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "UpdateFromVersion");
                ReportPropertyChanged("UpdateFromVersion");
                OnUpdateFromVersionChanged();
            }
        }
        private global::System.String _UpdateFromVersion;
        partial void OnUpdateFromVersionChanging(global::System.String value);
        partial void OnUpdateFromVersionChanged();
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Installer {
            get {
                return global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.GetValidValue(_Installer);
            }
            set {
                OnInstallerChanging(value);
                ReportPropertyChanging("Installer");
                _Installer = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Installer");
                ReportPropertyChanged("Installer");
                OnInstallerChanged();
            }
        }
        private global::System.Byte[] _Installer;
        partial void OnInstallerChanging(global::System.Byte[] value);
        partial void OnInstallerChanged();
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Signature {
            get {
                return global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.GetValidValue(_Signature);
            }
            set {
                OnSignatureChanging(value);
                ReportPropertyChanging("Signature");
                _Signature = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Signature");
                ReportPropertyChanged("Signature");
                OnSignatureChanged();
            }
        }
        private global::System.Byte[] _Signature;
        partial void OnSignatureChanging(global::System.Byte[] value);
        partial void OnSignatureChanged();
        
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime Timestamp {
            get {
                return _Timestamp;
            }
            set {
                OnTimestampChanging(value);
                ReportPropertyChanging("Timestamp");
                _Timestamp = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Timestamp");
                ReportPropertyChanged("Timestamp");
                OnTimestampChanged();
            }
        }
        private global::System.DateTime _Timestamp;
        partial void OnTimestampChanging(global::System.DateTime value);
        partial void OnTimestampChanged();
        #endregion

    
    }

}
