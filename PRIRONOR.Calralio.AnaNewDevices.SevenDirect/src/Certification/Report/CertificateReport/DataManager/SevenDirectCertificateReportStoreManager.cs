using System;
using System.IO;
using System.Text;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager
{
    /// <summary>
    /// This implementation of a certificate report store manager generates the stored certificate report with all test results. (as .xml)
    /// </summary>
    public class SevenDirectCertificateReportStoreManager : ISevenDirectCertificateReportStoreManager, IUniqueExtension
    {
        /// <summary>
        /// Per instance, so each instance writes its own device ID into the report and file name.
        /// </summary>
        private readonly string _deviceId;

        /// <summary>
        /// The device ID is read once here, so a report stored later still carries the ID of the
        /// device that was in context at construction.
        /// </summary>
        public SevenDirectCertificateReportStoreManager(ICore core)
        {
            _deviceId = core.Context.DsmDevice.Id.ToString();
        }

        /// <summary>
        /// Stores the certificate report to an xml file with the report name and deviceId as filename
        /// </summary>
        /// <param name="certificateReportFullPath"></param>
        public void StoreCertificateReport(string certificateReportFullPath)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.Load(certificateReportFullPath);
            var root = xmlDocument.DocumentElement;

            // Local time with four fractional digits and no offset, e.g.
            // "2024-03-05T14:07:09.1234"; it is stamped before the checksum so the checksum covers
            // it.
            var timestampFormatted = XmlConvert.ToString(DateTime.Now, "yyyy-MM-ddTHH:mm:ss.ffff");
            // If the loaded document has no root element, no attributes are set and the checksum
            // and save still run.
            root?.SetAttribute("Timestamp", timestampFormatted);
            root?.SetAttribute("DsmDeviceId", _deviceId);

            // Adding CheckSum
            XmlChecksum.SetupCheckSum(xmlDocument);

            // Save
            var xmlWriterSettings = new XmlWriterSettings
            {
                Indent = false,
                OmitXmlDeclaration = true,
                IndentChars = "",
                NewLineChars = "",
                Encoding = new UTF8Encoding(false)
            };

            // Example: "CertificateWithInputsTest.xml" for device 42 becomes "Certificate_42.xml",
            // so the inputs-test variant and the plain report land on the same file name.
            var fileName = Path.GetFileNameWithoutExtension(certificateReportFullPath);
            var fileNameWithoutInputTestPostfix = fileName.Replace("WithInputsTest", "");
            var fileNameWithDeviceId = $"{fileNameWithoutInputTestPostfix}_{_deviceId}.xml";
            var exportPath = CommonBaseConstants.CertificateExportStoragePath;
            // An existing file with the same report name and device ID is overwritten.
            var completeOutputFilePath = Path.Combine(exportPath, fileNameWithDeviceId);

            // Create directory if possible
            if (!Directory.Exists(exportPath))
                Directory.CreateDirectory(exportPath);

            // Save file
            using (var writer = XmlWriter.Create(completeOutputFilePath, xmlWriterSettings))
                xmlDocument.WriteTo(writer);
        }
    }
}
