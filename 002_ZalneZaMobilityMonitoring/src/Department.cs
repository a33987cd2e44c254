namespace ZalneZa.MobilityMonitoring
{
    #region Department
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.Serialization.DataContractAttribute(IsReference=true), global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="Department")]
    public partial class Department : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Department object.
        /// </summary>
        /// <param name="departmentId">Initial value of the DepartmentId property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static Department CreateDepartment(global::System.Guid departmentId, global::System.String name)
        {
            Department department = new Department();
            department.DepartmentId = departmentId;
            department.Name = name;
            return department;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid DepartmentId
        {
            get
            {
                return _DepartmentId;
            }
            set
            {
                if (_DepartmentId != value)
                {
                    OnDepartmentIdChanging(value);
                    ReportPropertyChanging("DepartmentId");
                    _DepartmentId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DepartmentId");
                    ReportPropertyChanged("DepartmentId");
                    OnDepartmentIdChanged();
                }
            }
        }
        private global::System.Guid _DepartmentId;
        partial void OnDepartmentIdChanging(global::System.Guid value);
        partial void OnDepartmentIdChanged();
    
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
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String ActiveDirectoryGroupName
        {
            get
            {
                return _ActiveDirectoryGroupName;
            }
            set
            {
                OnActiveDirectoryGroupNameChanging(value);
                ReportPropertyChanging("ActiveDirectoryGroupName");
                _ActiveDirectoryGroupName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "ActiveDirectoryGroupName");
                ReportPropertyChanged("ActiveDirectoryGroupName");
                OnActiveDirectoryGroupNameChanged();
            }
        }
        private global::System.String _ActiveDirectoryGroupName;
        partial void OnActiveDirectoryGroupNameChanging(global::System.String value);
        partial void OnActiveDirectoryGroupNameChanged();

        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_Patient_Department", "Patient")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Patient> Patients
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Patient>("MobilityMonitoringDataModel.FK_Patient_Department", "Patient");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Patient>("MobilityMonitoringDataModel.FK_Patient_Department", "Patient", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_DepartmentUser_Department", "DepartmentUser")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<DepartmentUser> DepartmentUsers
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DepartmentUser>("MobilityMonitoringDataModel.FK_DepartmentUser_Department", "DepartmentUser");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DepartmentUser>("MobilityMonitoringDataModel.FK_DepartmentUser_Department", "DepartmentUser", value);
                }
            }
        }

        #endregion

    }

    #endregion

}
