using System;
using System.Linq;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Checks whether the database already includes the demo database.
        /// </summary>
        public bool DoesSampleDataAlreadyExist()
        {
            IQueryable<Patient> sampleTestPaitents = DataEntities.Patients
                  .Where(c => c.DepartmentId == Configuration.SAMPLE_DEPARTMENT_ID);
            if (sampleTestPaitents.Any()) return true;
            return false;
        }

        /// <summary>
        /// Checks wether a wireless server update with the given version, build type and source version was already added.
        /// </summary>
        public bool DoesWirelessServerUpdatealreadyExist(String version, String buildType, String updateFromVersion)
        {
            IQueryable<WirelessServerUpdate> result = DataEntities.WirelessServerUpdates.Where(c => c.Version == version && c.BuildType == buildType && c.UpdateFromVersion == updateFromVersion);
            return result.Any();
        }


        /// <summary>
        /// Adds a wireless server update object to the database containing the looked for msi and matchin signature.
        /// </summary>
        public void AddWirelessServerUpdate(String version, String buildType, String updateFromVersion, Byte[] msiData, Byte[] signatureData)
        {
            // The timestamp is stored in UTC. Duplicates are not checked here; callers use
            // DoesWirelessServerUpdatealreadyExist first.
            WirelessServerUpdate update = new WirelessServerUpdate()
            {
                WirelessServerUpdateId = Guid.NewGuid(),
                Version = version,
                BuildType = buildType,
                UpdateFromVersion = updateFromVersion,
                Installer = msiData,
                Signature = signatureData,
                Timestamp = DateTime.Now.ToUniversalTime()
            };
            DataEntities.WirelessServerUpdates.AddObject(update);
            DataEntities.SaveChanges();
        }

    }
}
