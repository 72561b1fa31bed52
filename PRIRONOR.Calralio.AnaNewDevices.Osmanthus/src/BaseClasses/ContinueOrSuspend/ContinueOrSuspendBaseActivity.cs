/*
 * Base activity for the continue-or-suspend step. Before the base class writes its customer-report
 * entry, it collects the result files recorded after the last workflow control and verifies their
 * checksums in the certificate temp folder. It then appends one section per test built from each
 * file and deletes that file. A checksum failure raises the checksum error and then throws, so
 * nothing is appended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend
{
    public abstract class ContinueOrSuspendBaseActivity : AnaNewDevicesDefineNextStepsBaseActivity
    {
        #region Declaration
        /// <summary>
        /// The same handler is passed to the base constructor; it is kept here to read the current
        /// report and to append sections.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        #endregion

        #region Properties
        public override string Name => Properties.OsmanthusText.ContinueOrSuspendTitle;
        #endregion

        #region Constructor
        public ContinueOrSuspendBaseActivity(IRecordService recordService, IContinueOrSuspendList continueOrSuspendList, ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, continueOrSuspendList, customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }
        #endregion

        #region Method
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            OsmanthusMaintenanceReport maintenanceReport = new OsmanthusMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), null, "");
            Dictionary<OsmanthusTest, string> resultFileNamesDictionary = maintenanceReport.GetResultFileNamesAfterLastWorkflowControl();
            // All listed names are checked together before any file is read, so one bad checksum
            // stops every section from being added.
            if (!PdkDbUtility.AreCheckSumsValid(resultFileNamesDictionary.Values, CommonBaseConstants.CertificateTempPath))
            {
                InitializeChecksumError();
                throw new Exception();
            }

            AddResultsInLastSection(resultFileNamesDictionary);
        }

        private void AddResultsInLastSection(Dictionary<OsmanthusTest, string> resultsFileNamesInLastSection)
        {
            foreach (KeyValuePair<OsmanthusTest, string> item in resultsFileNamesInLastSection)
            {
                // Tests with an empty file name get no section.
                if (item.Value != string.Empty)
                {
                    string filePath = Path.Combine(CommonBaseConstants.CertificateTempPath, item.Value);
                    ExecutorResult result;
                    // Tables are always built for the AsFound section, and the out parameter
                    // supplies the verdict that becomes the section's value.
                    List<ICustomerReportItem> resultTables = OsmanthusTableHelper.GetMeasurementResultsTables(item.Key, filePath, CertificateWorkflowSection.AsFound, out result);
                    Section section = new Section(item.Key.ToString(), "", result.ToString());
                    foreach (ICustomerReportItem table in resultTables)
                    {
                        // addChild takes a ref argument and a foreach variable cannot be passed by
                        // ref, hence the local copy.
                        ICustomerReportItem tableCopy = table;
                        section.addChild(ref tableCopy);
                    }
                    _customerReportFileHandler.AddDataToFile(section);
                    // The file is removed only after its section has been handed to the handler.
                    File.Delete(filePath);
                }
            }
        }
        #endregion
    }
}
