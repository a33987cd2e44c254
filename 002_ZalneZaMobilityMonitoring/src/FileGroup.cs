/*
 * Defines an Entity Framework entity for a group of files belonging to one monitoring device,
 * built on EntityObject. The factory method fills the key, the counter and the device id through
 * the property setters. Each scalar setter wraps its write in a ReportPropertyChanging and
 * ReportPropertyChanged pair, so the context's change tracker sees the old and new values. The
 * navigation properties keep no fields of their own. They read and write through the
 * RelationshipManager, using the relationship names FK_FileGroup_MonitoringDevice and
 * FK_MonitoringFile_FileGroup.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalneZa.MobilityMonitoring
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MobilityMonitoringDataModel", Name="FileGroup")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class FileGroup : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new FileGroup object.
        /// </summary>
        /// <param name="fileGroupId">Initial value of the FileGroupId property.</param>
        /// <param name="fileGroupCounter">Initial value of the FileGroupCounter property.</param>
        /// <param name="monitoringDeviceId">Initial value of the MonitoringDeviceId property.</param>
        public static FileGroup CreateFileGroup(global::System.Guid fileGroupId, global::System.Int32 fileGroupCounter, global::System.Guid monitoringDeviceId)
        {
            // The factory sets only the three non-nullable scalars. The device reference and the
            // file collection stay empty until they are assigned or loaded.
            FileGroup fileGroup = new FileGroup();
            fileGroup.FileGroupId = fileGroupId;
            fileGroup.FileGroupCounter = fileGroupCounter;
            fileGroup.MonitoringDeviceId = monitoringDeviceId;
            return fileGroup;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid FileGroupId
        {
            get
            {
                return _FileGroupId;
            }
            set
            {
                // Only the key setter has this equality check, so assigning the same Guid again
                // raises no change events for the key.
                if (_FileGroupId != value)
                {
                    // The changing notice must come before the field write and the changed notice
                    // after it, so the tracker can capture the value on both sides of the change.
                    ReportPropertyChanging("FileGroupId");
                    // For a non-nullable Guid, SetValidValue hands the value back unchanged before
                    // it is stored.
                    _FileGroupId = StructuralObject.SetValidValue(value, "FileGroupId");
                    ReportPropertyChanged("FileGroupId");
                }
            }
        }
        private global::System.Guid _FileGroupId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 FileGroupCounter
        {
            get
            {
                return _FileGroupCounter;
            }
            set
            {
                // This setter has no equality check, so even assigning the current value raises
                // both notifications for FileGroupCounter.
                ReportPropertyChanging("FileGroupCounter");
                _FileGroupCounter = StructuralObject.SetValidValue(value, "FileGroupCounter");
                ReportPropertyChanged("FileGroupCounter");
            }
        }
        private global::System.Int32 _FileGroupCounter;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MonitoringDeviceId
        {
            get
            {
                return _MonitoringDeviceId;
            }
            set
            {
                // Writing this id updates only the scalar field. The MonitoringDevice navigation
                // property below reads its value through the relationship manager instead of from
                // this field.
                ReportPropertyChanging("MonitoringDeviceId");
                _MonitoringDeviceId = StructuralObject.SetValidValue(value, "MonitoringDeviceId");
                ReportPropertyChanged("MonitoringDeviceId");
            }
        }
        private global::System.Guid _MonitoringDeviceId;


        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_FileGroup_MonitoringDevice", "MonitoringDevice")]
        public global::ZalneZa.MobilityMonitoring.MonitoringDevice MonitoringDevice
        {
            get
            {
                // Reads the single related device from the relationship end named
                // MonitoringDevice. Value is null when no device is loaded or assigned.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ZalneZa.MobilityMonitoring.MonitoringDevice>("MobilityMonitoringDataModel.FK_FileGroup_MonitoringDevice", "MonitoringDevice").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ZalneZa.MobilityMonitoring.MonitoringDevice>("MobilityMonitoringDataModel.FK_FileGroup_MonitoringDevice", "MonitoringDevice").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<global::ZalneZa.MobilityMonitoring.MonitoringDevice> MonitoringDeviceReference
        {
            get
            {
                // Returns the EntityReference object itself rather than the device, so callers can
                // work with the relationship directly. Browsable(false) hides this property from
                // designer property lists.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ZalneZa.MobilityMonitoring.MonitoringDevice>("MobilityMonitoringDataModel.FK_FileGroup_MonitoringDevice", "MonitoringDevice");
            }
            set
            {
                // A null assignment is ignored, so the current reference is kept. Only a non-null
                // reference is passed on to InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ZalneZa.MobilityMonitoring.MonitoringDevice>("MobilityMonitoringDataModel.FK_FileGroup_MonitoringDevice", "MonitoringDevice", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MobilityMonitoringDataModel", "FK_MonitoringFile_FileGroup", "MonitoringFile")]
        public EntityCollection<global::ZalneZa.MobilityMonitoring.MonitoringFile> MonitoringFiles
        {
            get
            {
                // Each get asks the relationship manager for the collection at the MonitoringFile
                // end of FK_MonitoringFile_FileGroup. The files live in that collection, not in a
                // field of this class.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ZalneZa.MobilityMonitoring.MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringFile_FileGroup", "MonitoringFile");
            }
            set
            {
                // As with the reference setter, null is ignored here, and any non-null collection
                // is handed to InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ZalneZa.MobilityMonitoring.MonitoringFile>("MobilityMonitoringDataModel.FK_MonitoringFile_FileGroup", "MonitoringFile", value);
                }
            }
        }
    
        #endregion
    
    }

    #endregion

}
