using System;
using System.Collections.Generic;

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// Raised once an import has ended. SuccessfullyImportedFilePaths holds the files whose data is
    /// in the database now (imported or imported before), so only those may be cleared from the
    /// USB stick.
    /// </summary>
    public class DataImportedEventArgs : EventArgs
    {
        public bool ImportSuccessfull { get; set; }
        public List<string> SuccessfullyImportedFilePaths { get; set; }
    }
}
