/*
 * Decides whether this installation is licensed and which features it may use. It reads the server
 * and client license strings through a DataLayer and tries each string in turn as a "demo" marker,
 * an online V3 key, a V2 key and then a V1 key. The parameterless IsLicenseValid caches the
 * combined result and copies the expiration date, updates date and institution into static fields,
 * which UpdatesUntil, Institution and the expiration-date overload read; ResetLicenseValidity
 * clears that cache so the next call recomputes. The full check uses the server string first
 * unless the client key carries an online license id, and falls back to the client key when the
 * server result is a demo or invalid. Several properties query WMI for machine identifiers, and
 * CpuId binds V1 and single-seat V2 keys to the processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using ZalneZa.MobilityMonitoring.MMStringLib;


using System.Windows;

namespace ZalneZa.MobilityMonitoring.Licensing
{
    public class LicensingManager
    {
        /// <summary>
        /// Length of a demo license, counted from the database creation date; a database created on
        /// day D expires at midnight starting D plus two months.
        /// </summary>
        public static readonly int DemoMonths = 2;
        /// <summary>
        /// Features that IsFeatureEnabled grants while IsDemo is set, in addition to whatever the
        /// license key itself lists.
        /// </summary>
        public static readonly List<MCMFeatureList> DemoEnabledFeatures = new List<MCMFeatureList>() { MCMFeatureList.LiveView, MCMFeatureList.ObservationMarking };

        /// <summary>Use this method to force the next constraint check to recheck the license, e.g. after the license for this current CPU / mobile user id has changed.</summary>
        public static void ResetLicenseValidity()
        {
            // This method is used instead of clearing the values directly, so that if those values need to be stored in MCMSetting or something, for testing, only this one method has to change and not all the lines that use it.
            isLicenseValid = null;
        }

        /// <summary>
        /// Any exception, whether from opening the DataLayer or from parsing, is swallowed and
        /// reported as null.
        /// </summary>
        public static MobilityMonitoringLicense_V1 GetMobilityMonitoringLicense_V1()
        {
            try
            {
                using (var dl = new DataLayer())
                {
                    return new MobilityMonitoringLicense_V1(dl.ClientLicenseString);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A server key is returned only when it is a Server type with a good signature; otherwise
        /// the client string is parsed as V2 and returned without any signature check.
        /// </summary>
        public static MobilityMonitoringLicense_V2 GetMobilityMonitoringLicense_V2()
        {
            // If the server string fails to parse, control jumps straight to the catch and returns
            // null, so the client string is not tried in that case.
            try
            {
                using (var dl = new DataLayer())
                {
                    var serverLicense = new MobilityMonitoringLicense_V2(dl.ServerLicenseString);
                    if (serverLicense.LicenseType == LicenseType.Server && serverLicense.CheckSignature())
                        return serverLicense;
                    var clientLicense = new MobilityMonitoringLicense_V2(dl.ClientLicenseString);
                    return clientLicense;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Null here means the client string is not an online V3 key, which LicensedFeatures uses
        /// to fall back to V2.
        /// </summary>
        public static LicensingModels.LicenseKeyV2V3 GetMobilityMonitoringLicense_V3()
        {
            try
            {
                using (var dl = new DataLayer())
                {
                    var license = LicensingModels.LicenseKeyV2V3.Parse(dl.ClientLicenseString, true);
                    return license;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the same server-then-client evaluation as the full check, but against a
        /// caller-supplied version instead of the installed one. The cached result and detail
        /// fields are left untouched, although a demo key still sets IsDemo as a side effect of the
        /// inner call.
        /// </summary>
        public static bool WouldLicenseBeValid(Version targetVersion)
        {
            DateTime expirationDate;
            string invalidReason;
            bool isDemo;
            DateTime updatesUntil;
            LicenseVersion licenseVersion;
            string institution;
            LicenseType licenseType;

            using (var dl = new DataLayer())
            {
                // first check server license
                var isValid = IsLicenseValid(dl.ServerLicenseString, targetVersion, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);


                // This uses the same fallback rule as the full check, but without the online-id
                // precondition and without the throwaway pre-check. A failing client key therefore
                // overwrites the server key's result here.
                if ((isDemo) && (dl.ClientLicenseString != string.Empty) && (dl.ClientLicenseString != "demo") ||
                    ((!isValid) && (dl.ClientLicenseString != string.Empty) && (dl.ClientLicenseString != "demo")))
                    isValid = IsLicenseValid(dl.ClientLicenseString, targetVersion, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);

                return isValid;
            }

        }

        /// <summary>
        /// Memoised entry point: only the first call after startup or after ResetLicenseValidity
        /// runs the full database-backed check. Later calls return the stored answer even if the
        /// stored license strings have since changed.
        /// </summary>
        public static bool IsLicenseValid()
        {
            if (isLicenseValid == null)
            {
                DateTime expirationDate;
                string invalidReason;
                bool isDemo;
                DateTime updatesUntil;
                LicenseVersion licenseVersion;
                string institution;
                LicenseType licenseType;

                isLicenseValid = IsLicenseValid(out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);

                // These static copies feed UpdatesUntil, Institution and the expiration-date
                // overload. They are refreshed only here, so they describe the same check that
                // produced the cached answer.
                LicensingManager.expirationDate = expirationDate;
                LicensingManager.updatesUntil = updatesUntil;
                LicensingManager.institution = institution;

                IsDemo = isDemo;
            }

            return isLicenseValid.Value;
        }

        /// <summary>
        /// Calling the cached check first guarantees expirationDate has been filled, because every
        /// evaluation path assigns its out parameters before returning.
        /// </summary>
        public static bool IsLicenseValid(out DateTime outExpirationDate)
        {
            bool licenseIsValidIndicator = IsLicenseValid();
            outExpirationDate = LicensingManager.expirationDate.Value;
            return licenseIsValidIndicator;
        }



        /// <summary>
        /// Rebuilds the feature list from storage on every call rather than caching it. Features
        /// come from the client key when it parses as V3; otherwise only LiveView can be granted,
        /// through the V2 getter.
        /// </summary>
        public static List<MCMFeatureList> LicensedFeatures()
        {
            var l = new List<MCMFeatureList>();
            var license = GetMobilityMonitoringLicense_V3();
            if (license != null)
            {
                // Compared with false rather than tested for true, so a null signature result does
                // not block the listed features.
                if (license.SignatureValid != false)
                {
                    // Feature values from the key are cast directly to MCMFeatureList, so their
                    // numbering has to match the enum.
                    foreach (var f in license.Features)
                        l.Add((MCMFeatureList)f);
                }
            }
            else
            {
                var license_V2 = GetMobilityMonitoringLicense_V2();
                // LiveView is the only V2 feature mapped here, and it needs both a valid signature
                // and the activation flag.
                if (license_V2 != null && license_V2.CheckSignature() && license_V2.LiveViewActivated)
                    l.Add(MCMFeatureList.LiveView);
            }
            return l;
        }

        /// <summary>
        /// IsDemo stays false until some evaluation has run, so demo features appear only after a
        /// license check. For example, a demo install with no licensed features gets LiveView and
        /// ObservationMarking and nothing else.
        /// </summary>
        public static bool IsFeatureEnabled(MCMFeatureList feature)
        {
            return LicensedFeatures().Contains(feature) || (IsDemo && DemoEnabledFeatures.Contains(feature));
        }

        /// <summary>The date until which the download of program updates is included in the license.</summary>
        public static DateTime UpdatesUntil
        {
            get
            {
                // Called only for its side effect of filling the static field on first use; the
                // returned flag is ignored.
                IsLicenseValid();
                return updatesUntil;
            }
        }

        /// <summary>The institution of customer that the license was issued to.</summary>
        public static string Institution
        {
            get
            {
                // Same as UpdatesUntil: the first call fills the field, and later calls reuse the
                // cached check.
                IsLicenseValid();
                return institution;
            }
        }


        /// <summary>
        /// Full evaluation without a cache. If a server string exists and the client key does not
        /// carry an online license id, the server key is checked first. The client key is then used
        /// when the server result is a demo or invalid and the client string is a real key. With no
        /// server string, the client key is checked alone, and with neither, the result is "no
        /// license".
        /// </summary>
        public static bool IsLicenseValid(out DateTime expirationDate, out string invalidReason, out bool isDemo, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType)
        {
            bool isValid = false;
            using (var dl = new DataLayer())
            {
                // A client key with a recognised online license id takes precedence, so the server
                // string is skipped entirely and the client branch below is used.
                if (dl.ServerLicenseString != string.Empty && !IsClientLicenseIdValidOnlineLicenseId())
                {
                    // first check server license
                    isValid = IsLicenseValid(dl.ServerLicenseString, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);
                    IsDemo = isDemo;

                    // Example: a server "demo" with a client V3 key, or an expired server key with
                    // any non-demo client key, sends evaluation to the client key.
                    if ((isDemo) && (dl.ClientLicenseString != string.Empty) && (dl.ClientLicenseString != "demo") ||
                        (!isValid && (dl.ClientLicenseString != string.Empty) && (dl.ClientLicenseString != "demo")))
                    {
                        // In the demo case the client result replaces the server result outright,
                        // so a valid demo paired with an expired client key ends up invalid.
                        if (isDemo)
                        {
                            isValid = IsLicenseValid(dl.ClientLicenseString, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);
                            IsDemo = isDemo;
                        }
                        else
                        {
                            // The trial run writes into throwaway variables, so a failing client
                            // key leaves the server key's reason and dates in the real outputs.
                            DateTime dummyexpirationDate;
                            string dummyinvalidReason;
                            bool dummyisDemo;
                            DateTime dummyupdatesUntil;
                            LicenseVersion dummylicenseVersion;
                            string dummyinstitution;

                            LicenseType dummylicenseType;
                            bool clientLicenseValid = IsLicenseValid(dl.ClientLicenseString, out dummyexpirationDate, out dummyinvalidReason, out dummyisDemo, out dummyupdatesUntil, out dummylicenseVersion, out dummyinstitution, out dummylicenseType);
                            if (clientLicenseValid)
                            {
                                // Only a passing client key is re-evaluated into the real outputs,
                                // which queries the database a second time.
                                isValid = IsLicenseValid(dl.ClientLicenseString, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);
                            }
                        }
                    }
                    return isValid;
                }
                else if (dl.ClientLicenseString != string.Empty)
                {
                    isValid = IsLicenseValid(dl.ClientLicenseString, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);
                    IsDemo = isDemo;
                    return isValid;
                }
                else
                {
                    // An empty string takes the no-license path, giving false with the no-license
                    // reason.
                    isValid = IsLicenseValid(string.Empty, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);
                    IsDemo = isDemo;
                    return isValid;
                }
            }
        }

        /// <summary>
        /// Fixes the version that V1 keys are compared with: the database version, or the ClickOnce
        /// deployment version when the program runs as a network deployment.
        /// </summary>
        public static bool IsLicenseValid(string licenseString, out DateTime expirationDate, out string invalidReason, out bool isDemo, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType)
        {
            using (var dl = new DataLayer())
            {
                Version v = dl.DatabaseVersion;

                if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                    v = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion;

                bool isValid = IsLicenseValid(licenseString, v, out expirationDate, out invalidReason, out isDemo, out updatesUntil, out licenseVersion, out institution, out licenseType);
                IsDemo = isDemo;
                return isValid;
            }
        }

        /// <summary>
        /// Core check of one license string. The outputs are set to defaults first so that every
        /// return path, including the catch, leaves them assigned. Formats are tried in this order:
        /// empty, "demo", V3, then V2 when V3 parsing throws, then V1 when V2 construction throws.
        /// V2 and V3 keys share the expiry check at the end.
        /// </summary>
        public static bool IsLicenseValid(string licenseString, Version targetVersion, out DateTime expirationDate, out string invalidReason, out bool isDemo, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType)
        {
            invalidReason = string.Empty;
            // Non-demo paths that fail before reading a date report the current time as the
            // expiration date.
            expirationDate = DateTime.Now;
            isDemo = false;
            // MaxValue means no limit on updates unless a V3 or V2 key supplies one.
            updatesUntil = DateTime.MaxValue;
            licenseVersion = LicenseVersion.Unknown;
            institution = string.Empty;
            licenseType = LicenseType.Unknown;
            try
            {
                using (var dl = new DataLayer())
                {
                    //until we do out new versioning with details to sign, this returns everything we need to tie a license to a particular database/install
                    Setting dbSettings = dl.Settings;
                    byte[] dbOwnedId = dl.DatabaseOwnerSid;
                    DateTime dbCreationTime = dl.DatabaseCreationTime;

                    Client cl = dl.GetCurrentClient();

                    // The online id combines the database identity (settings id, owner SID,
                    // creation time) with the current client's identity. It is computed before the
                    // empty and demo branches, so an exception here makes even a demo string
                    // return the generic invalid reason.
                    string onlineLicenseId = LicensingClientLib.LicenseID.ComputeLicenseID(dbSettings.SettingsId, dbOwnedId, dbCreationTime, cl.ClientId, cl.CpuId, cl.MachineName, cl.UserName, LicensingModels.ClientType.MMR, null);

                    if (string.IsNullOrEmpty(licenseString))
                    {
                        licenseVersion = LicenseVersion.Unknown;
                        invalidReason = StringLib.LicensingManager_noLicenseAvailable;
                        return false;
                    }
                    else if (licenseString == "demo")
                    {
                        licenseVersion = LicenseVersion.Demo;
                        isDemo = true;
                        IsDemo = true;

                        // Creation time is cut to its date before adding months, and the test
                        // compares today's date, so the last valid day is the day before the
                        // expiry date. For example, a database created at 14:00 on day D stays
                        // valid through the day before D plus two months.
                        expirationDate = dl.DatabaseCreationTime.Date.AddMonths(DemoMonths);
                        if (DateTime.Now.Date < expirationDate)
                        {
                            return true;
                        }
                        else
                        {
                            // The placeholder is replaced with the short date in the user's
                            // culture.
                            invalidReason = StringLib.LicensingManager_demoLicenseExpired.Replace("{!date!}", expirationDate.ToString("d", System.Globalization.CultureInfo.CurrentCulture));
                            return false;
                        }
                    }
                    else
                    {
                        // Any exception in this block, whether from parsing or from reading
                        // properties afterwards, moves evaluation to the older formats. A key that
                        // passes falls through to the common expiry check below.
                        try//Try online license v3 first-----------------------
                        {
                            var license = LicensingModels.LicenseKeyV2V3.Parse(licenseString, true);
                            licenseVersion = LicenseVersion.V3;
                            licenseType = LicenseType.Online;
                            expirationDate = license.ExpirationDate;
                            // V3 keys tie update eligibility to the expiration date.
                            updatesUntil = expirationDate;
                            institution = license.Institution;

                            // signature check also happens for v3/online fleet licenses
                            if (license.SignatureValid == false)
                            {
                                invalidReason = StringLib.LicensingManager_signatureInvalid;
                                return false;
                            }

                            // The key's id must equal the id computed for this database and
                            // client, compared without regard to case.
                            if (license.LicenseId.ToLower() != onlineLicenseId.ToLower())
                            {
                                invalidReason = StringLib.LicensingManager_licenseInvalidForThisDataBase;
                                return false;
                            }
                        }
                        catch//Not using online licenses, look for old versions of licenses------------
                        {
                            // V2 constructor failures are swallowed so that a null value signals
                            // the string is not a V2 key.
                            MobilityMonitoringLicense_V2 license_V2 = null;
                            try
                            {
                                license_V2 = new MobilityMonitoringLicense_V2(licenseString);
                            }
                            catch
                            {
                            }
                            if (license_V2 != null)
                            {
                                licenseVersion = LicenseVersion.V2;
                                expirationDate = license_V2.ExpirationDate;
                                updatesUntil = license_V2.UpdatesUntil;
                                institution = license_V2.Institution;
                                licenseType = license_V2.LicenseType;

                                if (!license_V2.CheckSignature())
                                {
                                    invalidReason = StringLib.LicensingManager_signatureInvalid;
                                    return false;
                                }

                                // Single-seat V2 keys accept either the machine's processor id or
                                // the online license id. Every other V2 type must match the
                                // database settings id, compared case-insensitively.
                                if (licenseType == LicenseType.Single)
                                {
                                    Guid licenseDatabaseId = LicensingClientLib.LicenseID.ComputeLicenseDatabaseID(dbSettings.SettingsId, dbOwnedId, dbCreationTime);
                                    Guid licenseClientId = LicensingClientLib.LicenseID.ComputeLicenseClientID(cl.ClientId, cl.CpuId, cl.MachineName, cl.UserName, LicensingModels.ClientType.MMR);

                                    // CpuId queries WMI on each access, so every check of a
                                    // single-seat key asks the system again.
                                    if ((license_V2.LicenseId != CpuId) &&
                                        (license_V2.LicenseId != onlineLicenseId))
                                    {
                                        invalidReason = StringLib.LicensingManager_licenseInvalidForThisCPU;
                                        return false;
                                    }
                                }
                                else
                                {
                                    if (license_V2.LicenseId.ToLower() != dl.Settings.SettingsId.ToString().ToLower())
                                    {
                                        invalidReason = StringLib.LicensingManager_licenseInvalidForThisDataBase;
                                        return false;
                                    }
                                }
                            }
                            else //Not a V2 or V3 online license, try for a V1 license!-------------
                            {
                                // A V1 constructor failure is not caught here and reaches the
                                // outer catch, which returns the generic invalid reason.
                                MobilityMonitoringLicense_V1 license_V1 = new MobilityMonitoringLicense_V1(licenseString);
                                licenseVersion = LicenseVersion.V1;
                                if (!license_V1.CheckSignature())
                                {
                                    invalidReason = StringLib.LicensingManager_signatureInvalid;
                                    return false;
                                }

                                // The date is read only after the signature passes, so a bad
                                // signature reports the current time as the expiration date.
                                expirationDate = license_V1.ExpirationDate;

                                // check computerID
                                if (license_V1.ComputerID != CpuId)
                                {
                                    invalidReason = StringLib.LicensingManager_licenseInvalidForThisCPU;
                                    return false;
                                }

                                // check for version match
                                int targetMajor = (int)targetVersion.Major;
                                // -1 on either part means unrestricted. For example, a 3.2 key is
                                // rejected for target 3.5 but accepted for 2.9 or 3.1; a 4.0 key
                                // accepts any 3.x target; a 3 key with minor -1 accepts every 3.x
                                // target.
                                if (license_V1.Major != -1)
                                {
                                    if (license_V1.Major < targetMajor)
                                    {
                                        invalidReason = StringLib.LicensingManager_licenseInvalidForThisVersion;
                                        return false;
                                    }
                                    else if (license_V1.Major == targetMajor)
                                    {
                                        int targetMinor = (int)targetVersion.Minor;
                                        if ((license_V1.Minor != -1) &&
                                            (license_V1.Minor < targetMinor))
                                        {
                                            invalidReason = StringLib.LicensingManager_licenseInvalidForThisVersion;
                                            return false;
                                        }
                                    }
                                }
                                if (expirationDate < DateTime.Now)
                                {
                                    invalidReason = StringLib.LicensingManager_licenseDateExpired.Replace("{!date!}", expirationDate.ToString("d", System.Globalization.CultureInfo.CurrentCulture));
                                    return false;
                                }
                            }//END check online/old licenses----------
                        }//END trying online license format first--------
                    }

                    // Shared expiry check for the V3 and V2 paths. It compares against the full
                    // current time, unlike the demo check, so a key becomes invalid at the exact
                    // instant stored in it.
                    if (expirationDate < DateTime.Now)
                    {
                        invalidReason = StringLib.LicensingManager_licenseDateExpired.Replace("{!date!}", expirationDate.ToString("d", System.Globalization.CultureInfo.CurrentCulture));
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                // Failures from the DataLayer, identity computation or V1 parsing all end up with
                // this single generic reason.
                invalidReason = StringLib.LicensingManager_licenseInvalid;
                return false;
            }
        }

        /// <summary>
        /// True when the client string is a V3 key, or failing that a V2 key, whose LicenseId
        /// passes IsValidLicenseID. An empty string returns false without parsing.
        /// </summary>
        public static bool IsClientLicenseIdValidOnlineLicenseId()
        {
            string ctLicenseString;
            using (var dl = new DataLayer())
            {
                ctLicenseString = dl.ClientLicenseString;
            }
            if (ctLicenseString != string.Empty)
            {
                try
                {
                    //It an online license that has an online license id?
                    var license = LicensingModels.LicenseKeyV2V3.Parse(ctLicenseString, true);
                    // If V3 parsing succeeds but the id is not valid, no exception is raised, so
                    // V2 is not tried and the method returns false.
                    if (LicensingClientLib.LicenseID.IsValidLicenseID(license.LicenseId))
                        return true;
                }
                catch
                {
                    try
                    {
                        //Or, a legacy license that has an online license id??
                        var license_V2 = new MobilityMonitoringLicense_V2(ctLicenseString);
                        if (LicensingClientLib.LicenseID.IsValidLicenseID(license_V2.LicenseId))
                            return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Convenience overload that discards the key.
        /// </summary>
        public static bool IsLegacyLicensePresent()
        {
            string ignoreMe;
            return IsLegacyLicensePresent(out ignoreMe);
        }
        /// <summary>
        /// Reports a legacy key unless the client key carries an online license id. The server
        /// string is checked before the client string, and either counts when it is non-empty and
        /// not "demo". The strings are not parsed, so any such text is returned as a legacy key.
        /// </summary>
        public static bool IsLegacyLicensePresent(out string legacyLicenseKey)
        {
            legacyLicenseKey = string.Empty;
            string serverLicenseString, ctLicenseString;
            using (var dl = new DataLayer())
            {
                serverLicenseString = dl.ServerLicenseString;
                ctLicenseString = dl.ClientLicenseString;
            }

            if (IsClientLicenseIdValidOnlineLicenseId())
                return false;
            else if (serverLicenseString != string.Empty && serverLicenseString != "demo")
            {
                legacyLicenseKey = serverLicenseString;
                return true;
            }
            else if (ctLicenseString != string.Empty && ctLicenseString != "demo")
            {
                legacyLicenseKey = ctLicenseString;
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Returns the first non-empty ProcessorId among the Win32_Processor instances, or an empty
        /// string when there are none.
        /// </summary>
        public static string CpuId
        {
            get
            {
                string deviceID = string.Empty;
                var mc = new System.Management.ManagementClass("Win32_Processor");
                var moc = mc.GetInstances();
                foreach (System.Management.ManagementObject mo in moc)
                {
                    if (deviceID == string.Empty)
                    {
                        deviceID = mo.Properties["ProcessorId"].Value.ToString();
                    }
                }
                return deviceID;
            }
        }


        /// <summary>
        /// Same pattern as CpuId, applied to the BIOS serial number.
        /// </summary>
        public static string BiosSerialNumber
        {
            get
            {
                string deviceID = string.Empty;
                var mc = new System.Management.ManagementClass("Win32_BIOS");
                var moc = mc.GetInstances();
                foreach (System.Management.ManagementObject mo in moc)
                {
                    if (deviceID == string.Empty)
                    {
                        deviceID = mo.Properties["SerialNumber"].Value.ToString();
                    }
                }
                return deviceID;
            }
        }

        /// <summary>
        /// Returns the first logical disk with a non-empty volume serial. Convert.ToString turns a
        /// missing value into an empty string, so disks without a serial are skipped; the result is
        /// empty when no disk has one.
        /// </summary>
        public static string HarddiskId
        {
            get
            {
                var dsk = new System.Management.ManagementClass("Win32_LogicalDisk");
                var moc = dsk.GetInstances();
                string deviceID = string.Empty;
                foreach (System.Management.ManagementObject mo in moc)
                {
                    deviceID = Convert.ToString(mo["VolumeSerialNumber"]);
                    if (deviceID != string.Empty)
                        return deviceID;
                }
                return deviceID;
            }
        }

        /// <summary>
        /// Resolves the current Windows user name to its security identifier and returns it in
        /// string form; Translate throws when the name cannot be mapped.
        /// </summary>
        public static string CurrentUserSID
        {
            get
            {
                System.Security.Principal.NTAccount acct = new System.Security.Principal.NTAccount(Environment.UserName);
                System.Security.Principal.SecurityIdentifier sdi = (System.Security.Principal.SecurityIdentifier)acct.Translate(typeof(System.Security.Principal.SecurityIdentifier));
                string sid = sdi.ToString();
                return sid;
            }
        }


        // -----------------------------------------------------------------
        // PRIVATE MEMBERS
        // -----------------------------------------------------------------

        private static string PublicKey
        {
            get
            {
                return "<RSAKeyValue><Modulus>qjClAcfWqif9Oxo+5K1awtH8fOpoOeoOQhdBofOPXm5TeZr84QXdbl38bAjHK6nKVmH4KJwQBcnslaPqqVsbycTEgQ3RUmO7DOP4dyPXmVcwAK+GFklU6zUFGUAy221PB4XJL20JBDLEKSf2xKZIWnmdofwyTeilGsgSWv3DkJ8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            }
        }


        /// <summary>
        /// Every evaluation overload writes this as a side effect, so it reflects the most recently
        /// evaluated key, including trial runs and WouldLicenseBeValid calls. IsFeatureEnabled
        /// reads it to grant the demo features.
        /// </summary>
        private static bool IsDemo { get; set; } = false;

        /// <summary>The date until which the download of program updates is included in the license.</summary>
        private static DateTime updatesUntil = DateTime.MaxValue;

        /// <summary>The institution of customer that the license was issued to.</summary>
        private static string institution = string.Empty;

        /// <summary>The license's expiration date.</summary>
        private static DateTime? expirationDate = null;

        /// <summary>Is the current license valid?
        /// It is valid if it is not there at all (eval) or if it was signed with our private key 
        /// and the CPUID is correct.
        /// </summary>
        private static bool? isLicenseValid = null;


        /// <summary>
        /// Picks the admin or non-admin text from the current user's role, adds the reason after a
        /// blank line when one is given, and blocks on a modal box with a stop icon.
        /// </summary>
        internal static void ShowLicenseInvalidMessage(string reason = "")
        {
            string message;
            if (Configuration.CurrentUser.IsAdmin)
            {
                message = MMStringLib.StringLib.MainWindow_licenseInvalidMessge_admin;
            }
            else
            {
                message = MMStringLib.StringLib.MainWindow_licenseInvalidMessge_nonadmin;
            }
            if (reason != string.Empty)
            {
                message += Environment.NewLine + Environment.NewLine + reason;
            }

            MessageBox.Show(message, MMStringLib.StringLib.Licensing_licenseInvalidCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }
}
