/*
 * Entity Framework entity for an ObjectContext that links one department to one user. It holds its
 * own Guid key plus both foreign-key Guids, and exposes the linked Department and User through
 * named associations in the relationship manager. The factory assigns all three Guids through the
 * property setters, so the same change reporting runs as for any later edit. Navigation properties
 * keep no fields of their own, so their state lives in the entity's relationship tracking.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// IsReference on the data contract keeps object identity when serializing, so a Department or
    /// User reached twice in the graph is written once and referenced afterwards.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="DepartmentUser")]
    public class DepartmentUser : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DepartmentUser object.
        /// </summary>
        /// <param name="departmentUserId">Initial value of the DepartmentUserId property.</param>
        /// <param name="departmentId">Initial value of the DepartmentId property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        public static DepartmentUser CreateDepartmentUser(System.Guid departmentUserId, global::System.Guid departmentId, global::System.Guid userId)
        {
            // The instance starts detached from any context, so the change reports raised by the
            // following assignments only matter once it is attached.
            DepartmentUser departmentUser = new DepartmentUser();
            departmentUser.DepartmentUserId = departmentUserId;
            departmentUser.DepartmentId = departmentId;
            departmentUser.UserId = userId;
            return departmentUser;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid DepartmentUserId
        {
            get
            {
                return _DepartmentUserId;
            }
            set
            {
                // Comparing first means reassigning the current key value raises no changing or
                // changed notifications at all.
                if (_DepartmentUserId != value)
                {
                    ReportPropertyChanging("DepartmentUserId");
                    // The value passes through structural validation with the property name, and
                    // only then does the changed report follow, keeping the changing/changed pair
                    // around the actual write.
                    _DepartmentUserId = StructuralObject.SetValidValue(value, "DepartmentUserId");
                    ReportPropertyChanged("DepartmentUserId");
                }
            }
        }
        private global::System.Guid _DepartmentUserId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid DepartmentId
        {
            get
            {
                return _DepartmentId;
            }
            set
            {
                // Unlike the key setter there is no equality check, so assigning the same Guid
                // still reports a change and can mark DepartmentId as modified on an attached
                // entity.
                ReportPropertyChanging("DepartmentId");
                _DepartmentId = StructuralObject.SetValidValue(value, "DepartmentId");
                ReportPropertyChanged("DepartmentId");
            }
        }
        private global::System.Guid _DepartmentId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // Same pattern as DepartmentId: every assignment reports a change, even when the
                // Guid is unchanged.
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
            }
        }
        private global::System.Guid _UserId;

        #endregion


        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_DepartmentUser_Department", "Department")]
        public Department Department
        {
            get
            {
                // Value is null until a related Department is attached or loaded, so callers
                // should not assume it is populated just because DepartmentId is set.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Department>("MobilityMonitoringDataModel.FK_DepartmentUser_Department", "Department").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Department>("MobilityMonitoringDataModel.FK_DepartmentUser_Department", "Department").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Department> DepartmentReference
        {
            get
            {
                // Returns the reference object itself, which callers use to load the related
                // Department or to read or set its key without the full entity.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Department>("MobilityMonitoringDataModel.FK_DepartmentUser_Department", "Department");
            }
            set
            {
                // A null assignment is ignored, so a serializer that writes null here leaves the
                // existing reference in place rather than clearing it.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Department>("MobilityMonitoringDataModel.FK_DepartmentUser_Department", "Department", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_DepartmentUser_User", "User")]
        public User User
        {
            get
            {
                // Reads through the FK_DepartmentUser_User association. It yields null when no
                // User is attached or loaded, independently of the UserId value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_DepartmentUser_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_DepartmentUser_User", "User").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<User> UserReference
        {
            get
            {
                // Gives access to the underlying User reference, which is needed to load the User
                // or inspect its key.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("MobilityMonitoringDataModel.FK_DepartmentUser_User", "User");
            }
            set
            {
                // As with DepartmentReference, null is skipped, and only a non-null reference is
                // used to initialize the association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("MobilityMonitoringDataModel.FK_DepartmentUser_User", "User", value);
                }
            }
        }

        #endregion

    }
}
