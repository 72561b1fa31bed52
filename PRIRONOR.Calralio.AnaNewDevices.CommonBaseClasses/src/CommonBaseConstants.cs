/*
 * Builds folder paths under the current user's roaming application-data folder; every property
 * recomputes its path on each read and none of them creates the folder on disk.
 */
using System;
using System.IO;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses
{
    public static class CommonBaseConstants
    {
        public static string ConfigDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Synerex Alnolor\\DSM\\LARS III\\Data\\AnaCalAndAdjustConfigData");

        /// <summary>
        /// Resolves to the same folder as CertificateTempPath, so files from both end up in one
        /// directory.
        /// </summary>
        public static string StdTempPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export\Temp");

        public static string CertificateTempPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export\Temp");

        public static string CertificateExportPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export");

        public static string CertificateExportStoragePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export\Stored");
    }
}
