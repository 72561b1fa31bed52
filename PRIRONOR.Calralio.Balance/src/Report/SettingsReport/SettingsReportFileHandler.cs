using System;
using System.IO;
using System.Xml.Serialization;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Keeps the suspended settings reports of each device (the report and its V2 form) until the
    /// report is exported, and writes the export file. Files live under the roaming application
    /// data folder, one pair per DSM device id.
    /// </summary>
    public class SettingsReportFileHandler
    {
        public SettingsReportFileHandler()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Example Instruments\LARS III\SettingsReport"))
        {
        }

        public SettingsReportFileHandler(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }

        /// <summary>
        /// E.g. device 42 and "SettingsReport.xml" give "42_SettingsReport.xml" in the folder.
        /// </summary>
        public string GetPath(IDsmDevice device, string fileName) =>
            Path.Combine(Folder, (device != null ? device.Id.ToString() : "Standalone") + "_" + fileName);

        public SettingsReport LoadSuspendedReport(IDsmDevice device, string fileName) => Load<SettingsReport>(GetPath(device, fileName));

        public SettingsReportV2 LoadSuspendedReportV2(IDsmDevice device, string fileName) => Load<SettingsReportV2>(GetPath(device, fileName));

        public void SaveSuspendedReport(IDsmDevice device, string fileName, SettingsReport report) => Save(GetPath(device, fileName), report, typeof(SettingsReport));

        public void SaveSuspendedReportV2(IDsmDevice device, string fileName, SettingsReportV2 report) => Save(GetPath(device, fileName), Plain(report), typeof(SettingsReportV2));

        public void DeleteSuspendedReport(IDsmDevice device, string fileName)
        {
            string path = GetPath(device, fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Writes the report to upload and gives its path.
        /// </summary>
        public string SaveExportFile(SettingsReportV2 report, string fileName)
        {
            string path = Path.Combine(Folder, fileName);
            Save(path, Plain(report), typeof(SettingsReportV2));
            return path;
        }

        /// <summary>
        /// Family reports derive from SettingsReportV2 only for their texts; the file holds the
        /// plain form, which every family reads back.
        /// </summary>
        private static SettingsReportV2 Plain(SettingsReportV2 report)
        {
            if (report == null || report.GetType() == typeof(SettingsReportV2))
            {
                return report;
            }

            var plain = new SettingsReportV2();
            plain.CopyV2FromSource(report);
            return plain;
        }

        private static T Load<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private static void Save(string path, object report, Type type)
        {
            if (report == null)
            {
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(type).Serialize(stream, report);
            }
        }
    }
}
