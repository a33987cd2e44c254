/*
 * Decides whether the application may run, and with which features, by checking a license string
 * from the data layer. A server license is checked first, and the client license is used when the
 * server one is a demo or invalid. The no-argument IsLicenseValid() caches the result and the
 * expiry, live-view flag, updates limit and institution in static fields; the IsLiveViewEnabled,
 * UpdatesUntil and Institution properties call it first so those fields are filled. The detailed
 * overloads check the string as a "demo" token, a V2 license or a V1 license, binding it to this
 * machine's processor id or to the database's settings id, and report why it failed.
 */
using System;
using System.Windows;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using ZalneZa.MobilityMonitoring.Reporting;
using ZalneZa.MobilityMonitoring.Analysis;
using System.Printing;
using System.Linq.Expressions;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Logic;
using System.Globalization;
using System.Xml.Serialization;
using ZalneZa.MobilityMonitoring.Training;
using ZalneZa.MobilityMonitoring.DataBinding;
using System.Xml.Schema;
using System.Deployment.Application;
using System.Security.Principal;
using System.ServiceProcess;
using ZalneZa.MobilityMonitoring.Utilities;
using System.Data.Metadata.Edm;
using ZalneZa.MobilityMonitoring.Securing;
using ZalneZa.MobilityMonitoring.BasicParameterMapping;
using ZalneZa.MobilityMonitoring.Resources;

using Microsoft.Data.ConnectionUI;

namespace ZalneZa.MobilityMonitoring
{
    public class LicensingManager
    {

        /// <summary>
        /// Length of the demo period, counted in months from the database creation date.
        /// </summary>
        public static readonly int DemoMonths = 2;

        /// <summary>
        /// Null until the first cached check; after that it holds the expiry found by that check.
        /// </summary>
        static DateTime? expirationDate = null;
        /// <summary>
        /// Tri-state cache: null means not yet checked, so the next call to IsLicenseValid() does
        /// the full check again.
        /// </summary>
        static bool? isLicenseValid = null;
        static bool isLiveViewEnabled = false;
        static DateTime updatesUntil = DateTime.MaxValue;
        static string institution = string.Empty;


        /// <summary>
        /// Clears only the validity flag; the other cached fields keep their old values until the
        /// next IsLicenseValid() call recomputes all of them together.
        /// </summary>
        public static void ResetLicenseValidity()
        {
            isLicenseValid = null;
        }

        /// <summary>
        /// Gives null instead of an exception when the client license string can't be parsed as a
        /// V1 license.
        /// </summary>
        public static MobilityMonitoringLicense_V1 GetMobilityMonitoringLicense_V1()
        {
            try
            {
                return new MobilityMonitoringLicense_V1(DataLayer.ClientLicenseString);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gives null instead of an exception when the server license string can't be parsed as a
        /// V2 license.
        /// </summary>
        public static MobilityMonitoringLicense_V2 GetMobilityMonitoringLicense_V2()
        {
            try
            {
                return new MobilityMonitoringLicense_V2(DataLayer.ServerLicenseString);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Runs the same server-then-client choice as the detailed overload, but returns only the
        /// verdict and leaves the cached static fields untouched.
        /// </summary>
        public static bool WouldLicenseBeValid(Version targetVersion)
        {
            DateTime dummyexpirationDate;
            string dummyinvalidReason;
            bool dummyisDemo;
            bool dummyisLiveViewEnabled;
            DateTime dummyupdatesUntil;
            LicenseVersion dummylicenseVersion;
            string dummyinstitution;
            LicenseType dummylicenseType;
            bool isValid = false;

            isValid = IsLicenseValid(DataLayer.ServerLicenseString, out dummyexpirationDate, out dummyinvalidReason, out dummyisDemo, out dummyisLiveViewEnabled, out dummyupdatesUntil, out dummylicenseVersion, out dummyinstitution, out dummylicenseType);

            // The client license is tried only when it holds a real key, not when it is empty or
            // the "demo" token, and only when the server license is a demo or fails; its verdict
            // then replaces the server's.
            if ((dummyisDemo && DataLayer.ClientLicenseString != string.Empty && DataLayer.ClientLicenseString != "demo") || (!isValid && DataLayer.ClientLicenseString != string.Empty && DataLayer.ClientLicenseString != "demo"))
            {
                isValid = IsLicenseValid(DataLayer.ClientLicenseString, out dummyexpirationDate, out dummyinvalidReason, out dummyisDemo, out dummyisLiveViewEnabled, out dummyupdatesUntil, out dummylicenseVersion, out dummyinstitution, out dummylicenseType);
            }

            return isValid;
        }

        /// <summary>
        /// The first call does the full check and stores its extra results in the static fields;
        /// later calls return the stored verdict until ResetLicenseValidity clears it.
        /// </summary>
        public static bool IsLicenseValid()
        {
            if (isLicenseValid == null)
            {
                DateTime dummyexpirationDate;
                string dummyinvalidReason;
                bool dummyisDemo;
                bool dummyisLiveViewEnabled;
                DateTime dummyupdatesUntil;
                LicenseVersion dummylicenseVersion;
                string dummyinstitution;
                LicenseType dummylicenseType;
                // The out values are copied into the statics only inside this branch, so the
                // statics and the cached verdict always come from the same check.
                isLicenseValid = IsLicenseValid(out dummyexpirationDate, out dummyinvalidReason, out dummyisDemo, out dummyisLiveViewEnabled, out dummyupdatesUntil, out dummylicenseVersion, out dummyinstitution, out dummylicenseType);
                expirationDate = dummyexpirationDate;
                isLiveViewEnabled = dummyisLiveViewEnabled;
                updatesUntil = dummyupdatesUntil;
                institution = dummyinstitution;
            }
            return isLicenseValid.Value;
        }

        public static bool IsLicenseValid(out DateTime outExpirationDate)
        {
            bool isValid = LicensingManager.IsLicenseValid();
            // Safe to read .Value here because the call above fills expirationDate whenever the
            // cache is empty.
            outExpirationDate = expirationDate.Value;
            return isValid;
        }

        public static bool IsLiveViewEnabled
        {
            get
            {
                // Live view needs a valid license as well as the flag, so an expired license that
                // allowed live view yields false.
                return IsLicenseValid() && isLiveViewEnabled;
            }
        }

        public static DateTime UpdatesUntil
        {
            get
            {
                // Called only for its side effect of filling updatesUntil on first use.
                IsLicenseValid();
                if (updatesUntil == DateTime.MaxValue)
                    return DateTime.MaxValue;
                else return updatesUntil;
            }
        }

        public static string Institution
        {
            get
            {
                // Fills the cache so institution reflects the current license and not the initial
                // empty string.
                IsLicenseValid();
                return institution;
            }
        }

        /// <summary>
        /// checks if license is valid, preferring the server license and falling back to the client license.
        /// Returns the expirationDate, whether or not the license is valid for usage in live mode and if it is a demo license.
        /// </summary>
        public static bool IsLicenseValid(out DateTime expirationDate, out string invalidReason, out bool isDemo, out bool isLiveViewEnabled, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType)
        {
            if (DataLayer.ServerLicenseString != string.Empty)
            {
                bool isValid = IsLicenseValid(DataLayer.ServerLicenseString, out expirationDate, out invalidReason, out isDemo, out isLiveViewEnabled, out updatesUntil, out licenseVersion, out institution, out licenseType);
                // A server demo license is replaced by a real client key whatever the outcome,
                // while a failing server license is replaced only when the client key passes, so
                // the server's failure reason survives a bad client key.
                if ((isDemo && DataLayer.ClientLicenseString != string.Empty && DataLayer.ClientLicenseString != "demo") || (!isValid && DataLayer.ClientLicenseString != string.Empty && DataLayer.ClientLicenseString != "demo"))
                {
                    if (isDemo) //the server license is a demo
                        isValid = IsLicenseValid(DataLayer.ClientLicenseString, out expirationDate, out invalidReason, out isDemo, out isLiveViewEnabled, out updatesUntil, out licenseVersion, out institution, out licenseType);
                    else //the server license was not valid - try the client license
                    {
                        DateTime dummyExpirationDate;
                        string dummyInvalidReason;
                        bool dummyIsDemo;
                        bool dummyIsLiveViewEnabled;
                        DateTime dummyUpdatesUntil;
                        LicenseVersion dummyLicenseVersion;
                        string dummyInstitution;
                        LicenseType dummyLicenseType;
                        // A trial run into throwaway variables, so the server's outputs are
                        // overwritten only when the client key is actually valid.
                        bool dummyisValid = IsLicenseValid(DataLayer.ClientLicenseString, out dummyExpirationDate, out dummyInvalidReason, out dummyIsDemo, out dummyIsLiveViewEnabled, out dummyUpdatesUntil, out dummyLicenseVersion, out dummyInstitution, out dummyLicenseType);
                        if (dummyisValid)
                        {
                            isValid = IsLicenseValid(DataLayer.ClientLicenseString, out expirationDate, out invalidReason, out isDemo, out isLiveViewEnabled, out updatesUntil, out licenseVersion, out institution, out licenseType);
                        }
                    }
                }
                return isValid;
            }
            else if (DataLayer.ClientLicenseString != string.Empty)
            {
                return IsLicenseValid(DataLayer.ClientLicenseString, out expirationDate, out invalidReason, out isDemo, out isLiveViewEnabled, out updatesUntil, out licenseVersion, out institution, out licenseType);
            }
            else
                //no licenses entered yet
                return IsLicenseValid(string.Empty, out expirationDate, out invalidReason, out isDemo, out isLiveViewEnabled, out updatesUntil, out licenseVersion, out institution, out licenseType);
        }


        /// <summary>
        /// checks if license is valid for the current version of the application. Returns the expirationDate, whether
        /// or not the license is valid for usage in live mode and if it is a demo license.
        /// </summary>
        public static bool IsLicenseValid(string licenseString, out DateTime expirationDate, out string invalidReason, out bool isDemo, out bool isLiveViewEnabled, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType)
        {
            // The version checked against a V1 license is the database version, or the ClickOnce
            // deployment version when the app was installed over the network.
            Version version = DataLayer.DatabaseVersion;
            if (ApplicationDeployment.IsNetworkDeployed) version = ApplicationDeployment.CurrentDeployment.CurrentVersion;
            return IsLicenseValid(licenseString, version, out expirationDate, out invalidReason, out isDemo, out isLiveViewEnabled, out updatesUntil, out licenseVersion, out institution, out licenseType);
        }

        public static bool IsLicenseValid(string licenseString, Version targetVersion, out DateTime expirationDate, out string invalidReason, out bool isDemo, out bool isLiveViewEnabled, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType)
        {
            // Every out value gets a default first, so each early return still hands back defined
            // values; expiry defaults to now and updatesUntil to no limit.
            invalidReason = "";
            expirationDate = DateTime.Now;
            isDemo = false;
            isLiveViewEnabled = false;
            updatesUntil = DateTime.MaxValue;
            licenseVersion = LicenseVersion.Unknown;
            institution = "";
            licenseType = LicenseType.Unknown;

            try
            {
                if (String.IsNullOrEmpty(licenseString))
                {
                    licenseVersion = LicenseVersion.Unknown;
                    invalidReason = StringLib.LicensingManager_noLicenseAvailable;
                    return false;
                }
                // The "demo" token needs no signature: validity depends only on the database age.
                if (licenseString == "demo")
                {
                    licenseVersion = LicenseVersion.Demo;
                    isDemo = true;
                    // Example: a database created on the 10th of a month gives an expiry on the
                    // 10th two months later; since only dates are compared, the demo works through
                    // the 9th and fails from the 10th.
                    expirationDate = DataLayer.DatabaseCreationTime.Date.AddMonths(DemoMonths);
                    if (DateTime.Now.Date < expirationDate)
                    {
                        isLiveViewEnabled = true;
                        return true;
                    }
                    else
                    {
                        invalidReason = StringLib.LicensingManager_demoLicenseExpired.Replace("{!date!}", expirationDate.ToString("d", CultureInfo.CurrentCulture));
                        return false;
                    }
                }
                MobilityMonitoringLicense_V2 license2 = null;
                // A string that doesn't parse as V2 leaves license2 null and falls through to the
                // V1 path; if V1 parsing also throws, the outer catch reports a generally invalid
                // license.
                try
                {
                    license2 = new MobilityMonitoringLicense_V2(licenseString);
                }
                catch
                {
                }

                if (license2 != null)
                {
                    // The license's details are copied out before the signature and binding
                    // checks, so callers see them even when the license is rejected.
                    licenseVersion = LicenseVersion.V2;
                    expirationDate = license2.ExpirationDate;
                    isLiveViewEnabled = license2.LiveViewActivated;
                    updatesUntil = license2.UpdatesUntil;
                    institution = license2.Institution;
                    licenseType = license2.LicenseType;

                    if (!license2.CheckSignature())
                    {
                        invalidReason = StringLib.LicensingManager_signatureInvalid;
                        return false;
                    }

                    // A Single license is bound to this machine's processor id; any other type is
                    // bound to the database's settings id, compared without regard to case.
                    if (license2.LicenseType == LicenseType.Single)
                    {
                        if (license2.LicenseId != CpuId)
                        {
                            invalidReason = StringLib.LicensingManager_licenseInvalidForThisCPU;
                            return false;
                        }
                    }
                    else
                    {
                        if (license2.LicenseId.ToLower() != DataLayer.Settings.SettingsId.ToString().ToLower())
                        {
                            invalidReason = StringLib.LicensingManager_licenseInvalidForThisDataBase;
                            return false;
                        }
                    }

                    // Expiry is compared with the current date and time, not just the date as in
                    // the demo case.
                    if (expirationDate < DateTime.Now)
                    {
                        invalidReason = StringLib.LicensingManager_licenseDateExpired.Replace("{!date!}", expirationDate.ToString("d", CultureInfo.CurrentCulture));
                        return false;
                    }
                }
                else
                {
                    // V1 licenses always bind to the processor id and, unlike V2, also limit the
                    // application version.
                    MobilityMonitoringLicense_V1 license1 = new MobilityMonitoringLicense_V1(licenseString);
                    licenseVersion = LicenseVersion.V1;

                    if (!license1.CheckSignature())
                    {
                        invalidReason = StringLib.LicensingManager_signatureInvalid;
                        return false;
                    }

                    expirationDate = license1.ExpirationDate;

                    if (license1.ComputerID != CpuId)
                    {
                        invalidReason = StringLib.LicensingManager_licenseInvalidForThisCPU;
                        return false;
                    }
                    // A major or minor of -1 in the license means no limit at that level. Example:
                    // a license for 3.2 accepts target 2.9 and 3.1, rejects 3.4 (same major,
                    // higher minor) and rejects 4.0.
                    int Major = targetVersion.Major;
                    if (license1.Major != -1)
                    {
                        if (license1.Major < Major)
                        {
                            invalidReason = StringLib.LicensingManager_licenseInvalidForThisVersion;
                            return false;
                        }
                        else if (license1.Major == Major)
                        {
                            int Minor = targetVersion.Minor;
                            if (license1.Minor != -1 && license1.Minor < Minor)
                            {
                                invalidReason = StringLib.LicensingManager_licenseInvalidForThisVersion;
                                return false;
                            }
                        }
                    }
                    if (expirationDate < DateTime.Now)
                    {
                        invalidReason = StringLib.LicensingManager_licenseDateExpired.Replace("{!date!}", expirationDate.ToString("d", CultureInfo.CurrentCulture));
                        return false;
                    }
                }
                return true; //this means: the current version is less than or equal (in major/minor) the license allows
            }
            catch
            {
                // Any exception during parsing or checking becomes a false result with a generic
                // reason instead of reaching the caller.
                invalidReason = StringLib.LicensingManager_licenseInvalid;
                return false;
            }
        }

        #region Hardware related stuff

        /// <summary>
        /// Queries WMI for Win32_Processor and keeps the first non-empty ProcessorId, so on
        /// multi-processor machines the value comes from the first instance reported.
        /// </summary>
        public static string CpuId
        {
            get
            {
                string cpuInfo = String.Empty;
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection managementObjects = mc.GetInstances();
                foreach (ManagementObject managementObject in managementObjects)
                {
                    if (cpuInfo == String.Empty)
                    {
                        // Only return processorId from first CPU
                        cpuInfo = managementObject.Properties["ProcessorId"].Value.ToString();
                    }
                }
                return cpuInfo;
            }
        }

        /// <summary>
        /// Like CpuId, keeps the first non-empty BIOS serial number reported by WMI.
        /// </summary>
        public static string BiosSerialNumber
        {
            get
            {
                string biosSerialNumber = String.Empty;
                ManagementClass mc = new ManagementClass("Win32_BIOS");
                ManagementObjectCollection managementObjects = mc.GetInstances();
                foreach (ManagementObject managementObject in managementObjects)
                {
                    if (biosSerialNumber == String.Empty)
                    {
                        biosSerialNumber = managementObject.Properties["SerialNumber"].Value.ToString();
                    }
                }
                return biosSerialNumber;
            }
        }

        /// <summary>
        /// Returns the first logical disk's volume serial that is non-empty; disks without one give
        /// an empty string through Convert.ToString and are skipped, and the result is empty if
        /// none has a serial.
        /// </summary>
        public static string HarddiskId
        {
            get
            {
                ManagementClass mclass = new ManagementClass("Win32_LogicalDisk");
                ManagementObjectCollection moc = mclass.GetInstances();
                string hddNumber = string.Empty;
                foreach (ManagementObject mo in moc)
                {
                    hddNumber = Convert.ToString(mo["VolumeSerialNumber"]);
                    if (hddNumber != String.Empty) return hddNumber;
                }
                return hddNumber;
            }
        }
        #endregion

        /// <summary>
        /// An RSA public key in the .NET XML key format (modulus and exponent).
        /// </summary>
        static string PublicKey
        {

            get
            {
                return @"<RSAKeyValue><Modulus>qjClAcfWqif9Oxo+5K1awtH8fOpoOeoOQhdBofOPXm5TeZr84QXdbl38bAjHK6nKVmH4KJwQBcnslaPqqVsbycTEgQ3RUmO7DOP4dyPXmVcwAK+GFklU6zUFGUAy221PB4XJL20JBDLEKSf2xKZIWnmdofwyTeilGsgSWv3DkJ8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            }
        }

        public static string CurrentUserSID
        {
            get
            {
                // gets the SID of the current User
                // the SID is different on every computer and user
                NTAccount acct = new NTAccount(Environment.UserName);
                // Translate throws IdentityNotMappedException when the user name can't be mapped
                // to an account.
                SecurityIdentifier si = (SecurityIdentifier)acct.Translate(typeof(SecurityIdentifier));
                string SID1 = si.ToString();
                return SID1;
            }
        }
    }
}
