using System;
using System.Globalization;
using System.IO;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.WorkflowBase;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager
{
    /// <summary>
    /// Keeps a copy of the finished certificate report of the connected device in the export
    /// folder, under the name the report data manager looks for ("RawData_&lt;device id&gt;.xml").
    /// The copy is stamped with the time it was stored and the device id, and then carries a
    /// checksum, so that the data manager can tell a current, unchanged report of this device.
    /// </summary>
    public class OsmanthusCertificateReportStoreManager : IOsmanthusCertificateReportStoreManager, IUniqueExtension
    {
        private readonly ICore _core;

        public OsmanthusCertificateReportStoreManager(ICore core)
        {
            _core = core;
        }

        public void StoreCertificateReport(string certificateReportFullPath)
        {
            if (string.IsNullOrEmpty(certificateReportFullPath) || !File.Exists(certificateReportFullPath))
            {
                return;
            }

            var deviceId = _core.Context.DsmDevice.Id.ToString();
            var document = new XmlDocument();
            document.Load(certificateReportFullPath);
            if (document.DocumentElement == null)
            {
                return;
            }

            document.DocumentElement.RemoveAttribute("checksum");
            document.DocumentElement.SetAttribute("Timestamp", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
            document.DocumentElement.SetAttribute("DsmDeviceId", deviceId);
            XmlChecksum.SetupCheckSum(document);

            var folder = CommonBaseConstants.CertificateExportStoragePath;
            Directory.CreateDirectory(folder);
            document.Save(Path.Combine(folder, string.Format("{0}_{1}.xml", TypeOfReport.RawData, deviceId)));
        }
    }
}
