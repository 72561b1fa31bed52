/*
 * Builds a certificate report on top of CertificateBaseReport and reads result file names back out
 * of its section tree. The overrides turn on the signature and device information sections and tag
 * the title and procedure sections with NotStandard meta data. The signature file and device
 * information sit in fields that callers fill through UpdateSignatureFile and
 * UpdateDeviceInformation, and the overridden properties pass them to the base class. The lookup
 * helpers walk the direct children of ContentItem or of a given Section and match them by item id.
 * When nothing matches they return an empty string, an empty list or a new empty Section.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.CustomerReportXmlGenerators
{
    public abstract class AnaNewDevicesCertificateBaseReport : CertificateBaseReport
    {
        #region Variables

        /// <summary>
        /// Appended to the front page title; empty by default.
        /// </summary>
        private readonly string _deviceName;

        /// <summary>
        /// Stays empty until UpdateSignatureFile is called.
        /// </summary>
        private string _signatureFile = string.Empty;
        /// <summary>
        /// Stays null until UpdateDeviceInformation is called.
        /// </summary>
        private Device _deviceInformation;

        #endregion

        protected override bool AddSignature
        {
            get
            {
                return true;
            }
        }

        protected override bool AddDeviceInformationSection
        {
            get
            {
                return true;
            }
        }

        protected override string SignatureFile
        {
            get
            {
                return _signatureFile;
            }
        }

        protected override Device DeviceInformation
        {
            get
            {
                return _deviceInformation;
            }
        }



        public AnaNewDevicesCertificateBaseReport(ICustomerReport customerReport, string deviceName = "") : base(customerReport)
        {
            _deviceName = deviceName;
        }

        #region Virtual Functions (CertificateBaseReport)

        protected override ICustomerReportItem CreateTitleSection(string frontPageTitle)
        {
            // The title is the front page title, a space and the device name, so with the default
            // empty device name it ends in a space.
            var rootSection = new Section("ReportTitle", frontPageTitle + " " + _deviceName);
            //Adding this meta data since we do not create the title using the XML file.
            rootSection.addMetaData("NotStandard", "true");
            return rootSection;
        }

        #endregion

        #region Public functions ()
        public List<string> GetAsFoundConfigFileNames()
        {
            return GetConfigFileNames(CertificateWorkflowSection.AsFound);
        }

        public List<string> GetAsLeftConfigFileNames()
        {
            return GetConfigFileNames(CertificateWorkflowSection.AsLeft);
        }

        /// <summary>
        /// Merges the config file names of each non-null section that GetSections yields for the
        /// workflow section, keeping only the first occurrence of each name.
        /// </summary>
        public List<string> GetConfigFileNames(CertificateWorkflowSection workflowSection)
        {
            var configFiles = new List<string>();

            foreach (var item in GetSections(workflowSection))
            {
                if (item.Value != null)
                {
                    // Except works as a set, so it also drops repeats within one batch: batches
                    // ["a", "", ""] then ["a", "b", ""] give ["a", "", "b"]. A missing config
                    // entry shows up as one empty string.
                    configFiles.AddRange(GetResultsConfigFileNameFromSection(item.Value).Except(configFiles));
                }
            }
            return configFiles;
        }

        /// <summary>
        /// Returns three entries, ConfigFileName1 to ConfigFileName3 in that order, with an empty
        /// string for each one the section lacks.
        /// </summary>
        protected List<string> GetResultsConfigFileNameFromSection(Section section)
        {
            var configFiles = new List<string>();
            configFiles.Add(GetResultsByItemIdFromSection("ConfigFileName1", section));
            configFiles.Add(GetResultsByItemIdFromSection("ConfigFileName2", section));
            configFiles.Add(GetResultsByItemIdFromSection("ConfigFileName3", section));
            return configFiles;
        }

        /// <summary>
        /// Returns the value of the first direct child whose item id equals itemId. A null section
        /// or no match gives an empty string.
        /// </summary>
        private string GetResultsByItemIdFromSection(string itemId, Section section)
        {
            var value = string.Empty;
            if (section != null)
            {
                for (int i = 0; i < section.getNoOfChildren(); i++)
                {
                    if (section.getChild(i).getItemId() == itemId)
                    {
                        value = section.getChild(i).getValue();
                        break;
                    }
                }
            }
            return value;
        }

        protected string GetResultsFileNameFromSection(Section section)
        {
            return GetResultsByItemIdFromSection("ResultFileName", section);
        }

        /// <summary>
        /// Collects the values of all direct children whose item id starts with
        /// ResultChartFileName, in child order, so ResultChartFileName1 and ResultChartFileName10
        /// both match. A null section gives an empty list.
        /// </summary>
        protected List<string> GetChartListFileNamesFromSection(Section section)
        {
            var chartFiles = new List<string>();
            if (section != null)
            {
                for (int i = 0; i < section.getNoOfChildren(); i++)
                {
                    if (section.getChild(i).getItemId().StartsWith("ResultChartFileName"))
                    {
                        chartFiles.Add(section.getChild(i).getValue());
                    }
                }
            }
            return chartFiles;
        }

        /// <summary>
        /// Finds a child of ContentItem with the given item id inside one workflow block. A null
        /// ContentItem or no match returns a new empty Section rather than null.
        /// </summary>
        protected Section GetSectionUsingItemId(string itemId, CertificateWorkflowSection workflowSection)
        {
            if (ContentItem != null)
            {
                int index = 0;
                // AsFound starts at the first child, and so does any workflow section other than
                // AsFound or AsLeft.
                if (workflowSection == CertificateWorkflowSection.AsFound)
                {
                    index = 0;
                }
                else if (workflowSection == CertificateWorkflowSection.AsLeft)
                {
                    int multiDataControlIndex = GetControlIndex(TypeOfControl.DataControl);
                    // A negative control index puts the start past the last child.
                    // GetAsLeftStartingIndex adjusts the start in every AsLeft case.
                    if (multiDataControlIndex < 0)
                    {
                        index = ContentItem.getNoOfChildren();
                    }
                    else if (ContentItem.getChild(multiDataControlIndex).getTitle() == TypeOfDataControl.AsLeftStarted.ToString())
                    {
                        // The block starts after the data control only when its title is
                        // AsLeftStarted; otherwise the start stays 0 before the adjustment.
                        index = multiDataControlIndex + 1;
                    }
                    index = GetAsLeftStartingIndex(index);
                }

                int count = ContentItem.getNoOfChildren(); ;
                int i = index;
                int targetIndex = -1;
                // The scan stops at the next data control id or AsLeftStarted title, so it stays
                // within one block, and the last match before that point wins. Example: children
                // [Result, Result, DataControl, Result], searched for Result from 0, give index 1.
                while (i < count)
                {
                    if (ContentItem.getChild(i).getItemId() == TypeOfControl.DataControl.ToString() || ContentItem.getChild(i).getTitle() == TypeOfDataControl.AsLeftStarted.ToString())
                    {
                        break;
                    }
                    else if (ContentItem.getChild(i).getItemId() == itemId)
                    {
                        targetIndex = i;
                    }
                    i++;
                }

                if (targetIndex > -1)
                {
                    // The cast needs the matched child to be a Section; any other item type throws
                    // InvalidCastException.
                    return (Section)ContentItem.getChild(targetIndex);
                }
            }
            return new Section("", "");
        }

        protected override Section CreateProcedureSection()
        {
            var section = base.CreateProcedureSection();
            //Adding this meta data since we do not create the title using the XML file.
            section.addMetaData("NotStandard", "true");
            return section;
        }

        /// <summary>
        /// Scans every child of ContentItem with no block boundary, so the last child with the item
        /// id wins; otherwise returns an empty Section.
        /// </summary>
        protected virtual Section GetSectionUsingItemId(string itemId)
        {
            if (ContentItem != null)
            {
                int index = 0;
                int count = ContentItem.getNoOfChildren();
                int i = index;
                int targetIndex = -1;
                while (i < count)
                {
                    if (ContentItem.getChild(i).getItemId() == itemId)
                    {
                        targetIndex = i;
                    }
                    i++;
                }

                if (targetIndex > -1)
                {
                    return (Section)ContentItem.getChild(targetIndex);
                }
            }
            return new Section("", "");
        }

        /// <summary>
        /// Finds the last NextServiceDate child anywhere in the content.
        /// </summary>
        public ICustomerReportItem GetNextServiceDateSection()
        {
            return GetSectionUsingItemId("NextServiceDate");
        }

        public void UpdateSignatureFile(string signatureFile)
        {
            _signatureFile = signatureFile;
        }

        public void UpdateDeviceInformation(Device deviceInformation)
        {
            _deviceInformation = deviceInformation;
        }

        #endregion
    }
}
