using System;
using System.Collections.Generic;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// Builds once the patient list of the import and assignment combo boxes: the "new patient"
    /// entry (Guid.Empty), optionally the "?" entry and the "different patients" entry, then the
    /// active patients of the logged-in user's departments. Set Instance to null to rebuild it.
    /// </summary>
    public class PreDefinitionsComboBoxHelper
    {
        public static Guid QuestionMarkId = new Guid("0b6f1c2e-3d54-4a8e-9f10-7e21c4a5d3b1");
        public static Guid DiffrentPatientSignId = new Guid("5c9a7d41-8e02-4b6f-a3d7-19f0e2b84c62");

        public static bool AddQuestionMarks = false;
        public static bool AddDiffrentsPatientSign = false;

        private static PreDefinitionsComboBoxHelper instance;

        public static PreDefinitionsComboBoxHelper Instance
        {
            get
            {
                if (instance == null)
                    instance = new PreDefinitionsComboBoxHelper();
                return instance;
            }
            set { instance = value; }
        }

        public List<Patient> ActivePatients { get; private set; }

        public PreDefinitionsComboBoxHelper()
        {
            ActivePatients = new List<Patient>();
            ActivePatients.Add(new Patient { PatientId = Guid.Empty, Firstname = StringLib.ImportMonitoringFilesWindowComboBoxNewUserItem, Lastname = string.Empty });
            if (AddQuestionMarks)
                ActivePatients.Add(new Patient { PatientId = QuestionMarkId, Firstname = "?", Lastname = string.Empty });
            if (AddDiffrentsPatientSign)
                ActivePatients.Add(new Patient { PatientId = DiffrentPatientSignId, Firstname = "...", Lastname = string.Empty });

            using (DataLayer dal = new DataLayer())
            {
                ActivePatients.AddRange(dal.GetPatientsAccessableByUserDepartments(Configuration.CurrentlyLoggedInUserId).Where(c => c.Active()));
            }
        }
    }
}
