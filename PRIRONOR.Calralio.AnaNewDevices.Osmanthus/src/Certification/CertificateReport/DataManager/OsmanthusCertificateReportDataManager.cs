/*
 * Decides whether usable certificate test results already exist for this device and loads them
 * into per-section result maps. ValidCertificateReportExists clears the maps, then tries a
 * suspended workflow whose timestamp is under seven days old. If that yields no AsFound results,
 * it falls back to an exported raw-data XML file named after the device. That file must pass a
 * checksum, carry a recent Timestamp and match the device id before its tables are parsed into the
 * maps. TestResults exposes the filled maps read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager
{
    public class OsmanthusCertificateReportDataManager : IOsmanthusCertificateReportDataManager, IUniqueExtension
    {
        /// <summary>
        /// Per instance, so each instance reads the reports of its own device.
        /// </summary>
        private readonly string _deviceId;
        /// <summary>
        /// Sets which report type is active and supplies the current customer report for the
        /// suspended-workflow path.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// Always RawData; it is used to build the exported file name, so for device id 42 the file
        /// is RawData_42.xml.
        /// </summary>
        private static TypeOfReport _typeOfReport
        {
            get { return TypeOfReport.RawData; }
        }

        public IReadOnlyDictionary<CertificateWorkflowSection, IReadOnlyDictionary<OsmanthusTest, ICustomerReportItem>> TestResults
        {
            get { return _testResults; }
        }

        /// <summary>
        /// Lists which tests to look for in each section; both sections expect the same two tests.
        /// These lists drive both import paths.
        /// </summary>
        private readonly Dictionary<CertificateWorkflowSection, List<OsmanthusTest>> _testLists = new Dictionary
            <CertificateWorkflowSection, List<OsmanthusTest>>
        {
            {
                CertificateWorkflowSection.AsFound,
                new List<OsmanthusTest>
                {
                    OsmanthusTest.PhotometricNoiseNoRefFile,
                    OsmanthusTest.BaselineFlatness
                }
            },
            {
                CertificateWorkflowSection.AsLeft,
                new List<OsmanthusTest>
                {
                    OsmanthusTest.PhotometricNoiseNoRefFile,
                    OsmanthusTest.BaselineFlatness
                }
            }
        };
        /// <summary>
        /// These result maps are cleared at the start of each check, and entries are added once per
        /// test.
        /// </summary>
        private readonly Dictionary<CertificateWorkflowSection, IReadOnlyDictionary<OsmanthusTest, ICustomerReportItem>> _testResults = new Dictionary
            <CertificateWorkflowSection, IReadOnlyDictionary<OsmanthusTest, ICustomerReportItem>>
        {
            {
                CertificateWorkflowSection.AsFound,
                new Dictionary<OsmanthusTest, ICustomerReportItem>()
            },
            {
                CertificateWorkflowSection.AsLeft,
                new Dictionary<OsmanthusTest, ICustomerReportItem>()
            }
        };

        public OsmanthusCertificateReportDataManager(ICore core, ICustomerReportFileHandler customerReportFileHandler)
        {
            // The device id is captured once here; it names the exported file and must equal the
            // file's DsmDeviceId attribute.
            _deviceId = core.Context.DsmDevice.Id.ToString();
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Returns true as soon as one source yields results; the maps keep whatever was loaded, so
        /// callers read TestResults after this call.
        /// </summary>
        public bool ValidCertificateReportExists()
        {
            _customerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport.RawData);
            // The maps are stored as IReadOnlyDictionary but were created as Dictionary, so the
            // cast allows them to be cleared. This keeps a previous call's results from leaking
            // into this check.
            foreach (var results in _testResults.Values)
            {
                ((Dictionary<OsmanthusTest, ICustomerReportItem>) results).Clear();
            }
            if (_customerReportFileHandler.WasSuspended())
            {
                var lastWorkflowElement = new OsmanthusCertificateReport(_customerReportFileHandler.GetActCustomerReport())
                    .GetWorkflowControlDetails();

                // The first child of the workflow control details must be an item with id
                // TimeStamp; its title is parsed as the report time, and DateTime.Parse throws if
                // that text is not a date.
                if (lastWorkflowElement.getNoOfChildren() > 0 && lastWorkflowElement.getChild(0).getItemId() == "TimeStamp")
                {
                    var reportTime = DateTime.Parse(lastWorkflowElement.getChild(0).getTitle());

                    if (DateIsValid(reportTime))
                    {
                        GetDataFromSuspendedWorkflow();

                        // Only AsFound results count here; if none were recovered, the method goes
                        // on to the exported file instead of returning false.
                        if (_testResults[CertificateWorkflowSection.AsFound].Any())
                        {
                            return true;
                        }
                    }
                }
            }

            var certificateExportStoragePath = CommonBaseConstants.CertificateExportStoragePath;

            if (!Directory.Exists(certificateExportStoragePath))
            {
                return false;
            }

            var resultsFileName = string.Format("{0}_{1}.xml", _typeOfReport, _deviceId);
            var resultsFullPath = Path.Combine(certificateExportStoragePath, resultsFileName);

            // The checksum and date checks run only when the file exists, because the condition
            // short-circuits.
            if (!File.Exists(resultsFullPath) || !ReportIsValid(resultsFullPath))
            {
                return false;
            }

            GetDataFromReport(resultsFullPath);

            // Unlike the suspended path, results in either section are enough here.
            if (_testResults[CertificateWorkflowSection.AsFound].Any() || _testResults[CertificateWorkflowSection.AsLeft].Any())
            {
                return true;
            }

            return false;
        }

        private bool DateIsValid(DateTime reportDateTime)
        {
            // A report exactly 7.0 days old or older is stale; one taken 6.9 days ago is still
            // accepted.
            if ((DateTime.Now - reportDateTime).TotalDays >= 7)
            {
                return false;
            }

            return true;
        }

        private bool ReportIsValid(string reportFullPath)
        {
            // The checksum is checked before the XML is loaded, so a tampered or damaged file is
            // rejected without being parsed.
            if (!PdkDbUtility.IsChecksumValid(reportFullPath))
            {
                return false;
            }

            var doc = new XmlDocument();
            doc.Load(reportFullPath);
            var rootNode = doc.DocumentElement;

            // A missing root element or a missing Timestamp attribute rejects the file, as does a
            // stale timestamp.
            if (rootNode?.Attributes["Timestamp"] != null)
            {
                var reportTime = DateTime.Parse(rootNode.GetAttribute("Timestamp"));

                if (!DateIsValid(reportTime))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // The file must name this exact device; a missing DsmDeviceId rejects it as well.
            if (rootNode.Attributes["DsmDeviceId"] != null)
            {
                if (rootNode.GetAttribute("DsmDeviceId") != _deviceId)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        private void GetDataFromReport(string reportFullPath)
        {
            var doc = new XmlDocument();
            doc.Load(reportFullPath);

            if (doc.SelectNodes("Report/Section[@Key='MergedTestResults']") == null)
            {
                return;
            }

            foreach (var testList in _testLists.Keys)
            {
                foreach (var expectedTest in _testLists[testList])
                {
                    // The table key joins the test and section names, for example
                    // BaselineFlatnessAsLeft.
                    var tableKey = string.Format("{0}{1}", expectedTest, testList);
                    string labeledColumnsTable;

                    // The noise test is stored in a four-column table and all other tests in
                    // three-column tables. The element names are built from this word, such as
                    // LabeledFourColumnsTable and LabeledFourColumnsRow.
                    if (expectedTest == OsmanthusTest.PhotometricNoiseNoRefFile)
                    {
                        labeledColumnsTable = "Four";
                    }
                    else
                    {
                        labeledColumnsTable = "Three";
                    }

                    var foundTable = doc.SelectSingleNode(string.Format("Report/Section[@Key='MergedTestResults']/Labeled{0}ColumnsTable[@Key='{1}']/Labeled{2}ColumnsRow", labeledColumnsTable, tableKey, labeledColumnsTable));

                    // SelectSingleNode returns only the first matching row node. The ContainsKey
                    // check avoids the exception Dictionary.Add throws on a duplicate key.
                    if (foundTable != null && !_testResults[testList].ContainsKey(expectedTest))
                    {
                        var importedTable = OsmanthusTableHelper.GetMeasurementResultsTable(expectedTest, foundTable);

                        // Tables with one child or fewer are not stored, so that test stays absent
                        // from the section's map.
                        if (importedTable != null && importedTable.getNoOfChildren() > 1)
                        {
                            ((Dictionary<OsmanthusTest, ICustomerReportItem>) _testResults[testList]).Add(expectedTest, importedTable);
                        }
                    }
                }
            }
        }

        private void GetDataFromSuspendedWorkflow()
        {
            var suspendedTables =
                    new OsmanthusCertificateReport(_customerReportFileHandler.GetActCustomerReport()).
                    GetSuspendedResultsTables();

            // Only the first suspended table set is used, and only for the AsFound section; AsLeft
            // is never filled from a suspended workflow.
            if (suspendedTables.Count > 0)
            {
                foreach (var test in _testLists[CertificateWorkflowSection.AsFound])
                {
                    // Tests missing from the suspended set are skipped, so the AsFound map may
                    // hold just one of the two expected tests.
                    if (suspendedTables[0].ContainsKey(test))
                    {
                        ((Dictionary<OsmanthusTest, ICustomerReportItem>) _testResults[CertificateWorkflowSection.AsFound]).Add(test, suspendedTables[0][test]);
                    }
                }
            }
        }
    }
}
