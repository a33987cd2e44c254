/*
 * Defines two Entity Framework entity classes, User and WirelessServer, which the ObjectContext
 * change tracker and DataContract serialization both work with. Each class has a static factory
 * that sets every required scalar property through its setter, so new objects get the same
 * validation and change notifications as later edits. Every scalar setter runs the same steps in
 * the same order: a partial Changing hook, ReportPropertyChanging, validation through
 * StructuralObject.SetValidValue into a private backing field, ReportPropertyChanged, then a
 * partial Changed hook. Navigation properties have no fields of their own. They read and
 * initialise related collections through the entity's RelationshipManager, using relationship
 * names that must match the MobilityMonitoringDataModel model.
 */
namespace ZalneZa.MobilityMonitoring
{
    #region User
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.Serialization.DataContractAttribute(IsReference=true), global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="User")]
    public partial class User : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new User object.
        /// </summary>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="userName">Initial value of the UserName property.</param>
        /// <param name="password">Initial value of the Password property.</param>
        /// <param name="culture">Initial value of the Culture property.</param>
        /// <param name="isAdmin">Initial value of the IsAdmin property.</param>
        /// <param name="activated">Initial value of the Activated property.</param>
        /// <param name="displayTimeSpan">Initial value of the DisplayTimeSpan property.</param>
        /// <param name="displayStartHour">Initial value of the DisplayStartHour property.</param>
        /// <param name="clearUsbStickAfterImportDefault">Initial value of the ClearUsbStickAfterImportDefault property.</param>
        /// <param name="showSmallChangeOfPosition">Initial value of the ShowSmallChangeOfPosition property.</param>
        public static User CreateUser(global::System.Guid userId, global::System.String userName, global::System.String password, global::System.String culture, global::System.Boolean isAdmin, global::System.Boolean activated, global::System.Byte displayTimeSpan, global::System.Byte displayStartHour, global::System.Boolean clearUsbStickAfterImportDefault, global::System.Boolean showSmallChangeOfPosition)
        {
            // The factory builds the object through the public setters instead of writing the
            // backing fields, so each setter's null check runs here. A null userName, password or
            // culture makes the factory throw before it returns. InitialPdfSaveDirectory and
            // FromActiveDirectory are not parameters, so they keep their null defaults on every
            // User made here.
            User user = new User();
            // The key is assigned first and goes through the key setter's equality test. On a
            // fresh instance this only skips work when the argument already equals the field's
            // default.
            user.UserId = userId;
            user.UserName = userName;
            // Password goes through the same non-null rule as UserName. The factory and the setter
            // store the string exactly as given and do not transform it.
            user.Password = password;
            user.Culture = culture;
            user.IsAdmin = isAdmin;
            user.Activated = activated;
            // DisplayTimeSpan and DisplayStartHour are bytes, so the type alone limits them to 0
            // through 255. Neither the factory nor the setters narrow that range further.
            user.DisplayTimeSpan = displayTimeSpan;
            user.DisplayStartHour = displayStartHour;
            user.ClearUsbStickAfterImportDefault = clearUsbStickAfterImportDefault;
            user.ShowSmallChangeOfPosition = showSmallChangeOfPosition;
            // The returned object is detached from any context. Its property reports reach no
            // tracker until it is added or attached somewhere else.
            return user;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // Only the key setter compares before acting. Assigning the Guid it already holds
                // returns at once, with no hooks and no reports. Entity Framework refuses key
                // changes on an attached entity, so this test lets code re-assign an unchanged key
                // safely. A different Guid still goes on to ReportPropertyChanging.
                if (_UserId != value)
                {
                    // This is a partial hook. If no other part of the partial class implements it,
                    // the language drops the call. An implementation sees the incoming value while
                    // the field still holds the old one, and an exception thrown there stops the
                    // assignment before anything is reported.
                    OnUserIdChanging(value);
                    // The change is reported before the write so the tracker can capture the value
                    // about to be replaced. It must be paired with the ReportPropertyChanged call
                    // below, and the string must match the property name in the model.
                    ReportPropertyChanging("UserId");
                    // The Guid overload of SetValidValue has nothing to reject, so the value
                    // passes straight into the field.
                    _UserId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "UserId");
                    // The change is reported after the write so the tracker reads the new value.
                    // For an attached entity this is where the property becomes modified. Swapping
                    // this line with the write would record the old value as current.
                    ReportPropertyChanged("UserId");
                    // This hook runs last, when both the field and the tracker hold the new value.
                    // An implementation can react to the finished change but can no longer veto
                    // it.
                    OnUserIdChanged();
                }
            }
        }
        /// <summary>
        /// This is the only storage for the key. The getter reads it directly, and only the setter
        /// writes it, which keeps the tracker reports in step with the field.
        /// </summary>
        private global::System.Guid _UserId;
        /// <summary>
        /// These are declarations only. An implementing part may add logic, and partial methods
        /// like these must return void and carry no access modifier.
        /// </summary>
        partial void OnUserIdChanging(global::System.Guid value);
        partial void OnUserIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                // Unlike the key, this setter has no equality check. Assigning the same string
                // again runs both hooks and both reports, so the tracker hears about every
                // assignment, including repeated ones.
                OnUserNameChanging(value);
                ReportPropertyChanging("UserName");
                // The false argument marks the value as non-nullable, so SetValidValue throws on
                // null and _UserName keeps its previous content. By that point OnUserNameChanging
                // and ReportPropertyChanging have already run. Only null is refused; no length or
                // content rule applies here.
                _UserName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "UserName");
                ReportPropertyChanged("UserName");
                OnUserNameChanged();
            }
        }
        private global::System.String _UserName;
        partial void OnUserNameChanging(global::System.String value);
        partial void OnUserNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Password
        {
            get
            {
                return _Password;
            }
            set
            {
                OnPasswordChanging(value);
                ReportPropertyChanging("Password");
                // The same non-null rule applies as for UserName. Any other string, of any length,
                // is stored as given.
                _Password = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Password");
                ReportPropertyChanged("Password");
                OnPasswordChanged();
            }
        }
        private global::System.String _Password;
        partial void OnPasswordChanging(global::System.String value);
        partial void OnPasswordChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Culture
        {
            get
            {
                return _Culture;
            }
            set
            {
                OnCultureChanging(value);
                ReportPropertyChanging("Culture");
                // Only null is refused. The setter does not check that the text names a recognised
                // culture, so any other string is accepted and stored.
                _Culture = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Culture");
                ReportPropertyChanged("Culture");
                OnCultureChanged();
            }
        }
        private global::System.String _Culture;
        partial void OnCultureChanging(global::System.String value);
        partial void OnCultureChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsAdmin
        {
            get
            {
                return _IsAdmin;
            }
            set
            {
                OnIsAdminChanging(value);
                ReportPropertyChanging("IsAdmin");
                // The Boolean overload passes the value through unchanged. Writing false over
                // false still raises both reports, because only UserId and WirelessServerID
                // compare first.
                _IsAdmin = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "IsAdmin");
                ReportPropertyChanged("IsAdmin");
                OnIsAdminChanged();
            }
        }
        private global::System.Boolean _IsAdmin;
        partial void OnIsAdminChanging(global::System.Boolean value);
        partial void OnIsAdminChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean Activated
        {
            get
            {
                return _Activated;
            }
            set
            {
                OnActivatedChanging(value);
                ReportPropertyChanging("Activated");
                // The value passes through as given. As with IsAdmin, every assignment is reported
                // whether or not the value differs.
                _Activated = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Activated");
                ReportPropertyChanged("Activated");
                OnActivatedChanged();
            }
        }
        private global::System.Boolean _Activated;
        partial void OnActivatedChanging(global::System.Boolean value);
        partial void OnActivatedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte DisplayTimeSpan
        {
            get
            {
                return _DisplayTimeSpan;
            }
            set
            {
                OnDisplayTimeSpanChanging(value);
                ReportPropertyChanging("DisplayTimeSpan");
                // The byte passes through unchanged, for example 200 is stored as 200. No rule in
                // this class links this value to DisplayStartHour.
                _DisplayTimeSpan = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DisplayTimeSpan");
                ReportPropertyChanged("DisplayTimeSpan");
                OnDisplayTimeSpanChanged();
            }
        }
        private global::System.Byte _DisplayTimeSpan;
        partial void OnDisplayTimeSpanChanging(global::System.Byte value);
        partial void OnDisplayTimeSpanChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte DisplayStartHour
        {
            get
            {
                return _DisplayStartHour;
            }
            set
            {
                OnDisplayStartHourChanging(value);
                ReportPropertyChanging("DisplayStartHour");
                // Any byte is accepted, so a value such as 30 is stored as given. Nothing here
                // limits it below 255.
                _DisplayStartHour = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DisplayStartHour");
                ReportPropertyChanged("DisplayStartHour");
                OnDisplayStartHourChanged();
            }
        }
        private global::System.Byte _DisplayStartHour;
        partial void OnDisplayStartHourChanging(global::System.Byte value);
        partial void OnDisplayStartHourChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean ClearUsbStickAfterImportDefault
        {
            get
            {
                return _ClearUsbStickAfterImportDefault;
            }
            set
            {
                OnClearUsbStickAfterImportDefaultChanging(value);
                ReportPropertyChanging("ClearUsbStickAfterImportDefault");
                // The Boolean passes through with no check, and the factory always supplies it, so
                // it is never left unset on a User built through CreateUser.
                _ClearUsbStickAfterImportDefault = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ClearUsbStickAfterImportDefault");
                ReportPropertyChanged("ClearUsbStickAfterImportDefault");
                OnClearUsbStickAfterImportDefaultChanged();
            }
        }
        private global::System.Boolean _ClearUsbStickAfterImportDefault;
        partial void OnClearUsbStickAfterImportDefaultChanging(global::System.Boolean value);
        partial void OnClearUsbStickAfterImportDefaultChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean ShowSmallChangeOfPosition
        {
            get
            {
                return _ShowSmallChangeOfPosition;
            }
            set
            {
                OnShowSmallChangeOfPositionChanging(value);
                ReportPropertyChanging("ShowSmallChangeOfPosition");
                // This is the last required scalar of User. Like the other Booleans it is stored
                // without validation and reported on every assignment.
                _ShowSmallChangeOfPosition = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ShowSmallChangeOfPosition");
                ReportPropertyChanged("ShowSmallChangeOfPosition");
                OnShowSmallChangeOfPositionChanged();
            }
        }
        private global::System.Boolean _ShowSmallChangeOfPosition;
        partial void OnShowSmallChangeOfPositionChanging(global::System.Boolean value);
        partial void OnShowSmallChangeOfPositionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String InitialPdfSaveDirectory
        {
            get
            {
                return _InitialPdfSaveDirectory;
            }
            set
            {
                OnInitialPdfSaveDirectoryChanging(value);
                ReportPropertyChanging("InitialPdfSaveDirectory");
                // The true argument marks this string as nullable, so null is accepted and stored.
                // It is the only string property of User that the factory leaves unset, so a new
                // User starts with null here.
                _InitialPdfSaveDirectory = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "InitialPdfSaveDirectory");
                ReportPropertyChanged("InitialPdfSaveDirectory");
                OnInitialPdfSaveDirectoryChanged();
            }
        }
        private global::System.String _InitialPdfSaveDirectory;
        partial void OnInitialPdfSaveDirectoryChanging(global::System.String value);
        partial void OnInitialPdfSaveDirectoryChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Boolean> FromActiveDirectory
        {
            get
            {
                return _FromActiveDirectory;
            }
            set
            {
                OnFromActiveDirectoryChanging(value);
                ReportPropertyChanging("FromActiveDirectory");
                // As a nullable Boolean this holds three states: true, false and null.
                // SetValidValue passes each one through, and the factory never sets it, so new
                // instances hold null.
                _FromActiveDirectory = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "FromActiveDirectory");
                ReportPropertyChanged("FromActiveDirectory");
                OnFromActiveDirectoryChanged();
            }
        }
        private global::System.Nullable<global::System.Boolean> _FromActiveDirectory;
        partial void OnFromActiveDirectoryChanging(global::System.Nullable<global::System.Boolean> value);
        partial void OnFromActiveDirectoryChanged();

        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_Comment_User", "Comment")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Comment> Comments
        {
            get
            {
                // This returns the collection the RelationshipManager keeps for the
                // FK_Comment_User relationship at its Comment end, creating it on first access.
                // XmlIgnore and SoapIgnore keep it out of XML and SOAP output, while DataMember
                // includes it in DataContract serialization, where IsReference=true lets the cycle
                // from User to Comment and back be written once.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Comment>("MobilityMonitoringDataModel.FK_Comment_User", "Comment");
            }
            set
            {
                // Assigning null is ignored, so a collection cannot be cleared or detached this
                // way; items have to be removed individually. A non-null value goes to
                // InitializeRelatedCollection, which binds it to this entity under the same
                // relationship name the getter uses.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Comment>("MobilityMonitoringDataModel.FK_Comment_User", "Comment", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_CustomMonitoringEvent_User", "CustomMonitoringEvent")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<CustomMonitoringEvent> CustomMonitoringEvents
        {
            get
            {
                // The relationship and end names here must match both the model and the setter's
                // strings below. A mismatch in either place breaks the lookup for
                // CustomMonitoringEvents only.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CustomMonitoringEvent>("MobilityMonitoringDataModel.FK_CustomMonitoringEvent_User", "CustomMonitoringEvent");
            }
            set
            {
                // Null is ignored here as in the other navigation setters. DataContract
                // deserialization can assign a populated collection through this path because the
                // property carries DataMember.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CustomMonitoringEvent>("MobilityMonitoringDataModel.FK_CustomMonitoringEvent_User", "CustomMonitoringEvent", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_DepartmentUser_User", "DepartmentUser")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<DepartmentUser> DepartmentUsers
        {
            get
            {
                // This returns the DepartmentUser collection for this user. Adding or removing
                // items through it changes the relationship in the tracker, not a list owned by
                // User itself.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DepartmentUser>("MobilityMonitoringDataModel.FK_DepartmentUser_User", "DepartmentUser");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DepartmentUser>("MobilityMonitoringDataModel.FK_DepartmentUser_User", "DepartmentUser", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Event__UserID__0A9D95DB", "Event")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Event> Events
        {
            get
            {
                // The relationship name includes a generated constraint suffix. It has to be
                // copied exactly, and the getter and setter must use the identical string.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Event>("MobilityMonitoringDataModel.FK__Event__UserID__0A9D95DB", "Event");
            }
            set
            {
                // A non-null collection is initialised under the same suffixed relationship name
                // as the getter. Null is ignored.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Event>("MobilityMonitoringDataModel.FK__Event__UserID__0A9D95DB", "Event", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_LogEntry_User", "LogEntry")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<LogEntry> LogEntries
        {
            get
            {
                // This works like the other collection getters, but for LogEntry objects under
                // FK_LogEntry_User. The relationship name and the end name must both match the
                // model.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<LogEntry>("MobilityMonitoringDataModel.FK_LogEntry_User", "LogEntry");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<LogEntry>("MobilityMonitoringDataModel.FK_LogEntry_User", "LogEntry", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_User", "MonitoringFile")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<MonitoringFile> MonitoringFiles
        {
            get
            {
                // This returns the MonitoringFile collection under FK_MonitoringFile_User. Each
                // call asks the RelationshipManager again instead of caching the collection in a
                // field.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringFile_User", "MonitoringFile");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringFile_User", "MonitoringFile", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK__Observati__UserI__65370702", "Observation")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Observation> Observations
        {
            get
            {
                // Like the Event relationship, this name carries a generated suffix and a
                // shortened table and column part. It must be kept exactly as written in both
                // accessors.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Observation>("MobilityMonitoringDataModel.FK__Observati__UserI__65370702", "Observation");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Observation>("MobilityMonitoringDataModel.FK__Observati__UserI__65370702", "Observation", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_Patient_EditedBy", "Patient")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Patient> Patients
        {
            get
            {
                // This collection is bound to the FK_Patient_EditedBy association, whose name does
                // not contain User. Renaming that association in the model means changing both
                // strings in this property.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Patient>("MobilityMonitoringDataModel.FK_Patient_EditedBy", "Patient");
            }
            set
            {
                // Null is ignored. A non-null collection is bound under FK_Patient_EditedBy, the
                // same association the getter reads.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Patient>("MobilityMonitoringDataModel.FK_Patient_EditedBy", "Patient", value);
                }
            }
        }

        #endregion

    }

    #endregion

    #region WirelessServer
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.Serialization.DataContractAttribute(IsReference=true), global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="WirelessServer")]
    public partial class WirelessServer : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new WirelessServer object.
        /// </summary>
        /// <param name="wirelessServerID">Initial value of the WirelessServerID property.</param>
        /// <param name="version">Initial value of the Version property.</param>
        /// <param name="buildVersion">Initial value of the BuildVersion property.</param>
        /// <param name="serverDBVersion">Initial value of the ServerDBVersion property.</param>
        /// <param name="endpoint">Initial value of the Endpoint property.</param>
        /// <param name="buildType">Initial value of the BuildType property.</param>
        /// <param name="startTime">Initial value of the StartTime property.</param>
        /// <param name="heartbeat">Initial value of the Heartbeat property.</param>
        public static WirelessServer CreateWirelessServer(global::System.Guid wirelessServerID, global::System.String version, global::System.String buildVersion, global::System.Int32 serverDBVersion, global::System.String endpoint, global::System.String buildType, global::System.DateTime startTime, global::System.DateTime heartbeat)
        {
            // Every scalar property of WirelessServer is a parameter, so unlike User no property
            // is left at its default. A null version, buildVersion, endpoint or buildType makes
            // the factory throw from the matching setter.
            WirelessServer wirelessServer = new WirelessServer();
            // The key is set first through the comparing setter, the same way as UserId in User.
            wirelessServer.WirelessServerID = wirelessServerID;
            wirelessServer.Version = version;
            wirelessServer.BuildVersion = buildVersion;
            wirelessServer.ServerDBVersion = serverDBVersion;
            wirelessServer.Endpoint = endpoint;
            wirelessServer.BuildType = buildType;
            wirelessServer.StartTime = startTime;
            wirelessServer.Heartbeat = heartbeat;
            return wirelessServer;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid WirelessServerID
        {
            get
            {
                return _WirelessServerID;
            }
            set
            {
                // This works like UserId in User. Re-assigning the current Guid returns without
                // hooks or reports, while a different Guid goes on to the change reports.
                if (_WirelessServerID != value)
                {
                    OnWirelessServerIDChanging(value);
                    ReportPropertyChanging("WirelessServerID");
                    // The Guid overload does no validation and stores the value unchanged.
                    _WirelessServerID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "WirelessServerID");
                    ReportPropertyChanged("WirelessServerID");
                    OnWirelessServerIDChanged();
                }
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
        public global::System.String Version
        {
            get
            {
                return _Version;
            }
            set
            {
                OnVersionChanging(value);
                ReportPropertyChanging("Version");
                // Only null is refused. Nothing here parses the string as a version number, so any
                // non-null text is stored as given.
                _Version = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Version");
                ReportPropertyChanged("Version");
                OnVersionChanged();
            }
        }
        private global::System.String _Version;
        partial void OnVersionChanging(global::System.String value);
        partial void OnVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String BuildVersion
        {
            get
            {
                return _BuildVersion;
            }
            set
            {
                OnBuildVersionChanging(value);
                ReportPropertyChanging("BuildVersion");
                // This follows the same non-null string rule as Version. The two values are stored
                // independently, with no check that they agree.
                _BuildVersion = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "BuildVersion");
                ReportPropertyChanged("BuildVersion");
                OnBuildVersionChanged();
            }
        }
        private global::System.String _BuildVersion;
        partial void OnBuildVersionChanging(global::System.String value);
        partial void OnBuildVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 ServerDBVersion
        {
            get
            {
                return _ServerDBVersion;
            }
            set
            {
                OnServerDBVersionChanging(value);
                ReportPropertyChanging("ServerDBVersion");
                // The Int32 overload passes any value through, including negative numbers. The
                // setter does not compare the new value with the old one.
                _ServerDBVersion = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ServerDBVersion");
                ReportPropertyChanged("ServerDBVersion");
                OnServerDBVersionChanged();
            }
        }
        private global::System.Int32 _ServerDBVersion;
        partial void OnServerDBVersionChanging(global::System.Int32 value);
        partial void OnServerDBVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Endpoint
        {
            get
            {
                return _Endpoint;
            }
            set
            {
                OnEndpointChanging(value);
                ReportPropertyChanging("Endpoint");
                // Only null is rejected. The setter checks no address or URI format, so any
                // non-null text is stored.
                _Endpoint = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "Endpoint");
                ReportPropertyChanged("Endpoint");
                OnEndpointChanged();
            }
        }
        private global::System.String _Endpoint;
        partial void OnEndpointChanging(global::System.String value);
        partial void OnEndpointChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String BuildType
        {
            get
            {
                return _BuildType;
            }
            set
            {
                OnBuildTypeChanging(value);
                ReportPropertyChanging("BuildType");
                // This is the fourth required string of WirelessServer. It follows the same rule:
                // null throws after the Changing hook and report, and any other text is stored as
                // given.
                _BuildType = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "BuildType");
                ReportPropertyChanged("BuildType");
                OnBuildTypeChanged();
            }
        }
        private global::System.String _BuildType;
        partial void OnBuildTypeChanging(global::System.String value);
        partial void OnBuildTypeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                OnStartTimeChanging(value);
                ReportPropertyChanging("StartTime");
                // The DateTime passes through unchanged. The setter does not convert between local
                // and UTC time, so whatever Kind the caller supplies is stored.
                _StartTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "StartTime");
                ReportPropertyChanged("StartTime");
                OnStartTimeChanged();
            }
        }
        private global::System.DateTime _StartTime;
        partial void OnStartTimeChanging(global::System.DateTime value);
        partial void OnStartTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime Heartbeat
        {
            get
            {
                return _Heartbeat;
            }
            set
            {
                OnHeartbeatChanging(value);
                ReportPropertyChanging("Heartbeat");
                // No rule here ties this value to StartTime, so a Heartbeat earlier than StartTime
                // is accepted. Writing the same instant again still raises both reports, because
                // this setter does not compare values.
                _Heartbeat = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "Heartbeat");
                ReportPropertyChanged("Heartbeat");
                OnHeartbeatChanged();
            }
        }
        private global::System.DateTime _Heartbeat;
        partial void OnHeartbeatChanging(global::System.DateTime value);
        partial void OnHeartbeatChanged();

        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_CommunicationInterface_WirelessServer", "CommunicationInterface")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<CommunicationInterface> CommunicationInterfaces
        {
            get
            {
                // This returns the CommunicationInterface collection for this server under
                // FK_CommunicationInterface_WirelessServer. It is the only navigation property of
                // WirelessServer and is serialized the same way as the User collections.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CommunicationInterface>("MobilityMonitoringDataModel.FK_CommunicationInterface_WirelessServer", "CommunicationInterface");
            }
            set
            {
                // Null is ignored here too, so the collection can only be replaced with a non-null
                // instance. InitializeRelatedCollection binds it to this server under the same
                // relationship name as the getter.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CommunicationInterface>("MobilityMonitoringDataModel.FK_CommunicationInterface_WirelessServer", "CommunicationInterface", value);
                }
            }
        }

        #endregion

    }

    #endregion

}
