/*
 * Decides whether a recent certificate input report exists for the current device, and caches its
 * input test sections in TestResults. It can later turn those sections into sensor test output
 * records, saved as a pdkdb XML file, and into display rows. ValidCertificateReportExists switches
 * the file handler to the Certificate_Input report type, clears the cached results, runs the check
 * and then restores the previous type. The check first tries a suspended workflow whose first
 * control detail is a TimeStamp less than seven days old. Otherwise it reads
 * Certificate_Input_<deviceId>.xml from the export path once its checksum, age and device id pass.
 * CreateMethodResultXml reads the sections and the suspend timestamp that the check stored.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager
{
    using System.Xml.XPath;
    using SevenDirectCertificateReport = CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport;

    public class SevenDirectCertificateReportDataManager : ISevenDirectCertificateReportDataManager, IUniqueExtension
    {
        #region construct

        /// <summary>
        /// The device id is read once as a string. It names the report file and must equal the
        /// report's DsmDeviceId attribute.
        /// </summary>
        public SevenDirectCertificateReportDataManager(ICore core, ICustomerReportFileHandler customerReportFileHandler)
        {
            _deviceId = core.Context.DsmDevice.Id.ToString();
            _customerReportFileHandler = customerReportFileHandler;
        }

        #endregion

        #region public interface
        /// <summary>
        /// The caller's current report type is saved before switching and put back afterwards, so
        /// the check does not change which report the handler works on.
        /// </summary>
        public bool ValidCertificateReportExists()
        {
            var activeTypeOfCustomerReport = _customerReportFileHandler.GetActTypeOfCustomerReport();
            _customerReportFileHandler.SetActTypeOfCustomerReport(_typeOfReport);
            // The cast works because every value was created as a Dictionary in the field
            // initializer. Clearing drops results from an earlier call and avoids duplicate keys
            // for the unguarded Add in GetDataFromSuspendedWorkflow.
            foreach (var results in _testResults.Values)
            {
                ((Dictionary<SevenDirectTest, ICustomerReportItem>)results).Clear();
            }
            var ergebnis = IsValidCertificateReportExisting();
            _customerReportFileHandler.SetActTypeOfCustomerReport(activeTypeOfCustomerReport);
            return ergebnis;
        }

        /// <summary>
        /// Exposes the same dictionary instances read-only, so callers see every later clear and
        /// refill.
        /// </summary>
        public IReadOnlyDictionary<CertificateWorkflowSection,
                                  IReadOnlyDictionary<SevenDirectTest, ICustomerReportItem>> TestResults => _testResults;
        #endregion

        #region implementation
        /// <summary>
        /// Per instance, so each instance reads the reports of its own device.
        /// </summary>
        private readonly string _deviceId;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// Set only on the suspended-workflow path. After a report-file load it keeps its earlier
        /// value, which is the DateTime default on a fresh instance, and that value becomes
        /// finished_date_time.
        /// </summary>
        private DateTime _suspendDateTime;

        /// <summary>
        /// Only the Inputs list is iterated by this class.
        /// </summary>
        private readonly Dictionary<CertificateWorkflowSection, List<SevenDirectTest>> _testLists =
            new Dictionary<CertificateWorkflowSection, List<SevenDirectTest>>
            {
                {
                    CertificateWorkflowSection.Inputs, new List<SevenDirectTest>
                    {
                        SevenDirectTest.Inputs,
                        SevenDirectTest.InputsConductivity,
                        SevenDirectTest.InputsResistivity
                    }
                },
                {
                    CertificateWorkflowSection.Outputs, new List<SevenDirectTest>
                    {
                        SevenDirectTest.Inputs,
                        SevenDirectTest.InputsConductivity,
                        SevenDirectTest.InputsResistivity
                    }
                }
            };

        private readonly Dictionary<CertificateWorkflowSection, IReadOnlyDictionary<SevenDirectTest, ICustomerReportItem>> _testResults =
            new Dictionary<CertificateWorkflowSection, IReadOnlyDictionary<SevenDirectTest, ICustomerReportItem>>
            {
                {
                    CertificateWorkflowSection.Inputs, new Dictionary<SevenDirectTest, ICustomerReportItem>()
                },
                {
                    CertificateWorkflowSection.Outputs, new Dictionary<SevenDirectTest, ICustomerReportItem>()
                }
            };

        /// <summary>
        /// The fixed report type both switches the handler and builds the file name. Its enum name
        /// gives, for example, "Certificate_Input_" + deviceId + ".xml".
        /// </summary>
        private static TypeOfReport _typeOfReport => TypeOfReport.Certificate_Input;

        private bool IsValidCertificateReportExisting()
        {
            // The suspended path returns true only if it produced Inputs entries. In every other
            // case the code falls through to the exported report file.
            if (_customerReportFileHandler.WasSuspended())
            {
                var workflowControlDetails = new SevenDirectCertificateReport(_customerReportFileHandler.GetActCustomerReport(), "").GetWorkflowControlDetails();
                // The timestamp must be the first child, with item id "TimeStamp". Its title is
                // parsed with DateTime.Parse under the current culture.
                if (workflowControlDetails.getNoOfChildren() > 0 && workflowControlDetails.getChild(0).getItemId() == "TimeStamp")
                {
                    var dateTime = DateTime.Parse(workflowControlDetails.getChild(0).getTitle());
                    if (DateIsValid(dateTime))
                    {
                        _suspendDateTime = dateTime;
                        GetDataFromSuspendedWorkflow();
                        if (_testResults[CertificateWorkflowSection.Inputs].Any())
                        {
                            return true;
                        }
                    }
                }
            }
            var path = CommonBaseConstants.CertificateExportStoragePath;
            // With no export folder there can be no report, so false is returned without touching
            // the file system further.
            if (!Directory.Exists(path))
            {
                return false;
            }
            var filename = $"{_typeOfReport}_{_deviceId}.xml";
            var reportPath = Path.Combine(path, filename);
            if (!File.Exists(reportPath) || !ReportIsValid(reportPath))
            {
                return false;
            }
            GetDataFromReport(reportPath);
            // Either section with entries counts as a valid report.
            if(_testResults[CertificateWorkflowSection.Inputs].Any() || _testResults[CertificateWorkflowSection.Outputs].Any())
            {
                return true;
            }
            return false;
        }

        private bool DateIsValid(DateTime reportDateTime)
        {
            // The report's age is measured in fractional days. One 6.9 days old is accepted, and
            // one exactly 7 days old is rejected. A future timestamp gives a negative span and is
            // accepted.
            if ((DateTime.Now - reportDateTime).TotalDays >= 7)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checks run in this order: checksum, then the Timestamp attribute exists and is under
        /// seven days old, then DsmDeviceId exists and equals this device's id by exact string
        /// comparison. The first failure returns false.
        /// </summary>
        private bool ReportIsValid(string reportFullPath)
        {
            if (!PdkDbUtility.IsChecksumValid(reportFullPath))
            {
                return false;
            }
            var reportDoc = new XmlDocument();
            reportDoc.Load(reportFullPath);
            var report = reportDoc.DocumentElement;
            if (report?.Attributes["Timestamp"] == null)
            {
                return false;
            }
            var doc = report.GetAttribute("Timestamp");
            var dateTime = DateTime.Parse(doc);
            if (!DateIsValid(dateTime))
            {
                return false;
            }
            if (report.Attributes["DsmDeviceId"] == null)
            {
                return false;
            }
            if (report.GetAttribute("DsmDeviceId") != _deviceId)
            {
                return false;
            }
            return true;
        }

        private void GetDataFromReport(string reportFullPath)
        {
            var reportDoc = new XmlDocument();
            reportDoc.Load(reportFullPath);
            // Of the listed tests only SevenDirectTest.Inputs is processed. The ContainsKey guard
            // stops a second Add of the same key.
            foreach (var test in _testLists[CertificateWorkflowSection.Inputs])
            {
                if (!_testResults[CertificateWorkflowSection.Inputs].ContainsKey(test) && test == SevenDirectTest.Inputs)
                {
                    var node = GetXmlNode(ref reportDoc);
                    var valid = true;
                    if (node != null)
                    {
                        var testDataRanges = SevenDirectTest.Inputs;
                        // The child count of the exported table picks the range variant: 2
                        // children mean conductivity, 5 mean resistivity, and any other count
                        // keeps the generic Inputs ranges. The section is still stored under the
                        // Inputs key.
                        if (node.HasChildNodes && node.ChildNodes.Count == 2)
                        {
                            testDataRanges = SevenDirectTest.InputsConductivity;
                        }
                        else if (node.HasChildNodes && node.ChildNodes.Count == 5)
                        {
                            testDataRanges = SevenDirectTest.InputsResistivity;
                        }
                        // The section is named by the test's enum name, "Inputs", which
                        // CreateMethodResultXml later parses back with Enum.TryParse.
                        var section = new Section(test.ToString(), "", "");
                        // valid is passed by reference so the helper can mark the section failed.
                        // The table is kept only if it has more than one child.
                        var table = SevenDirectTableHelper.GetTestMeasurementResultsTable(testDataRanges, CertificateWorkflowSection.Inputs, node,ref valid);
                        if (table != null && table.getNoOfChildren() > 1)
                        {
                            section.addChild(ref table);
                            section.setValue(valid ? strPassed : strFailed);
                            ((Dictionary<SevenDirectTest, ICustomerReportItem>)_testResults[CertificateWorkflowSection.Inputs]).Add(test, section);
                        }
                    }
                }
            }
        }
        private const string strPassed = "Passed";
        private const string strFailed = "Failed";

        private XmlNode GetXmlNode(ref XmlDocument doc)
        {
            // Absolute path from the document root to the nine-column inputs table inside the
            // "Certification Measurements" section. SelectSingleNode returns null when it is
            // absent.
            var xpath = "Report/Section[@Key='Certification Measurements']/NineColumnTable[@Key='InputsTestForExport']";
            return doc.SelectSingleNode(xpath);
        }


        private void GetDataFromSuspendedWorkflow()
        {
            // Only the first dictionary of the suspended tables is used. Its entries are added
            // without a ContainsKey check, which relies on the cache having been cleared first.
            var suspendedTables = new SevenDirectCertificateReport(_customerReportFileHandler.GetActCustomerReport(), "").GetSuspendedResultsTables();
            if (suspendedTables.Count > 0)
            {

                foreach (var test in _testLists[CertificateWorkflowSection.Inputs])
                {
                    if (suspendedTables[0].ContainsKey(test))
                    {
                        ((Dictionary<SevenDirectTest, ICustomerReportItem>)_testResults[CertificateWorkflowSection.Inputs]).Add(test, suspendedTables[0][test]);
                    }
                } 
            }
        }

        /// <summary>
        /// Builds one output record per numbered table row in the cached Inputs sections. It
        /// returns display rows for those records and then writes them to &lt;methodName&gt;.xml in
        /// the certificate temp folder.
        /// </summary>
        public void CreateMethodResultXml(string methodName, string userName, out List<CertificateTestResultItem> testResultItems)
        {
            var workflowTempPath = CommonBaseConstants.CertificateTempPath;
            var outputFile = methodName + ".xml";
            var filePath = Path.Combine(workflowTempPath, outputFile);
            var output = new MFSensorTestOutputRecord();
            var outputList = new List<SensorTestOutputRecord>();
            foreach (var table in _testResults[CertificateWorkflowSection.Inputs])
            {
                var section = table.Value;
                // Sections whose item id does not parse to a SevenDirectTest are skipped, as are
                // parsed tests that have no case.
                if(Enum.TryParse(section.getItemId(), out SevenDirectTest sevenDirectTest))
                    switch (sevenDirectTest)
                    {
                        case SevenDirectTest.Inputs:
                        case SevenDirectTest.InputsConductivity:
                        case SevenDirectTest.InputsResistivity:
                            FindAndAddOutputRecord(section, ref outputList);
                            break;
                    }
            }
            output.output_list = outputList.ToArray();
            output.user_name = userName;
            output.method_id = methodName;
            output.finished_date_time = _suspendDateTime;
            // The display rows come from the same record array that is saved, so the screen and
            // the file match.
            testResultItems = CreateTestResultStrings(output);
            var resources = new List<IGenericRecord> {output};
            // The temp folder is created on demand before saving.
            if (!Directory.Exists(workflowTempPath))
            {
                Directory.CreateDirectory(workflowTempPath);
            }

            var data = new pdkdb();
            data.resources = resources.ToArray<object>();
            // The file is written indented with four spaces, with CRLF line ends, UTF-8 without a
            // byte-order mark and no XML declaration.
            var setting = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true,
                IndentChars = "    ",
                NewLineChars = "\r\n",
                Encoding = new UTF8Encoding(false)
            };
            PdkDbUtility.SavePdkDb(data, filePath, setting);
        }

        /// <summary>
        /// Walks each table in the section and skips each table's child 0. A row is used only if
        /// its item id is an integer, and that integer selects its test type and temperature type.
        /// For example, a row with id "3" uses entry 3 of both helper arrays.
        /// </summary>
        private void FindAndAddOutputRecord(ICustomerReportItem section, ref List<SensorTestOutputRecord> outputList)
        {
            for (var i = 0; i < section.getNoOfChildren(); i++)
            {
                var child = section.getChild(i);
                for (var j = 1; j < child.getNoOfChildren(); j++)
                {
                    var reportItem = child.getChild(j);
                    if (!string.IsNullOrEmpty(reportItem.getItemId()) && int.TryParse(reportItem.getItemId(), out var index))
                    {
                        var record = CreateSensorTestOutputRecord(reportItem, index);
                        outputList.Add(record);
                    }
                }
            }
        }

        /// <summary>
        /// Children 0 to 8 hold, in order, the theory, applied, measured and tolerance value/unit
        /// pairs and then the result. Numbers are parsed with NumberStyles.Any under the invariant
        /// culture. Units must parse as ECommonUnit, or Enum.Parse throws. The result is true only
        /// for the exact text "True".
        /// </summary>
        private SensorTestOutputRecord CreateSensorTestOutputRecord(ICustomerReportItem item, int index)
        {
            var record = new SensorTestOutputRecord
            {
                test_type = SevenDirectTableHelper.SensorInputTestTestTypes[index],
                temperature_type = SevenDirectTableHelper.SensorInputTestTemperatureTypes[index],
                theory_value = new decfloat(decimal.Parse(item.getChild(0).getValue(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)),
                theory_unit = (ECommonUnit) Enum.Parse(typeof(ECommonUnit), item.getChild(1).getValue()),
                applied_value = new decfloat(decimal.Parse(item.getChild(2).getValue(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)),
                applied_unit = (ECommonUnit) Enum.Parse(typeof(ECommonUnit), item.getChild(3).getValue()),
                measured_value = new decfloat(decimal.Parse(item.getChild(4).getValue(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)),
                measured_unit = (ECommonUnit) Enum.Parse(typeof(ECommonUnit), item.getChild(5).getValue()),
                tolerance = new decfloat(decimal.Parse(item.getChild(6).getValue(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)),
                tolerance_unit = (ECommonUnit) Enum.Parse(typeof(ECommonUnit), item.getChild(7).getValue()),
                result = item.getChild(8).getValue() == "True"
            };
            return record;
        }

        /// <summary>
        /// A null output_list yields an empty list. Otherwise there is one item per record, in
        /// record order.
        /// </summary>
        private List<CertificateTestResultItem> CreateTestResultStrings(MFSensorTestOutputRecord outputRecord)
        {
            var strings = new List<CertificateTestResultItem>();
            var records = outputRecord.output_list?.ToList();
            if (records != null)
            {
                foreach (var record in records)
                {
                    var line = new CertificateTestResultItem(record);
                    strings.Add(line);
                }
            }
            return strings;
        }
        #endregion
    }
}
