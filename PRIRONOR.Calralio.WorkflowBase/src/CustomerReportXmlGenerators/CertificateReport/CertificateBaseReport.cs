/*
 * Builds a certificate report from a workflow's customer report. The constructor finds the child
 * whose class name is "MainContent", and the public getters read as-found and as-left measurement
 * sections and workflow controls from that child's children by item id and title. GenerateReport
 * scans those children in three passes: as-found rows, as-left rows, then certificate data. It
 * collects a result and an index per test type, then appends front page, summary, measurement,
 * remarks and end sections to a second, output report. An XmlGenerator supplied by the subclass
 * writes that report to the given path. Subclasses supply the test type enum, the texts, the
 * section merging and the generator, and may override the hooks and flags.
 */
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.Style.Converter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;
using DSM = PRIRONOR.Calralio.DSM;
using Calralio = PRIRONOR.Calralio;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport
{
    using WorkflowBase.Properties;

    /// <summary>
    /// CertificateBaseReport.
    /// </summary>
    public abstract class CertificateBaseReport : ICertificateReport
    {
        /// <summary>
        /// Output report that GenerateReport fills and hands to the XML generator. It is created
        /// once per instance, so every GenerateReport call appends to the same report.
        /// </summary>
        protected Calralio.CustomerReportFunctions.CustomerReport _defCustomerReport = new Calralio.CustomerReportFunctions.CustomerReport();

        /// <summary>
        /// Input report. Only Initialize reads it directly; the other methods go through
        /// ContentItem.
        /// </summary>
        private readonly ICustomerReport _customerReport;

        /// <summary>
        /// Test type enum.
        /// </summary>
        protected abstract Type TestTypeEnum { get; }

        /// <summary>
        /// Frontpage title.
        /// </summary>
        protected abstract string FrontPageTitle { get; }

        /// <summary>
        /// Procedure text.
        /// </summary>
        protected abstract string ProcedureText { get; }

        /// <summary>
        /// Content item.
        /// </summary>
        protected ICustomerReportItem ContentItem { get; private set; }

        /// <summary>
        /// Gets a value indicating whether adding summary section.
        /// </summary>
        protected virtual bool HasSummarySection
        {
            // Defaults to true. GenerateReport still leaves the summary out when its table holds
            // at most one child.
            get { return true; }
        }

        /// <summary>
        /// Testing date text.
        /// </summary>
        protected virtual string TestingDateText
        {
            get { return WorkflowBaseText.TestingDate; }
        }

        /// <summary>
        /// Next testing date text.
        /// </summary>
        protected virtual string NextTestingDateText
        {
            get { return WorkflowBaseText.NextTestingDate; }
        }

        /// <summary>
        ///   Signature.
        /// </summary>
        protected virtual bool AddSignature
        {
            get
            {
                // When true, GenerateReport adds a signature section built from SignatureFile to
                // the front page, after the procedure section.
                return false;
            }
        }

        /// <summary>
        ///  Does this report have a section with device information.
        /// </summary>
        protected virtual bool AddDeviceInformationSection
        {
            get
            {
                // When true, GenerateReport adds a front-page section with room, floor and
                // building from DeviceInformation, after any signature section.
                return false;
            }
        }

        /// <summary>
        /// Get the file name of the signature.
        /// </summary>
        protected virtual string SignatureFile
        {
            get
            {
                // Empty by default. CreateSignatureSection passes it unchanged to the Signature
                // item.
                return string.Empty;
            }
        }

        /// <summary>
        /// Device information.
        /// </summary>
        protected virtual DSM.Arm.V1.Device DeviceInformation
        {
            get
            {
                // Null by default. CreateDeviceInformationSection then writes three empty cells,
                // because each null-conditional read gives null and ConvertToSafeHtmlString turns
                // null into an empty string.
                return null;
            }
        }

        /// <summary>
        /// Gets a list of as found and as left sections end them together in the way they should be displayed in the certificate.
        /// </summary>
        /// <param name="content">Content.</param>
        /// <param name="lastAsFoundIndex">Section index.</param>
        /// <param name="lastAsLeftIndex">Section index.</param>
        /// <returns>List of sections.</returns>
        protected abstract List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex);

        /// <summary>
        /// Gets the xml generator.
        /// </summary>
        /// <param name="filename">Document file name.</param>
        /// <param name="inReport">In report.</param>
        /// <returns>Getter for XmlGenerator specific for certificate.</returns>
        protected abstract XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport);

        /// <summary>
        /// Create a section that should be inserted before remarks section.
        /// </summary>
        /// <param name="startIndexOfSection">Index of the new section.</param>
        /// <returns>New section.</returns>
        protected abstract Section CreateSectionBeforeRemarks(int startIndexOfSection);

        /// <summary>
        /// CertificateBaseReport constructor.
        /// </summary>
        /// <param name="customerReport">Customerreport.</param>
        public CertificateBaseReport(ICustomerReport customerReport)
        {
            _customerReport = customerReport;

            // Runs in the constructor so that ContentItem is set before any getter or
            // GenerateReport is called. No abstract member is touched here.
            Initialize();
        }

        private void Initialize()
        {
            // Stays null when no child has the class name "MainContent". In that case GetSections
            // returns an empty dictionary and GenerateReport builds nothing.
            ContentItem = null;
            var findContentSection = false;
            // The flag ends the loop at the first match, so any later MainContent children are
            // ignored.
            for (int i = 0, count = _customerReport.getNoOfChildren(); i < count && !findContentSection; ++i)
            {
                if (_customerReport.getChild(i).getClassName() == "MainContent")
                {
                    ContentItem = _customerReport.getChild(i);
                    findContentSection = true;
                }
            }
        }

        /// <summary>
        /// Get a list of as found and as left results for the given report.
        /// </summary>
        /// <returns>Dictionary with the test type and the test result.</returns>
        public Dictionary<object, ExecutorResult> GetAsFoundResults()
        {
            // The keys come from GetAsFoundResultsSections, giving one entry per test type enum
            // value, or no entries when ContentItem is null.
            var asFoundResults = new Dictionary<object, ExecutorResult>();
            foreach (var section in GetAsFoundResultsSections())
            {
                // A test type with no as-found section stays NA. The value string of a found
                // section is mapped by GetExecutorResult.
                var asFoundResult = ExecutorResult.NA;
                if (section.Value != null)
                {
                    var measureResult = section.Value.getValue();
                    asFoundResult = GetExecutorResult(measureResult);
                }

                // Add throws on a duplicate key, but the keys here are the distinct enum values.
                asFoundResults.Add(section.Key, asFoundResult);
            }

            return asFoundResults;
        }

        /// <summary>
        /// Get sections with as found results.
        /// </summary>
        /// <returns>Dictionary with sections.</returns>
        public Dictionary<object, Section> GetAsFoundResultsSections()
        {
            return GetSections(CertificateWorkflowSection.AsFound);
        }

        /// <summary>
        /// Get sections with as left results.
        /// </summary>
        /// <returns>Dictionary with sections.</returns>
        public Dictionary<object, Section> GetAsLeftResultsSections()
        {
            return GetSections(CertificateWorkflowSection.AsLeft);
        }

        /// <summary>
        /// Get measurement sections.
        /// </summary>
        /// <param name="section">Workflow section.</param>
        /// <returns>Dictionary with sections.</returns>
        public Dictionary<object, Section> GetSections(CertificateWorkflowSection section)
        {
            // Maps each test type value to the last section in the chosen range whose item id
            // equals the value's name, or to null. Example with children [A, B, DataControl titled
            // ToolInfo, A]: AsFound scans 0..1 and gives A→0, B→1; AsLeft starts at 3 and gives
            // A→3, B→null.
            var sections = new Dictionary<object, Section>();
            // The keys are boxed enum values. Dictionary<object, ...> compares them with Equals,
            // so a lookup with another boxed copy of the same value finds the entry.
            foreach (var type in Enum.GetValues(TestTypeEnum))
            {
                // With no content item nothing is added, not even null entries.
                if (ContentItem != null)
                {
                    var startIndex = 0;
                    if (section == CertificateWorkflowSection.AsFound)
                    {
                        startIndex = 0;
                    }
                    else if (section == CertificateWorkflowSection.AsLeft)
                    {
                        // The as-left start is derived from the first DataControl child. If there
                        // is none, the start is past the end, so every type maps to null. If it is
                        // titled ToolInfo, the start is just after it. Any other title leaves the
                        // start at 0.
                        var dataControlIndex = GetControlIndex(TypeOfControl.DataControl);
                        if (dataControlIndex < 0)
                        {
                            startIndex = ContentItem.getNoOfChildren();
                        }
                        else
                        {
                            if (ContentItem.getChild(dataControlIndex).getTitle() ==
                                TypeOfDataControl.ToolInfo.ToString())
                            {
                                startIndex = dataControlIndex + 1;
                            }
                        }

                        // Subclasses can move the start; the base hook returns it unchanged.
                        startIndex = GetAsLeftStartingIndex(startIndex);
                    }

                    var numberOfRows = ContentItem.getNoOfChildren();
                    var i = startIndex;
                    var found = -1;
                    // The scan stops at the first child whose item id is DataControl or whose
                    // title is ToolInfo.
                    while ((i < numberOfRows) &&
                          ((ContentItem.getChild(i).getItemId() != TypeOfControl.DataControl.ToString()) &&
                           (ContentItem.getChild(i).getTitle() != TypeOfDataControl.ToolInfo.ToString()))
                          )
                    {
                        // A later match overwrites found, so the last matching child in the range
                        // wins.
                        if (ContentItem.getChild(i).getItemId() == type.ToString())
                        {
                            found = i;
                        }

                        i++;
                    }

                    if (found > -1)
                    {
                        // The cast expects the matching child to be a Section.
                        var newItem = (Section)ContentItem.getChild(found);
                        sections.Add(type, newItem);
                    }
                    else
                    {
                        // A null value marks a test type with no section; GetAsFoundResults turns
                        // it into NA.
                        sections.Add(type, null);
                    }
                }
            }

            return sections;
        }

        /// <summary>
        /// Get workflow control
        /// Example "AsFoundWithAdjustment"
        /// </summary>
        /// <returns>Workflow control as string.</returns>
        public TypeOfWorkflowControl GetWorkflowControl()
        {
            // Uses the first WorkflowControl child. With no such child, or no content item, NA is
            // returned.
            var index = GetControlIndex(TypeOfControl.WorkflowControl);
            var result = TypeOfWorkflowControl.NA;
            if (index < 0)
            {
                return result;
            }

            // The control's title holds the enum name. If it does not parse, TryParse sets result
            // to the enum's zero value.
            Enum.TryParse(ContentItem.getChild(index).getTitle(), out result);

            return result;
        }

        /// <summary>
        /// Get index of control.
        /// </summary>
        /// <param name="typeOfControl">Type of control.</param>
        /// <returns>Index as int, -1 returned if not found.</returns>
        protected virtual int GetControlIndex(TypeOfControl typeOfControl)
        {
            // Returns the index of the first child whose item id equals the control type's name,
            // or -1 when there is none or no content item.
            if (ContentItem != null)
            {
                int numberOfRows = ContentItem.getNoOfChildren();
                for (int i = 0; i < numberOfRows; i++)
                {
                    if (ContentItem.getChild(i).getItemId() == typeOfControl.ToString())
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Get executor result.
        /// </summary>
        /// <param name="result">Result as string.</param>
        /// <returns>Result as executor result.</returns>
        protected ExecutorResult GetExecutorResult(string result)
        {
            // Matches are exact, case-sensitive comparisons against the member names Pass, Fail,
            // Na and Service.
            if (ExecutorResult.Pass.ToString() == result)
            {
                return ExecutorResult.Pass;
            }
            else if (ExecutorResult.Fail.ToString() == result)
            {
                return ExecutorResult.Fail;
            }
            else if (ExecutorResult.Na.ToString() == result)
            {
                return ExecutorResult.Na;
            }
            else if (ExecutorResult.Service.ToString() == result)
            {
                return ExecutorResult.Service;
            }

            // Any other string, including null or empty, maps to NA.
            return ExecutorResult.NA;
        }

        /// <summary>
        /// Creates the title sections.
        /// </summary>
        /// <param name="frontPageTitle">Frontpage title.</param>
        /// <returns>Title section.</returns>
        protected virtual ICustomerReportItem CreateTitleSection(string frontPageTitle)
        {
            // Overridable. The default title item has an empty id and the front page title as its
            // text.
            return new Title(string.Empty, frontPageTitle);
        }

        /// <summary>
        /// Creates the procedure sections.
        /// </summary>
        /// <returns>Procedure section.</returns>
        protected virtual Section CreateProcedureSection()
        {
            return new Section("TitlePage", WorkflowBaseText.Procedure);
        }

        /// <summary>
        /// Creates the front page section
        /// </summary>
        /// <param name="nextServiceDate">Next service date.</param>
        /// <param name="frontPageTitle">Front page title.</param>
        /// <param name="procedureText">Procedure text.</param>
        /// <returns>Section containing data to make the title page on the certificate.</returns>
        protected Section CreateFrontPageSection(string nextServiceDate, string frontPageTitle, string procedureText)
        {
            // The title item is added to the front page here, before the caller adds the returned
            // procedure section, so the title comes first.
            var frontPageContainer = CreateTitleSection(frontPageTitle);
            _defCustomerReport.addItemToFrontPage(frontPageContainer);

            var procedureItem = CreateProcedureSection();

            var procedureTable = TableBuilder.createTable(string.Empty, string.Empty, string.Empty);
            // The procedure text is escaped by ConvertToSafeHtmlString; null or whitespace text
            // becomes an empty cell.
            TableBuilder.addDataRowToTable((Table)procedureTable, "ProcedureText", string.Empty, CertificateTableHelper.ConvertToSafeHtmlString(procedureText));
            procedureItem.addChild(ref procedureTable);

            var testingDatesTable = TableBuilder.createTable("TestingDates", string.Empty, string.Empty, string.Empty);
            // The testing date is today's local date formatted as yyyy-MM-dd. The next service
            // date on the following row is the raw string read from CertificateData and may be
            // empty.
            TableBuilder.addDataRowToTable((Table)testingDatesTable, "TestingDate", string.Empty, TestingDateText, DateTime.Today.ToString("yyyy-MM-dd"));
            TableBuilder.addDataRowToTable((Table)testingDatesTable, "NextTestingDate", string.Empty, NextTestingDateText, nextServiceDate);
            procedureItem.addChild(ref testingDatesTable);

            return procedureItem;
        }

        /// <summary>
        /// Creates section signature.
        /// </summary>
        /// <returns>Signature section.</returns>
        protected Section CreateSignatureSection()
        {
            var newContainerItem = new Section(string.Empty, string.Empty);

            // Both the signature section and the device section carry NotStandard metadata set to
            // "true".
            newContainerItem.addMetaData("NotStandard", "true");
            ICustomerReportItem signature = new Signature("Signature", string.Empty, SignatureFile);
            newContainerItem.addChild(ref signature);

            return newContainerItem;
        }

        /// <summary>
        /// Creates section containing information about the device.
        /// </summary>
        /// <returns>Device info section.</returns>
        protected Section CreateDeviceInformationSection()
        {
            var newContainerItem = new Section("DeviceInformation", string.Empty);

            newContainerItem.addMetaData("NotStandard", "true");

            ICustomerReportItem deviceTable = TableBuilder.createTable(string.Empty, string.Empty, string.Empty);
            TableBuilder.addDataRowToTable((Table)deviceTable, string.Empty, "Room", CertificateTableHelper.ConvertToSafeHtmlString(DeviceInformation?.Room));
            TableBuilder.addDataRowToTable((Table)deviceTable, string.Empty, "Floor", CertificateTableHelper.ConvertToSafeHtmlString(DeviceInformation?.Floor));
            TableBuilder.addDataRowToTable((Table)deviceTable, string.Empty, "Building", CertificateTableHelper.ConvertToSafeHtmlString(DeviceInformation?.Building));
            newContainerItem.addChild(ref deviceTable);

            return newContainerItem;
        }

        /// <summary>
        /// Generate report.
        /// </summary>
        /// <param name="path">Path to save report.</param>
        public void GenerateReport(string path)
        {
            // Every test type starts with index -1 and result NA. These defaults are copied into
            // four working dictionaries.
            var defaultIndices = new Dictionary<object, int>();
            var defaultResults = new Dictionary<object, ExecutorResult>();
            foreach (var type in Enum.GetValues(TestTypeEnum))
            {
                defaultIndices.Add(type, -1);
                defaultResults.Add(type, ExecutorResult.NA);
            }

            // The copy constructors give independent dictionaries, so updating a working copy
            // leaves the defaults intact for the reset in the as-left-only swap.
            var asFoundIndex = new Dictionary<object, int>(defaultIndices);
            var asLeftIndex = new Dictionary<object, int>(defaultIndices);
            var asFoundResults = new Dictionary<object, ExecutorResult>(defaultResults);
            var asLeftResults = new Dictionary<object, ExecutorResult>(defaultResults);
            // Set during the as-left pass when a workflow control says the finish option was an
            // as-left test. It then moves the first pass's results to the as-left side.
            var hasOnlyAsLeftControlMeasurementSections = false;

            // Without a MainContent child nothing is built and no file is written.
            if (ContentItem != null)
            {
                var numberOfRowsInMainContent = ContentItem.getNoOfChildren();
                int i = 0;
                // First pass: as-found rows run from child 0 until a child whose item id is
                // DataControl or CertificateData, or whose title is ToolInfo or
                // AdditionalCertificateData.
                while ((i < numberOfRowsInMainContent) &&
                       ((ContentItem.getChild(i).getItemId() != TypeOfControl.DataControl.ToString()) &&
                        (ContentItem.getChild(i).getTitle() != TypeOfDataControl.ToolInfo.ToString()) &&
                        (ContentItem.getChild(i).getItemId() != "CertificateData" && ContentItem.getChild(i).getTitle() != "AdditionalCertificateData"))
                       )
                {
                    foreach (var type in Enum.GetValues(TestTypeEnum))
                    {
                        // A later child with the same test type overwrites both the index and the
                        // result.
                        if (ContentItem.getChild(i).getItemId() == type.ToString())
                        {
                            asFoundIndex[type] = i;
                            var result = ContentItem.getChild(i).getValue();
                            asFoundResults[type] = GetExecutorResult(result);
                        }
                    }

                    i++;
                }

                // The as-left pass begins at the child that stopped the first pass, unless a
                // subclass moves the start.
                i = GetAsLeftStartingIndex(i);
                // Second pass: runs until a child with item id CertificateData or title
                // AdditionalCertificateData, so DataControl and ToolInfo children fall inside it.
                while ((i < numberOfRowsInMainContent) &&
                       (ContentItem.getChild(i).getItemId() != "CertificateData" && ContentItem.getChild(i).getTitle() != "AdditionalCertificateData")
                   )
                {
                    foreach (var type in Enum.GetValues(TestTypeEnum))
                    {
                        if (ContentItem.getChild(i).getItemId() == type.ToString())
                        {
                            asLeftIndex[type] = i;
                            var result = ContentItem.getChild(i).getValue();
                            asLeftResults[type] = GetExecutorResult(result);
                        }

                        // This check sits inside the type loop, so it repeats once per test type
                        // with the same outcome.
                        if (ContentItem.getChild(i).getItemId() == TypeOfControl.WorkflowControl.ToString())
                        {
                            // The flag is set only by a workflow control titled
                            // AsFoundRepairAndAsLeft whose first child has item id FinishOption
                            // and title AsLeftTest. Once set, it stays set.
                            if (ContentItem.getChild(i).getTitle() == TypeOfWorkflowControl.AsFoundRepairAndAsLeft.ToString() &&
                                ContentItem.getChild(i).getNoOfChildren() > 0 &&
                                ContentItem.getChild(i).getChild(0).getItemId() == "FinishOption")
                            {
                                if (ContentItem.getChild(i).getChild(0).getTitle() == FinishTestOption.AsLeftTest.ToString())
                                {
                                    hasOnlyAsLeftControlMeasurementSections = true;
                                }
                            }
                        }
                    }

                    i++;
                }

                var nextServiceDate = string.Empty;
                var remarks = string.Empty;
                // The remaining children, from where the second pass stopped, are searched for
                // certificate data, and this index is passed to CreateSectionBeforeRemarks.
                var indexOfSection = i;
                for (; i < numberOfRowsInMainContent; i++)
                {
                    // Every CertificateData child is read; when several hold the same item, the
                    // last one wins.
                    if (ContentItem.getChild(i).getItemId() == "CertificateData")
                    {
                        var numberOfItems = ContentItem.getChild(i).getNoOfChildren();
                        for (var j = 0; j < numberOfItems; ++j)
                        {
                            var child = ContentItem.getChild(i).getChild(j);
                            var itemId = child.getItemId();
                            // Remarks are escaped with ConvertToSafeHtmlString, while the next
                            // service date is kept as read.
                            if (itemId == AdditionalCertificateData.NextServiceDate.ToString())
                            {
                                nextServiceDate = child.getValue();
                            }
                            else if (itemId == AdditionalCertificateData.Remarks.ToString())
                            {
                                remarks = CertificateTableHelper.ConvertToSafeHtmlString(child.getValue());
                            }
                        }
                    }
                }

                // When only an as-left test was run, the rows the first pass took as as-found
                // become as-left, and the as-found side is reset. Example: as-found A→2 Pass
                // becomes as-left A→2 Pass, with as-found A→-1 NA.
                if (hasOnlyAsLeftControlMeasurementSections)
                {
                    asLeftResults = new Dictionary<object, ExecutorResult>(asFoundResults);
                    asFoundResults = new Dictionary<object, ExecutorResult>(defaultResults);

                    asLeftIndex = new Dictionary<object, int>(asFoundIndex);
                    asFoundIndex = new Dictionary<object, int>(defaultIndices);
                }

                // Front page order: title item, procedure section with the dates, then the
                // optional signature and device information sections.
                _defCustomerReport.addItemToFrontPage(CreateFrontPageSection(nextServiceDate, FrontPageTitle, ProcedureText));

                if (AddSignature)
                {
                    _defCustomerReport.addItemToFrontPage(CreateSignatureSection());
                }

                if (AddDeviceInformationSection)
                {
                    _defCustomerReport.addItemToFrontPage(CreateDeviceInformationSection());
                }

                if (HasSummarySection)
                {
                    var summarySection = CreateSummarySection(asFoundResults, asLeftResults);

                    // The summary is added only when its first child, the summary table, has more
                    // than one child.
                    if (summarySection.getChild(0).getNoOfChildren() > 1)
                    {
                        _defCustomerReport.addItemToMainContent((ICustomerReportItem)summarySection);
                    }
                }

                // Same emptiness test as for the section before remarks: the first child must
                // itself have at least one child.
                var sectionBeforeAsFoundAsLeft = CreateSectionBeforeMeasurements();
                if (sectionBeforeAsFoundAsLeft.getNoOfChildren() > 0 && sectionBeforeAsFoundAsLeft.getChild(0).getNoOfChildren() > 0)
                {
                    _defCustomerReport.addItemToMainContent((ICustomerReportItem)sectionBeforeAsFoundAsLeft);
                }

                // The subclass merges the measurement sections using the as-found and as-left
                // indices, which hold -1 for test types that were not found.
                foreach (var newItem in GetMergedAsFoundAsLeftSections(ContentItem, asFoundIndex, asLeftIndex))
                {
                    _defCustomerReport.addItemToMainContent((ICustomerReportItem)newItem);
                }

                // Receives the index where the certificate data part begins, just after the
                // as-left rows.
                var sectionBeforeRemarks = CreateSectionBeforeRemarks(indexOfSection);

                // If no stuff is in the section, we don't want to insert it.
                if (sectionBeforeRemarks.getNoOfChildren() > 0 && sectionBeforeRemarks.getChild(0).getNoOfChildren() > 0)
                {
                    _defCustomerReport.addItemToMainContent((ICustomerReportItem)sectionBeforeRemarks);
                }

                // The remarks section is always added, with an empty cell when there are no
                // remarks, followed by the end section, which is empty by default.
                _defCustomerReport.addItemToMainContent((ICustomerReportItem)CreateRemarksSection(remarks));
                _defCustomerReport.addItemToMainContent((ICustomerReportItem)AddEndOfDocumentSection());

                // The generator writes the finished output report to path; the after-task hook
                // runs only after that.
                GetXmlGenerator(path, _defCustomerReport).generateReport();
                PerformAdditionalTaskAfterGeneratingReport(path, _defCustomerReport);
            }
        }

        /// <summary>
        /// Perform additional tasks after generating report.
        /// </summary>
        /// <param name="path">Path of the generated certificate.</param>
        /// <param name="inReport">In report.</param>
        protected virtual void PerformAdditionalTaskAfterGeneratingReport(string path, ICustomerReport inReport)
        {
        }

        /// <summary>
        /// Gets the starting index for as left controls.
        /// </summary>
        /// <param name="currentIndex">Start by looking by looking from this index.</param>
        /// <returns>Index as int.</returns>
        protected virtual int GetAsLeftStartingIndex(int currentIndex)
        {
            // The base hook returns the index unchanged. Both GetSections and GenerateReport call
            // it for the as-left start.
            return currentIndex;
        }

        /// <summary>
        /// Create summary section used in create certificate checklist.
        /// </summary>
        /// <param name="asFoundResults">As found results.</param>
        /// <param name="asLeftResults">As left results</param>
        /// <returns>Section containing test results.</returns>
        protected virtual Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults, Dictionary<object, ExecutorResult> asLeftResults)
        {
            return MergeAsFoundAsLeftResultsSections(asFoundResults, asLeftResults);
        }

        /// <summary>
        /// Collect as found and as left results and merge the two Sections togeather.
        /// </summary>
        /// <param name="asFoundResults">AsFoundResults.</param>
        /// <param name="asLeftResults">AsLeftResults.</param>
        /// <returns>Section.</returns>
        protected Section MergeAsFoundAsLeftResultsSections(Dictionary<object, ExecutorResult> asFoundResults,
            Dictionary<object, ExecutorResult> asLeftResults)
        {
            // Builds a table with As found and As left columns and one row for each test type that
            // passed or failed on either side.
            var containerItem = new Section("Summary", WorkflowBaseText.Summary);

            var summaryTable = TableBuilder.createTable(string.Empty, string.Empty, Calralio.Properties.Text.AsFound, Calralio.Properties.Text.AsLeft);

            foreach (var asFoundTest in asFoundResults)
            {
                // The keys come from asFoundResults, so asLeftResults must hold the same keys, as
                // the copies made in GenerateReport do.
                if (asFoundTest.Value == ExecutorResult.Pass || asFoundTest.Value == ExecutorResult.Fail
                || asLeftResults[asFoundTest.Key] == ExecutorResult.Pass || asLeftResults[asFoundTest.Key] == ExecutorResult.Fail)
                {
                    // The display name comes from the Name of the enum member's display attribute,
                    // read with the invariant culture. It may be null.
                    var summaryAsFoundDisplayName = new EnumToDisplayAttributeConverter().Convert(
                        asFoundTest.Key, TestTypeEnum, "Name", CultureInfo.InvariantCulture);

                    using (var stringWriter = new StringWriter())
                    {
                        if (summaryAsFoundDisplayName != null)
                        {
                            // Escapes the name for XML in the same way as ConvertToSafeHtmlString,
                            // but without replacing quotes: it serializes the name as a string
                            // element and cuts out the text between the tags.
                            var serializer = new XmlSerializer(typeof(string));
                            serializer.Serialize(System.Xml.XmlWriter.Create(stringWriter), summaryAsFoundDisplayName);
                            var xml = stringWriter.ToString();
                            var start = xml.IndexOf("<string>", StringComparison.InvariantCulture) + "<string>".Length;
                            var end = xml.IndexOf("</string>", StringComparison.InvariantCulture);
                            summaryAsFoundDisplayName = xml.Substring(start, end - start);
                        }
                    }

                    // Each result cell shows the pass or fail text, and the NA text for anything
                    // else, such as Na, Service or NA.
                    TableBuilder.addDataRowToTable(
                        (Table)summaryTable,
                        string.Empty,
                        (string)summaryAsFoundDisplayName,
                        asFoundResults[asFoundTest.Key] == ExecutorResult.Pass
                            ? WorkflowBaseText.ChecklistResultPass
                            : asFoundResults[asFoundTest.Key] == ExecutorResult.Fail
                                ? WorkflowBaseText.ChecklistResultFail
                                : WorkflowBaseText.NA,
                        asLeftResults[asFoundTest.Key] == ExecutorResult.Pass
                            ? WorkflowBaseText.ChecklistResultPass
                            : asLeftResults[asFoundTest.Key] == ExecutorResult.Fail
                                ? WorkflowBaseText.ChecklistResultFail
                                : WorkflowBaseText.NA);
                }
            }

            containerItem.addChild(ref summaryTable);
            return containerItem;
        }

        /// <summary>
        /// Create a section that should be inserted before the measurements section.
        /// </summary>
        /// <returns>Empty section or containing data.</returns>
        protected virtual Section CreateSectionBeforeMeasurements()
        {
            // Empty by default, so GenerateReport skips it.
            return new Section(string.Empty, string.Empty);
        }

        /// <summary>
        /// Add remarks container item.
        /// </summary>
        /// <param name="remarks">Remarks.</param>
        /// <returns>Remarks container item.</returns>
        protected Section CreateRemarksSection(string remarks)
        {
            // The remarks arrive already escaped from GenerateReport and fill a single row.
            var containerItem = new Section("Remarks", WorkflowBaseText.RemarksTitle);
            var table = TableBuilder.createTable(string.Empty, string.Empty, string.Empty);
            TableBuilder.addDataRowToTable((Table)table, string.Empty, string.Empty, remarks);
            containerItem.addChild(ref table);

            return containerItem;
        }

        /// <summary>
        /// Add final container item.
        /// </summary>
        /// <returns>Final cotainer item.</returns>
        protected virtual Section AddEndOfDocumentSection()
        {
            // Empty by default, but it is still added as the last item of the main content.
            return new Section(string.Empty, string.Empty);
        }

        /// <summary>
        /// Get workflow control and its details.
        /// </summary>
        /// <returns>Workflow control customer report item.</returns>
        public ICustomerReportItem GetWorkflowControlDetails()
        {
            // Returns the first WorkflowControl child; GetLastWorkflowControlDetails returns the
            // last one.
            var index = GetControlIndex(TypeOfControl.WorkflowControl);
            return ContentItem.getChild(index);
        }

        /// <summary>
        /// Get last workflow control.
        /// </summary>
        /// <returns>Workflow control as string.</returns>
        public TypeOfWorkflowControl GetLastWorkflowControl()
        {
            // Same as GetWorkflowControl, but reads the last WorkflowControl child for reports
            // that have more than one.
            var index = GetLastControlIndex(TypeOfControl.WorkflowControl);
            var result = TypeOfWorkflowControl.NA;
            if (index < 0)
            {
                return result;
            }

            Enum.TryParse(ContentItem.getChild(index).getTitle(), out result);

            return result;
        }

        /// <summary>
        /// Keeps overwriting lastIndex, so it returns the index of the last matching child, or -1
        /// when there is none or no content item.
        /// </summary>
        private int GetLastControlIndex(TypeOfControl typeOfControl)
        {
            if (ContentItem != null)
            {
                var numberOfRows = ContentItem.getNoOfChildren();
                int i = 0;
                var lastIndex = -1;
                for (; i < numberOfRows; i++)
                {
                    if (ContentItem.getChild(i).getItemId() == typeOfControl.ToString())
                    {
                        lastIndex = i;
                    }
                }

                return lastIndex;
            }

            return -1;
        }

        /// <summary>
        /// Get workflow control and its details.
        /// </summary>
        /// <returns>Workflow control customer report item.</returns>
        public ICustomerReportItem GetLastWorkflowControlDetails()
        {
            var index = GetLastControlIndex(TypeOfControl.WorkflowControl);
            return ContentItem.getChild(index);
        }
    }
}
