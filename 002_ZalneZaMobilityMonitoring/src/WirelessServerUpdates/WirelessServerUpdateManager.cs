/*
 * Imports wireless server update packages from the subfolders of a "WirelessServerUpdate" folder
 * into the database. Each folder name gives a version, a build type and the version it updates
 * from. For each combination not yet stored, the installer and signature files are read and added
 * through a single DataLayer. A problem with one folder is logged and the loop goes on to the next
 * folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ZalneZa.MobilityMonitoring.WirelessServerUpdates
{
    public class WirelessServerUpdateManager
    {
        public static void ManageWirelessServerUpdates()
        {
            try
            {     
                // The path is relative to the working directory. If the folder is missing, the
                // DirectoryNotFoundException catch at the end makes the whole method do nothing.
                List<string> updates = Directory.GetDirectories("WirelessServerUpdate").Select(c => new DirectoryInfo(c).Name).ToList();
                using(var dal = new DataLayer())
                {
                    foreach (var update in updates)
                    {
                        // For example, "5.2_Release_5.1" gives version "5.2", build type "Release"
                        // and update-from "5.1". Parts after the third are ignored, and names with
                        // fewer than three parts are skipped.
                        var parts = update.Split("_".ToCharArray());
                        if (parts.Length < 3)
                            continue;
                        var version = parts[0];
                        var buildType = parts[1];
                        var updateFromVersion = parts[2];
                        // Already stored combinations are skipped, so running this again does not
                        // add duplicates.
                        if (!dal.DoesWirelessServerUpdatealreadyExist(version, buildType, updateFromVersion))
                        {
                            byte[] installer;
                            try
                            {
                                // The file name is built from the version plus ".0", so version
                                // "5.2" expects a name ending in "-5.2.0.msi", and the signature
                                // uses the same name with ".sig".
                                installer = File.ReadAllBytes("WirelessServerUpdate\\" + update + "\\WelvaLioServer-" + version + ".0.msi");
                            }
                            catch (System.Exception ex1)
                            {
                                var exceptionMessage = ex1.Message;
                                // The inner exception's message replaces the outer one when there
                                // is one, and only one message is logged.
                                if (ex1.InnerException != null)
                                    exceptionMessage = ex1.InnerException.Message;

                                Logger.Log(LogType.WirelessServerUpdateError, "Could not load installer file:" + exceptionMessage);
                                continue;
                            }

                            byte[] signature;
                            try
                            {
                                signature = File.ReadAllBytes("WirelessServerUpdate\\" + update + "\\WelvaLioServer-" + version + ".0.sig");
                            }
                            catch (System.Exception ex1)
                            {
                                var exceptionMessage = ex1.Message;
                                if (ex1.InnerException != null)
                                    exceptionMessage = ex1.InnerException.Message;

                                Logger.Log(LogType.WirelessServerUpdateError, "Could not load signature file:" + exceptionMessage);
                                continue;
                            }

                            try
                            {
                                // The installer and signature are stored together only after both
                                // files have been read.
                                dal.AddWirelessServerUpdate(version, buildType, updateFromVersion, installer, signature);
                                Logger.Log(LogType.WirelessServerUpdate, "New wireless server update " + version + " written to the database.");
                            }
                            catch (System.Exception ex)
                            {
                                var exceptionMessage = ex.Message;
                                if (ex.InnerException != null)
                                    exceptionMessage = ex.InnerException.Message;

                                Logger.Log(LogType.WirelessServerUpdateError, "Could not store wireless server update " + version + "in database:" + exceptionMessage);
                            }
                        }
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {

            }
        }
    }
}
