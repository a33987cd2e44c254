using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Text.RegularExpressions;
using ZalneZa.MobilityMonitoring;
using Xunit;

namespace MobilityMonitoring.Model.Tests
{
    /// <summary>The model metadata the data layer loads, checked without a database server.</summary>
    public class ModelMetadataTests
    {
        /// <summary>As MainWindow builds it from the SQL Server connection chosen at install.</summary>
        private static DataLayer CreateDataLayer()
        {
            string connectionString = DataLayer.CONNECTION_STRING_TEMPLATE.Replace(DataLayer.CONNECTION_STRING_PLACEHOLDER,
                @"Data Source=.\SQLEXPRESS;Initial Catalog=MobilityMonitoring;Integrated Security=True");
            return new DataLayer(connectionString);
        }

        /// <summary>The tables the raw SQL of the data layer names, by entity set.</summary>
        public static IEnumerable<object[]> EntitySets()
        {
            var tables = new Dictionary<string, string>
            {
                { "Clients", "Client" }, { "Comments", "Comment" }, { "CommunicationInterfaces", "CommunicationInterface" },
                { "CustomMonitoringEvents", "CustomMonitoringEvent" }, { "Departments", "Department" }, { "DepartmentUsers", "DepartmentUser" },
                { "Events", "Event" }, { "EventDefinitions", "EventDefinition" }, { "EventDefinitionSets", "EventDefinitionSet" },
                { "FileGroups", "FileGroup" }, { "LogEntries", "LogEntry" }, { "MobilityToleranceSettings", "MobilityToleranceSettings" },
                { "MonitoringDevices", "MonitoringDevice" }, { "MonitoringFiles", "MonitoringFile" }, { "MonitoringItems", "MonitoringItem" },
                { "Observations", "Observation" }, { "Patients", "Patient" }, { "SystemEventTypes", "SystemEventType" },
                { "Users", "User" }, { "WirelessServers", "WirelessServer" }, { "WirelessServerUpdates", "WirelessServerUpdate" },
                { "Settings", "Settings" }
            };
            return tables.Select(t => new object[] { t.Key, t.Value });
        }

        [Theory] // every data step: the context the program builds maps each entity set to its table
        [MemberData(nameof(EntitySets))]
        public void EntitySetIsReadFromItsTable(string entitySet, string table)
        {
            using (DataLayer dataLayer = CreateDataLayer())
            {
                var query = (ObjectQuery)typeof(MobilityMonitoringDataEntities).GetProperty(entitySet).GetValue(dataLayer.DataEntities);
                Assert.Contains("FROM [dbo].[" + table + "] AS", query.ToTraceString());
            }
        }

        [Fact] // install: CreateDatabase builds every table, key and relationship from the metadata
        public void DatabaseScriptCreatesAllTablesAndRelationships()
        {
            using (DataLayer dataLayer = CreateDataLayer())
            {
                string script = dataLayer.DataEntities.CreateDatabaseScript();

                Assert.Equal(22, Regex.Matches(script, "create table", RegexOptions.IgnoreCase).Count);
                Assert.Equal(25, Regex.Matches(script, "foreign key", RegexOptions.IgnoreCase).Count);
                Assert.Contains("[EventDefinitionSetNumber] [int] not null identity", script);
                Assert.Contains("[CommentText] [nchar](1024) not null", script);
            }
        }

        [Fact] // comments and departments: navigation over the model's relationships
        public void RelationshipsJoinPatientCommentAndDepartment()
        {
            using (DataLayer dataLayer = CreateDataLayer())
            {
                var department = new Department { DepartmentId = Guid.NewGuid(), Name = "Ward" };
                var patient = new Patient { PatientId = Guid.NewGuid(), Firstname = "A", Lastname = "B" };
                var comment = new Comment { CommentId = Guid.NewGuid(), CommentText = "text" };
                dataLayer.DataEntities.AddToDepartments(department);

                patient.Department = department;
                patient.Comments.Add(comment);

                Assert.Same(patient, department.Patients.Single());
                Assert.Equal(department.DepartmentId, patient.DepartmentId);
                Assert.Same(patient, comment.Patient);
                Assert.Equal(patient.PatientId, comment.PatientId);
            }
        }
    }
}
