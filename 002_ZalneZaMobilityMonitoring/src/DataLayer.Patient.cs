using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Returns all entries in the table 'Patient'.
        /// </summary>
        public List<Patient> ActivePatients
        {
            // Patients with a null, empty or whitespace last name are moved to the end, keeping
            // their relative order from the database sort.
            get
            {
                IOrderedQueryable<Patient> patients = DataEntities.Patients
                    .OrderBy(c => c.Lastname)
                    .ThenBy(c => c.Firstname);
                List<Patient> retVal = patients.ToList();
                //Short: Patients without a last name will be put to the end of the list.
                List<Patient> patientsWhithoutLastName = retVal.Where(c => string.IsNullOrWhiteSpace(c.Lastname)).ToList();
                foreach (Patient patientWhithoutLastName in patientsWhithoutLastName)
                    retVal.Remove(patientWhithoutLastName);
                foreach (Patient patientWhithoutLastName in patientsWhithoutLastName)
                    retVal.Add(patientWhithoutLastName);
                return retVal;
            }
        }

        public List<Patient> PatientsWithoutSamples
        {
            get
            {
                // Only patients whose last name is not the empty string; the result is not checked
                // against sample data.
                IOrderedQueryable<Patient> patients = DataEntities.Patients
                    .Where(c => c.Lastname != String.Empty)
                    .OrderBy(c => c.Lastname)
                    .ThenBy(c => c.Firstname);

                return patients.ToList();
            }
        }

        /// <summary>
        /// Returns all patients from the database, that are accessable from those departments where `userId` is part of.
        /// </summary>
        public List<Patient> GetPatientsAccessableByUserDepartments(Guid userId)
        {

            // Computed but not used in the query.
            DateTime monitoringEndedLatest = DateTime.Now.Subtract(new TimeSpan(Configuration.DaysThatMakeDataOld, 0, 0, 0));

            // A patient is included when his department is one the user is a member of through
            // DepartmentUser.
            IOrderedQueryable<Patient> patients = DataEntities.Patients
            .Where(p => DataEntities.Departments.Any(d => d.DepartmentId == p.DepartmentId && DataEntities.DepartmentUsers.Where(du => du.UserId == userId).Select(du => du.Department).Any(b => b.DepartmentId == p.DepartmentId)))
            .OrderBy(c => c.Lastname)
            .ThenBy(c => c.Firstname);

            List<Patient> retVal = patients.ToList();
            //Short: Sample patients are shown at the end of the list.
            List<Patient> samplePatients = retVal.Where(c => c.DepartmentId == Configuration.SAMPLE_DEPARTMENT_ID).ToList();
            foreach (Patient patient in samplePatients)
                retVal.Remove(patient);
            foreach (Patient patient in samplePatients)
                retVal.Add(patient);
            return retVal;
        }

        /// <summary>
        /// Returns all patients that are assigned to the specified user via his department and have data and are not discharged.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<Patient> GetPatientsWithDataAndNotDischargedAccessableByUserDepartments(Guid userId, DateTime withDataNotOlderThan, DateTime withDataNotNewerThan)
        {
            // Clamps to the lowest datetime SQL Server accepts, so DateTime.MinValue can be passed
            // without an overflow when the parameter is sent.
            if (withDataNotOlderThan < SqlDateTime.MinValue.Value)
                withDataNotOlderThan = SqlDateTime.MinValue.Value;

            // Placeholders: {0} user, {1} lower bound, {2} upper bound, {3} sample department, {4}
            // deleted state. A patient qualifies when not discharged before today, has an
            // undeleted file that ended at or after {1}, has none that ended after {2}, and is not
            // a sample patient.
            string sql = "";
            // Distinct removes duplicates that occur when several rows in the join match the same
            // patient.
            sql += "select distinct p.* from Patient p" + Environment.NewLine;
            sql += "join Department d on p.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join DepartmentUser du on du.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join [User] u on u.UserId = du.UserId" + Environment.NewLine;
            sql += "where u.UserId = {0}" + Environment.NewLine;
            sql += "    and(p.DischargeDate >= CONVERT(date, getdate()) or p.DischargeDate is null)" + Environment.NewLine;
            sql += "    and exists(select top 1 f.* from[dbo].[MonitoringFile] f" + Environment.NewLine;
            sql += "        where f.PatientId = p.PatientId" + Environment.NewLine;
            sql += "            and f.MonitoringEndedAt >= {1}" + Environment.NewLine;
            sql += "            and f.FileState <> {4}" + Environment.NewLine;
            sql += "            order by f.MonitoringEndedAt desc)" + Environment.NewLine;
            sql += "    and not exists(select top 1 f.* from[dbo].[MonitoringFile] f" + Environment.NewLine;
            sql += "        where f.PatientId = p.PatientId" + Environment.NewLine;
            sql += "            and f.MonitoringEndedAt > {2}" + Environment.NewLine;
            sql += "            and f.FileState <> {4}" + Environment.NewLine;
            sql += "            order by f.MonitoringEndedAt desc)" + Environment.NewLine;
            sql += "    and p.DepartmentId <> {3}" + Environment.NewLine;
            sql += "order by p.Lastname, p.Firstname;";
            return DataEntities.ExecuteStoreQuery<Patient>(sql, "Patients", MergeOption.AppendOnly, userId, withDataNotOlderThan, withDataNotNewerThan, Configuration.SAMPLE_DEPARTMENT_ID, MonitoringFileState.Deleted);
        }

        /// <summary>
        /// Returns all discharged patients that are assigned to the specified user via his department.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<Patient> GetPatientsDischargedAccessableByUserDepartments(Guid userId)
        {
            string sql = "";
            sql += "select p.* from Patient p" + Environment.NewLine;
            sql += "join Department d on p.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join DepartmentUser du on du.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join[User] u on u.UserId = du.UserId" + Environment.NewLine;
            sql += "where u.UserId = @userId" + Environment.NewLine;
            // Discharged means a discharge date before today's date on the server; patients with
            // no discharge date are not returned.
            sql += "    and p.DischargeDate < CONVERT(date, getdate())" + Environment.NewLine;
            sql += "order by p.Lastname, p.Firstname;";
            return DataEntities.ExecuteStoreQuery<Patient>(sql, "Patients", MergeOption.AppendOnly, new SqlParameter("userId", userId));
        }

        /// <summary>
        /// Returns all patients that are assigned to the specified user via his department but have no data.
        /// </summary>
        public IEnumerable<Patient> GetPatientsWithoutDataButNotDischargedAccessableByUserDepartments(Guid userId)
        {
            string sql = "";
            sql += "select p.* from Patient p" + Environment.NewLine;
            sql += "join Department d on p.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join DepartmentUser du on du.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join[User] u on u.UserId = du.UserId" + Environment.NewLine;
            sql += "where u.UserId = @userId" + Environment.NewLine;
            sql += "    and(p.DischargeDate >= CONVERT(date, getdate()) or p.DischargeDate is null)" + Environment.NewLine;
            sql += "    and(not exists(select top 1 f.* from[dbo].[MonitoringFile] f" + Environment.NewLine;
            // The deleted state is written as the literal 4 here instead of a parameter, so it
            // must match the value of MonitoringFileState.Deleted.
            sql += "        where f.PatientId = p.PatientId and f.FileState <> 4))" + Environment.NewLine;
            sql += "    and p.DepartmentId <> @sampleDepartment" + Environment.NewLine;
            sql += "order by p.Lastname, p.Firstname;"+Environment.NewLine;
            return DataEntities.ExecuteStoreQuery<Patient>(sql, "Patients", MergeOption.AppendOnly, new SqlParameter("userId", userId), new SqlParameter("sampleDepartment", Configuration.SAMPLE_DEPARTMENT_ID));
        }


        /// <summary>
        /// Returns all sample patients that are assigned to the specified user via his department.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<Patient> GetSamplePatients(Guid userId)
        {
            string sql = "";
            sql += "select p.* from Patient p" + Environment.NewLine;
            sql += "join Department d on p.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join DepartmentUser du on du.DepartmentId = d.DepartmentId" + Environment.NewLine;
            sql += "join[User] u on u.UserId = du.UserId" + Environment.NewLine;
            sql += "where u.UserId = @userId" + Environment.NewLine;
            sql += "    and(p.DepartmentId = @sampleDepartment)";
            return DataEntities.ExecuteStoreQuery<Patient>(sql, "Patients", MergeOption.AppendOnly, new SqlParameter("userId", userId), new SqlParameter("sampleDepartment", Configuration.SAMPLE_DEPARTMENT_ID));
        }


        /// <summary>
        /// Returns true if the given patientId exists as primary key in Patient <b>[Could be deprecated, use the datbase manager functions instead...]</b>.
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public bool PatientExists(Guid patientId)
        {
            return DataEntities.Patients.Where(c => c.PatientId == patientId).Any();
        }

        /// <summary>
        /// Returns the patient with the given <paramref name="patientId"/>.
        /// </summary>
        public Patient GetPatientByPatientId(Guid patientId)
        {
            // Throws when no patient with this id exists, because First is used.
            string sql = "SELECT TOP 1 * from Patient WHERE PatientId = {0}";
            return DataEntities.ExecuteStoreQuery<Patient>(sql, "Patients", MergeOption.AppendOnly, patientId).First();
        }

        /// <summary>
        /// Deletes the given patient together with his custom monitoring events, comments and tolerance settings.
        /// His monitoring files are marked as deleted and unlinked from him.
        /// </summary>
        public void DeletePatient(Patient patientToDelete)
        {
            //Create an enclosing transaction.
            DbTransaction transaction = BeginTransaction(IsolationLevel.Snapshot);
            // Dependent rows are deleted before the patient row so that the patient delete does
            // not fail on references to it. Files are kept but marked as deleted and unlinked, so
            // DeleteOutdatedMonitoringFiles can remove them later.
            try
            {
                string sqlDeleteEvents = "DELETE FROM CustomMonitoringEvent WHERE PatientId = {0}";
                DataEntities.ExecuteStoreCommand(sqlDeleteEvents, patientToDelete.PatientId);
                string sqlDeleteComments = "DELETE FROM Comment WHERE PatientId = {0}";
                DataEntities.ExecuteStoreCommand(sqlDeleteComments, patientToDelete.PatientId);
                string sqlDeleteToleranceSettings = "DELETE FROM MobilityToleranceSettings WHERE PatientId = {0}";
                DataEntities.ExecuteStoreCommand(sqlDeleteToleranceSettings, patientToDelete.PatientId);
                string sqlSelectFiles = "SELECT * FROM MonitoringFile WHERE PatientId = {0}";
                // The results are read while update commands run on the same connection, which
                // relies on multiple active result sets.
                ObjectResult<MonitoringFile> monitoringFiles = DataEntities.ExecuteStoreQuery<MonitoringFile>(sqlSelectFiles, patientToDelete.PatientId);
                foreach (MonitoringFile monitoringFile in monitoringFiles)
                {
                    string sqlUpdateFile = "UPDATE MonitoringFile SET FileState = {0}, PatientId = NULL WHERE MonitoringFileId = {1}";
                    DataEntities.ExecuteStoreCommand(sqlUpdateFile, MonitoringFileState.Deleted, monitoringFile.MonitoringFileId);
                }
                string sqlDeletePatient = "DELETE FROM Patient WHERE PatientId = {0}";
                DataEntities.ExecuteStoreCommand(sqlDeletePatient, patientToDelete.PatientId);
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                DataEntities.AcceptAllChanges();
                throw;
            }
        }

        
        /// <param name="lastname"></param>
        /// <param name="firstname"></param>
        /// <param name="patienIdToIgnore"></param>
        /// <returns>True, if no other patient in the database has the same combination of first and lastname as the given patient.</returns>
        public bool IsPatientNameUnique(string lastname, string firstname, Guid patienIdToIgnore)
        {
            // A patient with neither a last name nor a first name counts as unique, so several
            // unnamed patients are allowed.
            if (string.IsNullOrWhiteSpace(lastname) && string.IsNullOrWhiteSpace(firstname))
            {
                return true;
            }
            else
            {
                // Both names must match to count as a duplicate; a null for one name against a
                // stored value does not match.
                IQueryable<Patient> patients = DataEntities.Patients
                       .Where(c => c.Lastname.Equals(lastname, StringComparison.OrdinalIgnoreCase) && c.Firstname.Equals(firstname, StringComparison.OrdinalIgnoreCase) && c.PatientId != patienIdToIgnore);

                return !patients.Any();
            }
        }

        /// <summary>
        /// Returns true if no other patient exists in database who has the same PatienNumber as the given patient.
        /// </summary>
        /// <param name="patientNumber"></param>
        /// <param name="patienIdToIgnore"></param>
        /// <returns></returns>
        public bool IsPatientNumberUnique(string patientNumber, Guid patienIdToIgnore)
        {
            // A blank patient number counts as unique, so many patients may have no number.
            if(string.IsNullOrWhiteSpace(patientNumber))
            {
                return true;
            }

            IQueryable<Patient> patients = DataEntities.Patients
                .Where(c => c.PatientNumber.Equals(patientNumber, StringComparison.OrdinalIgnoreCase) && c.PatientId != patienIdToIgnore);

            return !patients.Any();
        }
    }
}
