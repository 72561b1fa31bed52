/*
 * Builds a reduced customer report from an existing one and writes it as XML through
 * SmartCheckXmlGenerator. GenerateSmartCheckBaseReport finds the report's first "MainContent"
 * child. It scans that child's children for the last RP1 and SE1 test sections before and after
 * the first cleaning activity, and for the last cleaning, inspection and function-check
 * activities, then copies them into defCustomerReport. MergeAsFoundAsLeftSections pairs the
 * earlier ("as found") and later ("as left") section of one test kind into a single section of
 * two-column tables. The source report is only read, and all output accumulates in
 * defCustomerReport.
 */
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using System.Xml.Serialization;
using PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators
{
    public class SmartCheckBaseReport
    {
        private CustomerReport _customerReport;
        /// <summary>
        /// Output report filled by GenerateSmartCheckBaseReport. It is created once per instance,
        /// so a second call adds its items after those of the first, and the XML then contains
        /// both.
        /// </summary>
        CustomerReport defCustomerReport = new CustomerReport();
        public SmartCheckBaseReport(CustomerReport customerReport)
        {
            _customerReport = customerReport;
        }

        public void GenerateSmartCheckBaseReport(string path)
        {
            int numChildren = _customerReport.getNoOfChildren();
            int i;
            ICustomerReportItem mainContent = null;
            bool mainContentFound;

            // Stops at the first child whose class name is "MainContent". When there is none,
            // mainContent stays null and the method writes nothing.
            for (i = 0, mainContentFound = false; i < numChildren && !mainContentFound; i++)
            {
                if (_customerReport.getChild(i).getClassName() == "MainContent")
                {
                    mainContent = _customerReport.getChild(i);
                    mainContentFound = true;
                }
            }

            // The "as found" indices come from the first scan, which covers the children before
            // the first "CleaningActivity". Each index stays -1 when no match is seen, and later
            // steps treat -1 as absent.
            int lastRP1TestIndex = -1; //as found
            int lastSE1TestIndex = -1; //as found
            int lastCleaningActivityIndex = -1; //as left
            int lastRP1ActivityIndex = -1; //as left
            int lastSE1ActivityIndex = -1; //as left
            int lastInspectionTestIndex = -1; //as left
            int lastFunctionCheckTestIndex = -1; //as left

            // non-null check
            if (mainContent != null)
            {
                numChildren = mainContent.getNoOfChildren();

                // On break, i is not incremented, so it holds the index of the first
                // "CleaningActivity". Without a cleaning activity this loop runs to the end, the
                // next loop does nothing, and both as-left indices stay -1.
                for (i = 0; i < numChildren; i++)
                {
                    if (mainContent.getChild(i).getItemId() == "RP1Test")
                        lastRP1TestIndex = i;

                    if (mainContent.getChild(i).getItemId() == "SE1Test")
                        lastSE1TestIndex = i;

                    if (mainContent.getChild(i).getItemId() == "CleaningActivity")
                        break;
                }

                // Resumes at the cleaning activity and keeps the last RP1 and SE1 after it.
                // Example: children [RP1Test, SE1Test, CleaningActivity, RP1Test] give as-found
                // RP1 0 and SE1 1, then i starts at 2, giving as-left RP1 3 and SE1 -1.
                for (; i < numChildren; i++)
                {
                    if (mainContent.getChild(i).getItemId() == "RP1Test")
                        lastRP1ActivityIndex = i;

                    if (mainContent.getChild(i).getItemId() == "SE1Test")
                        lastSE1ActivityIndex = i;
                }

                // Scans the whole list independently of the split above, so each activity index is
                // the last occurrence anywhere among the children.
                for (i = 0; i < numChildren; i++)
                {
                    if (mainContent.getChild(i).getItemId() == "CleaningActivity")
                        lastCleaningActivityIndex = i;
                    if (mainContent.getChild(i).getItemId() == "InspectionActivity")
                        lastInspectionTestIndex = i;
                    if (mainContent.getChild(i).getItemId() == "FunctionCheckActivity")
                        lastFunctionCheckTestIndex = i;
                    
                }

                // Either index may be -1. The merge then uses whichever section exists, and it
                // returns null when neither does, so nothing is added for that test kind.
                Section rp1Section = MergeAsFoundAsLeftSections(mainContent, lastRP1TestIndex, lastRP1ActivityIndex);
                Section se1Section = MergeAsFoundAsLeftSections(mainContent, lastSE1TestIndex, lastSE1ActivityIndex);

                if (rp1Section != null)
                {
                    defCustomerReport.addItemToMainContent(rp1Section);
                }

                if (se1Section != null)
                {
                    defCustomerReport.addItemToMainContent(se1Section);
                }

                // Items enter the new report in a fixed order: RP1, SE1, cleaning, inspection,
                // function check.
                if (lastCleaningActivityIndex >= 0)
                {
                    defCustomerReport.addItemToMainContent(mainContent.getChild(lastCleaningActivityIndex));
                }
                if (lastInspectionTestIndex >= 0)
                {
                    defCustomerReport.addItemToMainContent(mainContent.getChild(lastInspectionTestIndex));
                }
                if (lastFunctionCheckTestIndex >= 0)
                {
                    defCustomerReport.addItemToMainContent(mainContent.getChild(lastFunctionCheckTestIndex));
                }
                // The generator is only reached when a MainContent child was found.
                new SmartCheckXmlGenerator(path, defCustomerReport).generateReport();
            }
        }

        /// <summary>
        /// Returns null when content is null or childless, or when neither index points at a
        /// Section (index -1 or a child of another type). The as-found section, when present,
        /// supplies the section id, the title and the number of tables. The as-left section is read
        /// at the same child positions, so both are expected to hold their tables in the same
        /// order.
        /// </summary>
        private Section MergeAsFoundAsLeftSections(ICustomerReportItem content, int lastAsFoundIndex, int lastAsLeftIndex)
        {
            Section asFoundSection = null;
            Section asLeftSection = null;
            ICustomerReportItem asFoundAsLeftTable = null;
            Section newAsFoundAsLeftSection = null;
            bool hasAsFoundSection = false;
            bool hasAsLeftSection = false;
            int noOfAsFoundChildren = 0;

            if (content == null || !content.hasChildren())
            {
                return null;
            }
            if (lastAsFoundIndex >= 0)
            {
                asFoundSection = content.getChild(lastAsFoundIndex) as Section;
            }

            if (lastAsLeftIndex >= 0)
            {
                asLeftSection = content.getChild(lastAsLeftIndex) as Section;
            }

            if (asFoundSection != null)
            {
                newAsFoundAsLeftSection = new Section(asFoundSection.getItemId(), asFoundSection.getTitle());
                noOfAsFoundChildren = asFoundSection.getNoOfChildren();
                hasAsFoundSection = true;
            }

            if (asLeftSection != null)
            {
                hasAsLeftSection = true;
                if (!hasAsFoundSection)
                {
                    noOfAsFoundChildren = asLeftSection.getNoOfChildren();
                    newAsFoundAsLeftSection = new Section(asLeftSection.getItemId(), asLeftSection.getTitle());
                }
            }

            if (newAsFoundAsLeftSection == null)
            {
                return null;
            }
            for (int i = 0; i < noOfAsFoundChildren; i++)
            {
                int noOfAsFoundTableChildren = 0;
                int noOfAsLeftTableChildren = 0;
                int maxTableRowChildren = 0;
                if (hasAsFoundSection)
                {
                    noOfAsFoundTableChildren = asFoundSection.getChild(i).getNoOfChildren();
                    maxTableRowChildren = noOfAsFoundTableChildren;

                     asFoundAsLeftTable = TableBuilder.createAsFoundAsLeftTableWithColumnHeaderRow(asFoundSection.getChild(i).getItemId(),
                          asFoundSection.getChild(i).getTitle(), Calralio.Properties.Text.AsFound, Calralio.Properties.Text.AsLeft);
                }

                if (hasAsLeftSection)
                {
                    noOfAsLeftTableChildren = asLeftSection.getChild(i).getNoOfChildren();
                    if (!hasAsFoundSection)
                    {
                        asFoundAsLeftTable = TableBuilder.createAsFoundAsLeftTableWithColumnHeaderRow(asLeftSection.getChild(i).getItemId(),
                          asLeftSection.getChild(i).getTitle(), Calralio.Properties.Text.AsFound, Calralio.Properties.Text.AsLeft);
                    }
                }

               

                // Rows run to the longer of the two tables. Example: an as-found table with 4
                // children and an as-left table with 6 give rows j = 1..5, and for j 4 and 5 the
                // as-found value stays Text.Na.
                if (noOfAsLeftTableChildren > maxTableRowChildren)
                {
                    maxTableRowChildren = noOfAsLeftTableChildren;
                }

                

                // j starts at 1, so child 0 of each source table is not copied. The merged table
                // gets its own header row from createAsFoundAsLeftTableWithColumnHeaderRow.
                for (int j = 1; j < maxTableRowChildren; j++)
                {
                    string asFoundDescription = "";
                    string asFoundValue = Calralio.Properties.Text.Na;
                    string asLeftValue = Calralio.Properties.Text.Na;
                    // The value of row j is taken from that row's first child.
                    if (noOfAsFoundTableChildren > 0 && j < noOfAsFoundTableChildren)
                    {
                        asFoundDescription = asFoundSection?.getChild(i).getChild(j).getTitle();
                        asFoundValue = asFoundSection?.getChild(i).getChild(j).getChild(0).getValue();
                    }

                    // When both tables have row j, the as-left title overwrites the as-found one,
                    // so the description column shows the as-left title.
                    if (noOfAsLeftTableChildren > 0 && j < noOfAsLeftTableChildren)
                    {
                        asFoundDescription = asLeftSection?.getChild(i).getChild(j).getTitle();
                        asLeftValue = asLeftSection?.getChild(i).getChild(j).getChild(0).getValue();
                    }

                    // asFoundAsLeftTable is rebuilt for each table index i, so each merged table
                    // receives only its own rows.
                    TableBuilder.addDataRowToTable((Table)asFoundAsLeftTable, "",
                        asFoundDescription, asFoundValue, asLeftValue);
                }

                newAsFoundAsLeftSection.addChild(ref asFoundAsLeftTable);

            }

            return newAsFoundAsLeftSection;
        }

    }
}
