namespace ZalneZa.MobilityMonitoring
{
    #region CommunicationInterface
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.Serialization.DataContractAttribute(IsReference=true), global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="CommunicationInterface")]
    public partial class CommunicationInterface : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new CommunicationInterface object.
        /// </summary>
        /// <param name="communicationInterfaceID">Initial value of the CommunicationInterfaceID property.</param>
        /// <param name="wirelessServerID">Initial value of the WirelessServerID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        public static CommunicationInterface CreateCommunicationInterface(global::System.Guid communicationInterfaceID, global::System.Guid wirelessServerID, global::System.String name, global::System.Int32 status)
        {
            CommunicationInterface communicationInterface = new CommunicationInterface();
            communicationInterface.CommunicationInterfaceID = communicationInterfaceID;
            communicationInterface.WirelessServerID = wirelessServerID;
            communicationInterface.Name = name;
            communicationInterface.Status = status;
            return communicationInterface;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid CommunicationInterfaceID
        {
            get
            {
                return _CommunicationInterfaceID;
            }
            set
            {
                if (_CommunicationInterfaceID != value)
                {
                    OnCommunicationInterfaceIDChanging(value);
                    ReportPropertyChanging("CommunicationInterfaceID");
                    _CommunicationInterfaceID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "CommunicationInterfaceID");
                    ReportPropertyChanged("CommunicationInterfaceID");
                    OnCommunicationInterfaceIDChanged();
                }
            }
        }
        private global::System.Guid _CommunicationInterfaceID;
        partial void OnCommunicationInterfaceIDChanging(global::System.Guid value);
        partial void OnCommunicationInterfaceIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid WirelessServerID
        {
            get
            {
                return _WirelessServerID;
            }
            set
            {
                OnWirelessServerIDChanging(value);
                ReportPropertyChanging("WirelessServerID");
                _WirelessServerID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "WirelessServerID");
                ReportPropertyChanged("WirelessServerID");
                OnWirelessServerIDChanged();
            }
        }
        private global::System.Guid _WirelessServerID;
        partial void OnWirelessServerIDChanging(global::System.Guid value);
        partial void OnWirelessServerIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                _Name = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Name");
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
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 Status
        {
            get
            {
                return _Status;
            }
            set
            {
                OnStatusChanging(value);
                ReportPropertyChanging("Status");
                _Status = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Status");
                ReportPropertyChanged("Status");
                OnStatusChanged();
            }
        }
        private global::System.Int32 _Status;
        partial void OnStatusChanging(global::System.Int32 value);
        partial void OnStatusChanged();

        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_CommunicationInterface_WirelessServer", "WirelessServer")]
        public WirelessServer WirelessServer
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<WirelessServer>("MobilityMonitoringDataModel.FK_CommunicationInterface_WirelessServer", "WirelessServer").Value;
            }
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<WirelessServer>("MobilityMonitoringDataModel.FK_CommunicationInterface_WirelessServer", "WirelessServer").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<WirelessServer> WirelessServerReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<WirelessServer>("MobilityMonitoringDataModel.FK_CommunicationInterface_WirelessServer", "WirelessServer");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<WirelessServer>("MobilityMonitoringDataModel.FK_CommunicationInterface_WirelessServer", "WirelessServer", value);
                }
            }
        }

        #endregion

    }

    #endregion

}
