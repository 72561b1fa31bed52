/*
 * Keeps a customer report as a binary temp file for each device and report type, and uploads the
 * finished XML report to a remote service. CreateFile sets the current report type, which lives in
 * a static field shared by every instance, and writes an empty report. AddDataToFile then reads,
 * extends and rewrites that file for each added item. Derived classes turn the stored report into
 * XML through CreateDefReportXmlAsync. ExportReport or ExportReportAsync uploads the XML file with
 * the device's serial number, customer id and model. The file write and delete methods swallow
 * their errors.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler
{
    public abstract class CustomerReportBaseFileHandler : ICustomerReportFileHandler, ISharedExtension
    {
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Static, so every instance reads the device of the most recently constructed handler.
        /// </summary>
        private static IDsmDevice _actualDsmDevice;
        /// <summary>
        /// Static and shared: a type set through CreateFile or SetActTypeOfCustomerReport is seen
        /// by all handlers until it is changed.
        /// </summary>
        private static TypeOfReport actTypeOfReport = TypeOfReport.NoReport;
        private readonly ICore _core;
        private readonly IArmService _armService;

        /// <summary>
        /// An Export folder under the roaming application data folder; both the .bin temp files and
        /// the .xml reports go here.
        /// </summary>
        private readonly string OutputPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export");

        public CustomerReportBaseFileHandler(ICore core, IArmService armService)
        {
            _actualDsmDevice = core.Context.DsmDevice;
            _core = core;
            _armService = armService;
        }

        /// <summary>
        /// An explicit type wins, and NoReport falls back to the shared current type. For example,
        /// device Id 42 with both types NoReport gives 42_NoReport.bin in OutputPath.
        /// </summary>
        private string GetTempFilePath(TypeOfReport typeOfReport = TypeOfReport.NoReport)
        {
            return typeOfReport != TypeOfReport.NoReport
                ? Path.Combine(OutputPath, string.Format("{0}_{1}.bin", _actualDsmDevice.Id, typeOfReport)) 
                : Path.Combine(OutputPath, string.Format("{0}_{1}.bin", _actualDsmDevice.Id, actTypeOfReport));
        }
        /// <summary>
        /// Unlike the temp path, the file name holds only the report type, so all devices share one
        /// XML file for a given type.
        /// </summary>
        protected string GetFinalizedReportPath()
        {
            return Path.Combine(OutputPath, string.Format("{0}.xml", actTypeOfReport));
        }

        /// <summary>
        /// Only ExportReportAsync uses this hook; ExportReport reads the type name directly.
        /// </summary>
        protected virtual string GetDocumentTypeString()
        {
            return actTypeOfReport.ToString();
        }

        public async Task ExportReportAsync()
        {
            try
            {
                var serviceDocumentType = await _armService.GetServiceDocumentTypeAsync(GetDocumentTypeString());
                // Without a matching document type, the export returns silently and nothing is
                // uploaded.
                if (serviceDocumentType == null)
                {
                    return;
                }

                string serialNumber = _core.Context.DsmDevice.SerialNumber;
                string customerNumber = _core.Context.DsmDevice.DsmCustomer.Id;
                string modelName = _core.Context.DsmDevice.ModelName;

                var exportResult = await _armService.AddServiceFileAsync(serialNumber, customerNumber, serviceDocumentType,
                    GetFinalizedReportPath(),
                    ServiceTools.LarsIII, modelName);

                // A false result is turned into an exception so it is logged and rethrown like any
                // other failure.
                if (!exportResult)
                {
                    throw new Exception("Adding service file failed.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Report creation failed", ex);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public void ExportReport()
        {
            try
            {
                var serviceDocumentType = _armService.GetServiceDocumentType(actTypeOfReport.ToString());
                if (serviceDocumentType == null)
                {
                    return;
                }

                string serialNumber = _core.Context.DsmDevice.SerialNumber;
                string customerNumber = _core.Context.DsmDevice.DsmCustomer.Id;
                string modelName = _core.Context.DsmDevice.ModelName;

                var exportResult = _armService.AddServiceFile(serialNumber, customerNumber, serviceDocumentType,
                    GetFinalizedReportPath(),
                    ServiceTools.LarsIII, modelName);

                if (!exportResult)
                {
                    throw new Exception("Adding service file failed.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Report creation failed", ex);
                throw;
            }
        }

        public void DeleteFile(TypeOfReport reportType)
        {
            try
            {
                // Forcing a collection and waiting for finalizers lets unreachable objects that
                // still hold the file release it before the delete.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                File.Delete(GetTempFilePath(reportType));
            }
            catch (Exception)
            {
            }
        }

        public abstract Task CreateDefReportXmlAsync(TypeOfReport typeOfReport);

        /// <summary>
        /// Builds the report for the shared current type.
        /// </summary>
        public async Task CreateDefReportXmlAsync()
        {
            await CreateDefReportXmlAsync(actTypeOfReport);
        }

        public virtual void CreateFile(TypeOfReport reportType)
        {
            // The type is stored before any file work, so it changes even when the steps below
            // fail.
            actTypeOfReport = reportType;

            try
            {
                // Removes any earlier temp file for this device and type, so the report starts
                // over.
                File.Delete(GetTempFilePath());
            }
            catch (Exception)
            {
            }
            try
            {
                if (!Directory.Exists(OutputPath))
                {
                    Directory.CreateDirectory(OutputPath);
                }
                // The handle from File.Create is closed at once so the serializer can open the
                // file itself.
                File.Create(GetTempFilePath()).Close();
                BinarySerializer.WriteToBinaryFile(GetTempFilePath(), new CustomerReport());
            }
            catch (Exception)
            {
            }
        }

        public CustomerReport GetActCustomerReport()
        {
            try
            {
                // Any read error, such as a missing file, yields a fresh empty CustomerReport
                // instead of an exception.
                return BinarySerializer.ReadFromBinaryFile<CustomerReport>(GetTempFilePath());
            }
            catch (Exception)
            {
                return new CustomerReport();
            }
        }

        public void SetActTypeOfCustomerReport(TypeOfReport reportType)
        {
            actTypeOfReport = reportType;
        }

        public TypeOfReport GetActTypeOfCustomerReport()
        {
            return actTypeOfReport;
        }

        public void AddDataToFile<T>(T objectToAdd)
        {
            try
            {
                // Each call reads the whole report, adds one item and rewrites the file. An object
                // that is not an ICustomerReportItem fails the cast and, like any other error, is
                // dropped without notice.
                var actCustomerReport = BinarySerializer.ReadFromBinaryFile<CustomerReport>(GetTempFilePath());
                actCustomerReport.addItemToMainContent((ICustomerReportItem)objectToAdd);
                BinarySerializer.WriteToBinaryFile(GetTempFilePath(), actCustomerReport);
            }
            catch (Exception)
            {
            }
        }

        public bool WasSuspended()
        {
            var actCustomerReport = GetActCustomerReport();
            if (actCustomerReport == null)
            {
                return false;
            }
            var actCount = actCustomerReport.getNoOfChildren();
            int index = 0;
            ICustomerReportItem ReportItem = null;
            bool mainContenExists = false;

            // Stops at the first child whose class name is MainContent.
            for (; index < actCount && !mainContenExists; index++)
            {
                if (actCustomerReport.getChild(index).getClassName() == "MainContent")
                {
                    ReportItem = actCustomerReport.getChild(index);
                    mainContenExists = true;
                }
            }

            if (ReportItem != null)
            {
                actCount = ReportItem.getNoOfChildren();
                for (index = 0; index < actCount; index++)
                {
                    // A report counts as suspended when a child has the InfoTableRow item id and
                    // the WarningControl name as its title; the first such child returns true.
                    if (ReportItem.getChild(index).getItemId() == TypeOfControl.InfoTableRow.ToString())
                    {
                        if (ReportItem.getChild(index).getTitle() == TypeOfWorkflowControl.WarningControl.ToString())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected async Task<Device> GetDeviceInformation()
        {
            // Uses the device id from the current context, not the static device.
            return await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
        }

        public async Task<string> GetSignatureFile()
        {
            var userInformation = await _armService.GetUserInformationAsync();
            if (userInformation == null)
            {
                throw new DsmNoUserException();
            }

            string rightsManagementData = await _armService.GetRightsManagementDataAsync(userInformation.TechnicianID,
                ServiceTools.LarsIII);

            XmlDocument rightsManagementXML = new XmlDocument();
            // LoadXml throws XmlException when the returned data is not well-formed XML. Either
            // that or a missing DRM/UserDetails/SignatureFile node ends the call with an
            // exception.
            rightsManagementXML.LoadXml(rightsManagementData);
            XmlNode node = rightsManagementXML.SelectSingleNode("DRM/UserDetails/SignatureFile");
            if (node == null)
            {
                throw new DsmServiceProviderException();
            }
            return node.InnerText;
        }
    }
}
