/*
 * Builds the instrument-specific content of a certificate report by overriding hooks of the
 * certificate base report. Test results recorded in the As Found and As Left phases are merged per
 * test into one section, and their chart pictures are pooled into a single picture table.
 * Reference material is reordered by filter type, and a summary table lists pass or fail per
 * phase. The methods read the report tree through the inherited ContentItem and section lookup
 * helpers, and GetXmlGenerator hands the report to the certificate XML generator that uses the
 * matching serializers.
 */
using PRIRONOR.Lars.FileList.Catalogs;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.Properties;
using Text = PRIRONOR.Calralio.Properties.Text;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// ICustomerReport Class generating the Certificate Report for the Osmanthus instruments
    /// </summary>
    public class OsmanthusCertificateReport : OsmanthusCertificateBaseReport
    {
        /// <summary>
        /// Osmanthus special Certificate Front Page title
        /// </summary>
        protected override string FrontPageTitle
        {
            get { return OsmanthusText.CertificateFrontPageTitle; }
        }

        /// <summary>
        /// Osmanthus special string for the Procedure in Front Page
        /// </summary>
        protected override string ProcedureText
        {
            get
            {
                // Starts from the general procedure text and appends the no-cleaning sentence only
                // when the workflow control item's first child is a FinishOption whose title is
                // AsFoundTest; any other first child, or no children at all, leaves the text
                // unchanged.
                string result = OsmanthusText.CertificateReportProcedure;

                var index = GetControlIndex(TypeOfControl.Workflow);
                ICustomerReportItem test = ContentItem.getChild(index);
                if (test.getNoOfChildren() > 0)
                {
                    if (test.getChild(0).getItemId() == "FinishOption")
                    {
                        if (test.getChild(0).getTitle() == FinishTestOption.AsFoundTest.ToString())
                        {
                            result += OsmanthusText.NoCleaningRepairOrAdjustment;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Creates an instance of OsmanthusCertificateReport class
        /// </summary>
        /// <param name="customerReport">Current given CustomerReport</param>
        /// <param name="deviceName">Current active Session (Null)</param>
        public OsmanthusCertificateReport(ICustomerReport customerReport, string deviceName = "")
            : base(customerReport, deviceName)
        {
        }

        /// <summary>
        /// Get all AsFound and AsLeft test sections merged for a specific certificate test
        /// WavelengthAccuracy is merged differently
        ///  </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            // Fixes which tests are merged and the order of their sections in the result. Both
            // index dictionaries must hold a key for every test listed, since their indexers are
            // used directly; a negative index makes the loop skip that phase.
            List<OsmanthusTest> osmanthusTests = new List<OsmanthusTest>()
            {
                OsmanthusTest.PhotometricAccuracy1A,
                OsmanthusTest.PhotometricAccuracy2A,
                OsmanthusTest.WavelengthAccuracy,
                OsmanthusTest.Straylight,
                OsmanthusTest.PhotometricNoise1A,
                OsmanthusTest.PhotometricNoise2A,
                OsmanthusTest.PhotometricNoiseNoRefFile,
                OsmanthusTest.BaselineFlatness
            };

            var result = new List<Section>();

            foreach (OsmanthusTest item in osmanthusTests)
            {
                // Each merged section carries the MergedTestResults id, which the table serializer
                // checks to pick checklist and labeled layouts for tables inside it.
                Section section = new Section(ReportSection.MergedTestResults, OsmanthusTableHelper.MeasurementSectionTitle[item]);
                // Chart pictures from both phases are gathered here instead of being added as
                // separate children, so the section ends with one combined picture table.
                ICustomerReportPictureTable chartTable = null;

                if (lastAsFoundIndex[item] >= 0)
                {
                    ICustomerReportItem tmp = content.getChild(lastAsFoundIndex[item]);
                    for (int i = 0; i < tmp.getNoOfChildren(); i++)
                    {
                        ICustomerReportItem child = tmp.getChild(i);
                        // sectionName keeps the original id, and every check below compares
                        // against it rather than against the suffixed id set next.
                        string sectionName = child.getItemId();
                        if (sectionName != ReportSection.ReferenceUsed)
                        {
                            // Suffixing ids with the phase keeps As Found and As Left children
                            // apart once they share one section, while ReferenceUsed items keep
                            // their plain id. The table serializer therefore matches chart ids
                            // with StartsWith.
                            child.setItemId($"{sectionName}{CertificateWorkflowSection.AsFound}");
                        }
                        // For WavelengthAccuracy the As Found chart is added as an ordinary child;
                        // for the other tests a chart that is a picture table is copied into
                        // chartTable, and continue keeps it from being added a second time.
                        if (item != OsmanthusTest.WavelengthAccuracy)
                        {
                            if (sectionName == ReportSection.ChartEmfData)
                            {
                                if (child is ICustomerReportPictureTable pictureTable)
                                {
                                    chartTable = new PictureTable(pictureTable);
                                    continue;
                                }
                            }
                        }
                        section.addChild(ref child);
                    }
                }

                if (lastAsLeftIndex[item] >= 0)
                {
                    ICustomerReportItem tmp = content.getChild(lastAsLeftIndex[item]);
                    for (int i = 0; i < tmp.getNoOfChildren(); i++)
                    {
                        ICustomerReportItem child = tmp.getChild(i);
                        string sectionName = child.getItemId();
                        if (sectionName != ReportSection.ReferenceUsed)
                        {
                            child.setItemId($"{sectionName}{CertificateWorkflowSection.AsLeft}");
                        }
                        // Items titled As Found are retitled As Left so the two copies in the
                        // merged section can be told apart.
                        if (child.getTitle() == OsmanthusText.AsFound)
                        {
                            child.setTitle(OsmanthusText.AsLeft);
                        }
                        if (sectionName == ReportSection.ChartEmfData)
                        {
                            ICustomerReportPictureTable pictureTable = child as ICustomerReportPictureTable;
                            // No As Found chart was kept, either because none was recorded or
                            // because the test is WavelengthAccuracy: every As Left picture header
                            // is set to As Left, and a lone picture gets an empty PictureData in
                            // front so it takes the second place.
                            if (chartTable == null && pictureTable != null)
                            {
                                foreach (var pictureData in pictureTable.PictureData)
                                {
                                    pictureData.UpdateHeader(OsmanthusText.AsLeft);
                                }
                                if (pictureTable.PictureData.Count == 1)
                                {
                                    pictureTable.PictureData.Insert(0, new PictureData());
                                }
                                chartTable = new PictureTable(pictureTable);
                            }
                            else if (pictureTable != null)
                            {
                                // An As Found chart already exists, so only the first As Left
                                // picture is appended after it; for example, one As Found picture
                                // plus one As Left picture gives a table of two. A ChartEmfData
                                // child that is not a picture table is not added in this pass.
                                if (pictureTable.PictureData.Count > 0)
                                {
                                    chartTable.PictureData.Add(pictureTable.PictureData[0]);
                                }
                            }
                        }
                        else
                        {
                            section.addChild(ref child);
                        }
                    }
                }

                if (chartTable != null)
                {
                    // With a single picture, coming from As Found alone, an empty PictureData is
                    // appended so the As Found image keeps the first place and the second stays
                    // blank. The combined table goes after all other children.
                    if (chartTable.PictureData.Count == 1)
                    {
                        chartTable.PictureData.Add(new PictureData());
                    }
                    ICustomerReportItem tmp = chartTable;
                    section.addChild(ref tmp);
                }

                // A test with no children from either phase gets no section at all.
                if (section.hasChildren())
                {
                    result.Add(section);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a new class instance of OsmanthusCertificateXmlGenerator
        /// </summary>
        /// <param name="filename">Output file name</param>
        /// <param name="inReport">Current CustomerReport</param>
        /// <returns>The OsmanthusCertificateXmlGenerator Class</returns>
        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new OsmanthusCertificateXmlGenerator(filename, inReport);
        }

        /// <summary>
        /// Osmanthus spec Certificate Section before Remarks
        /// </summary>
        /// <param name="startIndexOfSection"></param>
        /// <returns>Osmanthus certificate section before remarks</returns>
        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            // Collects reference material from the As Found and As Left phases into one section,
            // ordered by the filter types below.
            Section result = new Section("ReferenceMaterial", OsmanthusText.TestReferenceMaterial);

            Section asFoundCertificationTools = GetCertificationToolsSection(CertificateWorkflowSection.AsFound);
            Section asLeftCertificationTools = GetCertificationToolsSection(CertificateWorkflowSection.AsLeft);

            // Sets the output order by filter type: for each type, matching As Found entries come
            // first, then matching As Left entries. Children whose id matches none of these types
            // are not added, and a child whose id matches is added once per match.
            List<string> sequence = new List<string>()
            {
                EFilterType.eFilterType_WavelengthAccuracy.ToString(),
                EFilterType.eFilterType_PhotometricAccuracy.ToString(),
                EFilterType.eFilterType_PhotometricAccuracy1A.ToString(),
                EFilterType.eFilterType_PhotometricAccuracy2A.ToString(),
                EFilterType.eFilterType_StrayLight.ToString()
            };

            foreach (string item in sequence)
            {
                for (int i = 0; i < asFoundCertificationTools.getNoOfChildren(); i++)
                {
                    ICustomerReportItem child = asFoundCertificationTools.getChild(i);
                    if (child.getItemId() == item)
                    {
                        result.addChild(ref child);
                    }
                }
                for (int i = 0; i < asLeftCertificationTools.getNoOfChildren(); i++)
                {
                    ICustomerReportItem child = asLeftCertificationTools.getChild(i);
                    if (child.getItemId() == item)
                    {
                        result.addChild(ref child);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the current Section with Measuered test result settings, after the test procedure sections
        /// The control parameters can be set to find and return the correct Section index
        /// </summary>
        /// <param name="currentIndex">Parent item's current index</param>
        /// <returns>Child item's index</returns>
        protected override int GetAsLeftStartingIndex(int currentIndex)
        {
            int result = currentIndex;
            // Scans forward from currentIndex without stopping, so the last match wins. A match is
            // a Sorting control titled AsLeftTest that is directly followed by a Workflow control
            // not titled FinishTestSorting; the result is the index of that Workflow item.
            // Example: Sorting/AsLeftTest at 7 and a Workflow item with another title at 8 gives
            // 8. With no match, currentIndex is returned unchanged.
            for (int i = currentIndex, iMax = ContentItem.getNoOfChildren(); i < iMax; i++)
            {
                if (ContentItem.getChild(i).getItemId() == TypeOfControl.Sorting.ToString())
                {
                    if (ContentItem.getChild(i).getTitle() == TypeOfDataControl.AsLeftTest.ToString())
                    {
                        // Guards the look-ahead at i + 1 when the Sorting item is the last child.
                        if (i + 1 < iMax)
                        {
                            //In case you have no Text/Remarks in the sorting step
                            if (ContentItem.getChild(i + 1).getItemId() == TypeOfControl.Workflow.ToString())
                            {
                                if (ContentItem.getChild(i + 1).getTitle() != TypeOfWorkflowControl.FinishTestSorting.ToString())
                                {
                                    result = i + 1;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the Section containing information about Certification Tools (Filter and Reference)
        /// </summary>
        /// <param name="workflowSection">Current CertificateWorkflowSection</param>
        /// <returns>Returns the Section from CustomerReport containing all ReferenceMaterials</returns>
        public Section GetCertificationToolsSection(CertificateWorkflowSection workflowSection)
        {
            // Looks up the ReferenceMaterial section for one phase; CreateSectionBeforeRemarks
            // calls this once for each phase.
            return GetSectionUsingItemId("ReferenceMaterial", workflowSection);
        }

        /// <summary>
        /// Get the Section containing information about List of ConfigFiles Used
        /// </summary>
        /// <returns>Returns the Section from CustomerReport containing ListOfConfigFilesUsed</returns>
        public List<string> GetListOfConfigFilesUsed()
        {
            List<string> result = new List<string>();
            // Only the As Found phase is read. The list holds each child's value in order and is
            // empty when the section has no children.
            Section tmp = GetSectionUsingItemId(ReportSection.ListOfConfigFilesUsed, CertificateWorkflowSection.AsFound);

            for (int i = 0; i < tmp.getNoOfChildren(); i++)
            {
                result.Add(tmp.getChild(i).getValue());
            }
            return result;
        }

        /// <summary>
        /// Creates Osmanthus spec check list summary section for the certificate
        /// </summary>
        /// <param name="asFoundResults">Results for all tests made from As Found data</param>
        /// <param name="asLeftResults">Results for all tests made from As Left data</param>
        /// <returns>Osmanthus certificate check list summary section</returns>
        protected override Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults, Dictionary<object, ExecutorResult> asLeftResults)
        {
            Section result = new Section("Summary", OsmanthusText.Summary);

            // Four columns: an empty first cell, the test name, then the As Found and As Left
            // result text.
            ICustomerReportItem resultTable = TableBuilder.createTable(string.Empty, string.Empty, Text.AsFound, Text.AsLeft);

            // asLeftResults is indexed with every key of asFoundResults, so it must contain all of
            // them. The switch below also casts each key to OsmanthusTest.
            foreach (var item in asFoundResults)
            {
                // A test gets a row only if at least one phase ended in Pass or Fail. Keys present
                // only in asLeftResults are never listed.
                if (item.Value == ExecutorResult.Pass || item.Value == ExecutorResult.Fail || asLeftResults[item.Key] == ExecutorResult.Pass || asLeftResults[item.Key] == ExecutorResult.Fail)
                {
                    string itemName;

                    // Variants sharing a base name get a suffix; for example,
                    // PhotometricAccuracy2A becomes the photometric accuracy text followed by - 2
                    // A, and the no-reference-file noise test is labelled with the Air text.
                    switch ((OsmanthusTest)item.Key)
                    {
                        case OsmanthusTest.PhotometricAccuracy1A:
                            itemName = $"{OsmanthusText.PhotometricAccuracy} - 1 A";
                            break;

                        case OsmanthusTest.PhotometricAccuracy2A:
                            itemName = $"{OsmanthusText.PhotometricAccuracy} - 2 A";
                            break;

                        case OsmanthusTest.PhotometricNoise1A:
                            itemName = $"{OsmanthusText.PhotometricNoise} - 1 A";
                            break;

                        case OsmanthusTest.PhotometricNoise2A:
                            itemName = $"{OsmanthusText.PhotometricNoise} - 2 A";
                            break;

                        case OsmanthusTest.PhotometricNoiseNoRefFile:
                            itemName = $"{OsmanthusText.PhotometricNoise} - {OsmanthusText.Air}";
                            break;

                        default:
                            // All other tests use the name the table helper derives from the enum
                            // value.
                            itemName = OsmanthusTableHelper.GetEnumStringName(item.Key as Enum);
                            break;
                    }

                    // For each phase, Pass maps to Passed, Fail to Failed and any other result to
                    // NA.
                    TableBuilder.addDataRowToTable(resultTable as Table, string.Empty, itemName,
                        asFoundResults[item.Key] == ExecutorResult.Pass ? OsmanthusText.Passed : asFoundResults[item.Key] == ExecutorResult.Fail ? OsmanthusText.Failed : OsmanthusText.NA,
                        asLeftResults[item.Key] == ExecutorResult.Pass ? OsmanthusText.Passed : asLeftResults[item.Key] == ExecutorResult.Fail ? OsmanthusText.Failed : OsmanthusText.NA);
                }
            }
            // The table is added even when no row qualified, which leaves a summary with no data
            // rows.
            result.addChild(ref resultTable);
            return result;
        }
    }
}
