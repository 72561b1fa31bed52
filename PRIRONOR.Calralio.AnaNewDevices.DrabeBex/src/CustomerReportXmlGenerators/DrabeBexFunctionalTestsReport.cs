/*
 * Builds the section tree for a DrabeBex functional test certificate by overriding the hooks of
 * CertificateBaseReport and writes it out through DrabeBexFunctionalTestsReportXmlGenerator.
 * Device results are pulled from the report content by matching child item ids against
 * DrabeBexActivity member names and grouped into a functional tests section and an adjustments
 * section. Device status tables are filled from the "CertificateData" child of ContentItem. The
 * summary table lists as-found results that are Finished or Failed. The signature file and device
 * information are stored by the two Update methods and handed back through the overridden
 * properties; until those are called they return an empty string and null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using CreateReport = PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Style.Converter;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    /// <summary>
    /// Certificate report whose title, procedure and end-of-document sections are all marked with
    /// "NotStandard" metadata set to "true", and whose measurement content is regrouped by
    /// activity.
    /// </summary>
    public class DrabeBexFunctionalTestsReport : CertificateBaseReport
    {
        /// <summary>
        ///     For saving the customer signature file
        /// </summary>
        private string _signatureFile = string.Empty;

        /// <summary>
        ///     For saving the device information
        /// </summary>
        private Device _deviceInformation;

        /// <summary>
        ///     Initializes a new instance of the PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators.DrabeBexFunctionalTestsReport class.
        /// </summary>
        public DrabeBexFunctionalTestsReport(ICustomerReport customerReport) : base(customerReport)
        {
        }

        /// <summary>
        /// Summary task names are looked up as display attributes on this enum, so summary keys
        /// must be DrabeBexActivity values.
        /// </summary>
        protected override Type TestTypeEnum => typeof(DrabeBexActivity);

        protected override string FrontPageTitle => DrabeBexText.DrabeBexFunctionalTestReportFrontPageTitle;

        protected override string ProcedureText => DrabeBexText.FunctionalTestReportProcedureText;

        /// <summary>
        ///     Define if the certificate should include a Signature section
        /// </summary>
        /// <returns>true</returns>
        protected override bool AddSignature => true;

        /// <summary>
        ///     Define if the certificate should include the DeviceInformation section
        /// </summary>
        /// <returns>true</returns>
        protected override bool AddDeviceInformationSection => true;

        /// <summary>
        ///     Returns the customer signature file
        /// </summary>
        protected override string SignatureFile => _signatureFile;

        /// <summary>
        ///     Returns the device information which will be written to the report
        /// </summary>
        protected override Device DeviceInformation => _deviceInformation;

        /// <summary>
        /// Gives the title section the fixed id "ReportTitle" and tags it with the NotStandard
        /// marker, so it is not a plain untagged section.
        /// </summary>
        protected override ICustomerReportItem CreateTitleSection(string frontPageTitle)
        {
            var titleSection = new Section("ReportTitle", frontPageTitle);
            titleSection.addMetaData("NotStandard", "true");
            return titleSection;
        }

        /// <summary>
        /// The heading comes from WorkflowBaseText.Procedure and the id is "TitlePage";
        /// ProcedureText is not read here.
        /// </summary>
        protected override Section CreateProcedureSection()
        {
            var procedureSection = new Section("TitlePage", WorkflowBaseText.Procedure);
            procedureSection.addMetaData("NotStandard", "true");
            return procedureSection;
        }

        /// <summary>
        /// Returns exactly two sections in fixed order, functional tests first and adjustments
        /// second, both built by GetSection from the same content item.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            return new List<Section>
            {
                CreateFunctionalTestsSection(content),
                CreateAdjustmentsSection(content)
            };
        }

        /// <summary>
        ///     Creates a section for functional tests
        /// </summary>
        /// <param name="content">Items from device</param>
        protected Section CreateFunctionalTestsSection(ICustomerReportItem content)
        {
            // The order of this list sets the order of the sub-sections in the output; an activity
            // with no matching child in the content adds nothing.
            var basicTests = new List<DrabeBexActivity>
            {
                DrabeBexActivity.BasicTests,
                DrabeBexActivity.MechanicalTests,
                DrabeBexActivity.SensorTests,
                DrabeBexActivity.PumpsTest,
                DrabeBexActivity.PxPumpsManualTest,
                DrabeBexActivity.StirrerTest,
                DrabeBexActivity.CoverUpTest,
                DrabeBexActivity.OptionsTests,
                DrabeBexActivity.KfManualTests,
                DrabeBexActivity.ManualValveTest,
                DrabeBexActivity.PressureLeakageTests
            };

            return GetSection(content, DrabeBexText.FunctionalTestTitle, basicTests);
        }

        /// <summary>
        ///     Creates a section for adjustments.
        /// </summary>
        /// <param name="content">Items from device</param>
        protected Section CreateAdjustmentsSection(ICustomerReportItem content)
        {
            // MechanicalTestsAfterAdjustment is grouped with the adjustments rather than with
            // MechanicalTests in the functional tests list.
            var adjustmentsTests = new List<DrabeBexActivity>
            {
                DrabeBexActivity.ArmRackAdjustment,
                DrabeBexActivity.TowerAdjustment,
                DrabeBexActivity.RotationPositionAdjustment,
                DrabeBexActivity.RinsingStationAdjustment,
                DrabeBexActivity.MechanicalTestsAfterAdjustment
            };

            return GetSection(content, Text.Adjustments, adjustmentsTests);
        }

        /// <summary>
        /// For each activity in list order, finds the matching child of content and copies all of
        /// that child's children into a new section with an empty id and the given title. If
        /// content is null, the section is returned with no children. Example: with children
        /// [BasicTests(a, b), SensorTests(c)] and list [SensorTests, BasicTests], the section holds
        /// c, a, b.
        /// </summary>
        protected Section GetSection(ICustomerReportItem content, string title, List<DrabeBexActivity> list)
        {
            var section = new Section("", title);
            if (content != null)
            {
                foreach (var task in list)
                {
                    // The search runs from the last child to the first, so when the same activity
                    // id occurs more than once, the last occurrence is the one used.
                    for (var i = content.getNoOfChildren() - 1; i >= 0; i--)
                    {
                        // Children are matched by the enum member name. Renaming an
                        // DrabeBexActivity member breaks the match with the item ids coming from
                        // the device.
                        if (content.getChild(i).getItemId() == task.ToString())
                        {
                            var activity = content.getChild(i);

                            for (var j = 0; j < activity.getNoOfChildren(); j++)
                            {
                                var subSection = activity.getChild(j);
                                section.addChild(ref subSection);
                            }

                            // Stops after the first match so each activity contributes the
                            // children of one item only.
                            break;
                        }
                    }
                }
            }

            return section;
        }

        /// <summary>
        /// Plugs in the DrabeBex generator so this report gets its own XML prologue and serializer.
        /// </summary>
        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new DrabeBexFunctionalTestsReportXmlGenerator(filename, inReport);
        }

        /// <summary>
        /// Returns a section with empty id and title and no children, so nothing of substance is
        /// placed before the remarks.
        /// </summary>
        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            return new Section("", "");
        }

        /// <summary>
        /// Builds one Task/Result table from asFoundResults in the dictionary's enumeration order.
        /// Entries with any result other than Finished or Failed produce no row; an empty
        /// dictionary yields a table with only its header. Finished maps to the pass text and
        /// Failed to the fail text.
        /// </summary>
        protected override Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults, Dictionary<object, ExecutorResult> asLeftResults)
        {
            var summarySection = new Section("", WorkflowBaseText.Summary);
            var summaryTable = TableBuilder.createTable("", "", Text.Task, Text.Result);

            var converter = new EnumToDisplayAttributeConverter();
            foreach (var keyValuePair in asFoundResults)
            {
                if (keyValuePair.Value == ExecutorResult.Finished || keyValuePair.Value == ExecutorResult.Failed)
                {
                    // The converter returns an object; when it is null the XML-escaping step is
                    // skipped and a null name goes into the row.
                    var taskName = converter.Convert(keyValuePair.Key, TestTypeEnum, "Name", CultureInfo.InvariantCulture);

                    using (var stringWriter = new StringWriter())
                    {
                        if (taskName != null)
                        {
                            // The display name is passed through XmlSerializer so that characters
                            // such as '<' or '&' come back XML-escaped. The text between <string>
                            // and </string> is then cut out. For example "A & B" becomes "A &amp;
                            // B".
                            var serializer = new XmlSerializer(typeof(string));
                            serializer.Serialize(System.Xml.XmlWriter.Create(stringWriter), taskName);
                            var outputString = stringWriter.ToString();
                            // start is the index just past the opening tag and end is the index of
                            // the closing tag. If the output ends in "<string>A &amp; B</string>",
                            // the substring taken is "A &amp; B".
                            var start = outputString.IndexOf("<string>", StringComparison.InvariantCulture) + "<string>".Length;
                            var end = outputString.IndexOf("</string>", StringComparison.InvariantCulture);
                            taskName = outputString.Substring(start, end - start);
                        }
                    }

                    // The (string) cast requires the converter to return a string or null; any
                    // other type throws InvalidCastException here.
                    TableBuilder.addDataRowToTable((Table) summaryTable, "", "", (string) taskName,
                        asFoundResults[keyValuePair.Key] == ExecutorResult.Finished ? WorkflowBaseText.ChecklistResultPass : WorkflowBaseText.ChecklistResultFail);
                }
            }

            // The table is attached only after every row has been added.
            summarySection.addChild(ref summaryTable);
            return summarySection;
        }

        /// <summary>
        ///     Creates reportcontent 'before measurements'
        /// </summary>
        /// <returns>Section</returns>
        protected override Section CreateSectionBeforeMeasurements()
        {
            // Every value starts empty, so a field missing from the certificate data shows as a
            // blank cell instead of failing.
            var contentSoftwareVersion = string.Empty;
            var contentHardwareVersion = string.Empty;
            var contentRackType = string.Empty;
            var contentOperatingHours = string.Empty;
            var contentLastServiceDate = string.Empty;
            var contentRequiredPartsDetected = string.Empty;
            var contentType = string.Empty;
            var contentSerialNumber = string.Empty;
            var contentInstrumentSwVersion = string.Empty;
            // Scans every top-level child with id "CertificateData"; if several exist, a later one
            // overwrites values already read for the same field.
            var numberChildren = ContentItem.getNoOfChildren();
            for (var i = 0; i < numberChildren; i++)
            {
                if (ContentItem.getChild(i).getItemId() == "CertificateData")
                {
                    var numberCertificateData = ContentItem.getChild(i).getNoOfChildren();
                    for (var j = 0; j < numberCertificateData; j++)
                    {
                        var item = ContentItem.getChild(i).getChild(j);
                        var itemId = item.getItemId();

                        // Each item id is compared with an AdditionalCertificateData member name;
                        // the continue statements skip the remaining comparisons once one matches,
                        // and unknown ids are ignored.
                        if (itemId == CreateReport.AdditionalCertificateData.SoftwareVersion.ToString())
                        {
                            contentSoftwareVersion = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.HardwareVersion.ToString())
                        {
                            contentHardwareVersion = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.RackType.ToString())
                        {
                            contentRackType = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.OperatingHours.ToString())
                        {
                            contentOperatingHours = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.LastServiceDate.ToString())
                        {
                            contentLastServiceDate = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.RequiredPartsDetected.ToString())
                        {
                            contentRequiredPartsDetected = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.Type.ToString())
                        {
                            contentType = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.SerialNumber.ToString())
                        {
                            contentSerialNumber = item.getValue();
                            continue;
                        }

                        if (itemId == CreateReport.AdditionalCertificateData.InstrumentSoftwareVersion.ToString())
                            contentInstrumentSwVersion = item.getValue();
                    }
                }
            }

            // The element order is the contract with CreateDeviceStatusSection, which reads by
            // index: 0 software version, 1 hardware version, 2 rack type, 3 operating hours, 4
            // last service date, 5 required parts detected.
            var deviceInfo = new List<string>
            {
                contentSoftwareVersion,
                contentHardwareVersion,
                contentRackType,
                contentOperatingHours,
                contentLastServiceDate,
                contentRequiredPartsDetected
            };
            // Read by index in CreateDeviceStatusSection: 0 type, 1 serial number, 2 instrument
            // software version.
            var mainDevice = new List<string>
            {
                contentType,
                contentSerialNumber,
                contentInstrumentSwVersion
            };

            return CreateDeviceStatusSection(deviceInfo, mainDevice);
        }

        /// <summary>
        /// Produces one section holding two tables: a six-row device information table and a
        /// three-row main device table. Values are taken by fixed index, so deviceInfo needs at
        /// least six entries and mainDevice at least three, or the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Section CreateDeviceStatusSection(IReadOnlyList<string> deviceInfo, IReadOnlyList<string> mainDevice)
        {
            var section = new Section(string.Empty, DrabeBexText.DeviceStatus);

            // Add Device Information section
            var deviceTable = TableBuilder.createTable("", DrabeBexText.DeviceInformation, DrabeBexText.InstrumentInformation, Text.Data);

            // Add data rows
            TableBuilder.addDataRowToTable((Table) deviceTable, "", "", Text.SoftwareVersion, deviceInfo[0]); // Software Version
            TableBuilder.addDataRowToTable((Table) deviceTable, "", "", Text.HardwareVersion, deviceInfo[1]); // Hardware Version
            TableBuilder.addDataRowToTable((Table) deviceTable, "", "", DrabeBexText.RackType, deviceInfo[2]); // Rack Type 
            TableBuilder.addDataRowToTable((Table) deviceTable, "", "", DrabeBexText.OperatingHours, deviceInfo[3]); // Operating Hours
            TableBuilder.addDataRowToTable((Table) deviceTable, "", "", Text.LastServiceDate, deviceInfo[4]); // Last Service Date
            TableBuilder.addDataRowToTable((Table) deviceTable, "", "", DrabeBexText.AllRequiredPartsDetected, deviceInfo[5]); // Required Parts Detected

            // Add new device table to section
            section.addChild(ref deviceTable);

            // Add Main Device section
            var mainDeviceTable = TableBuilder.createTable("", DrabeBexText.MainDevice, DrabeBexText.InstrumentInformation, Text.Data);

            // Add data rows
            TableBuilder.addDataRowToTable((Table) mainDeviceTable, "", "", Text.Type, mainDevice[0]); // Type
            // The serial number label comes from PRIRONOR.Calralio.Properties.Text, not the
            // Balance Text alias used for the other labels.
            TableBuilder.addDataRowToTable((Table) mainDeviceTable, "", "", PRIRONOR.Calralio.Properties.Text.SerialNumber, mainDevice[1]); // Serial Number
            TableBuilder.addDataRowToTable((Table) mainDeviceTable, "", "", DrabeBexText.SWVersionInstrument, mainDevice[2]); // SW Version Instrument

            // Add new device table to section
            section.addChild(ref mainDeviceTable);

            // Returned as the section placed before the measurement sections.
            return section;
        }

        /// <summary>
        ///     Updates customer signature file for inserting into the test report certificate output
        ///     <param name="signatureFile">signatureFile</param>
        /// </summary>
        public void UpdateSignatureFile(string signatureFile)
        {
            // Stores the value returned by SignatureFile; it must be called before the base report
            // reads that property for the signature to appear.
            _signatureFile = signatureFile;
        }

        /// <summary>
        ///     Updates the device information of the instrument which will be written to the report
        ///     <param name="deviceInformation">deviceInformation</param>
        /// </summary>
        public void UpdateDeviceInformation(Device deviceInformation)
        {
            // Stores the value returned by DeviceInformation; until this is called that property
            // returns null.
            _deviceInformation = deviceInformation;
        }

        /// <summary>
        ///     Adding EndOfDocument section
        /// </summary>
        protected override Section AddEndOfDocumentSection()
        {
            // The last section gets the id "EndOfDocument", no title and the same NotStandard
            // marker as the title and procedure sections.
            var endOfDocumentSection = new Section("EndOfDocument", string.Empty);
            endOfDocumentSection.addMetaData("NotStandard", "true");
            return endOfDocumentSection;
        }
    }
}
