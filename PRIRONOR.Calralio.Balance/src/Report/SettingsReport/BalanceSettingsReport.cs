/*
 * Builds the XML-serializable section list of a balance settings report. Fixed sections are added
 * by their own methods: report title, a title page with testing dates, device location, signature,
 * remarks and an end-of-document marker. Each settings group of a SettingsReport becomes its own
 * two-column section. Most Add methods first look up a section by Key, overwrite its fields in
 * place and append it only when it was missing, so calling them again updates the section instead
 * of adding another one. Most methods return silently when BalanceSettingsSections is null, so the
 * list has to be assigned before they can have any effect. Copy duplicates the list with shallow
 * copies of each section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Report;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Root of the serialized report; the sections are the only child elements, and the report type
    /// and schema location are written as attributes.
    /// </summary>
    [XmlRoot("Report")]
    public class BalanceSettingsReport : ISettingsReport
    {
        /// <summary>
        /// Carried over by Copy; nothing in this class assigns it otherwise.
        /// </summary>
        [XmlAttribute("ReportType")]
        public string ReportType { get; set; }
        
        /// <summary>
        /// Public field written as the xsi:noNamespaceSchemaLocation attribute of the root. Copy
        /// does not transfer it, so a copy keeps this initial value.
        /// </summary>
        [XmlAttribute("noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string attr = "INPUT_UVVISCertificate.xsd";
        
        /// <summary>
        /// Written as repeated Section elements directly under the root, without a wrapper element;
        /// the list order is the document order.
        /// </summary>
        [XmlElement("Section")]
        public List<SectionBalanceSettings> BalanceSettingsSections { get; set; }

        /// <summary>
        /// Section keys used for lookups; the certificate reference and the two header keys are
        /// also the group keys that the settings copy skips.
        /// </summary>
        private const string KEY_ReportTitle = "ReportTitle";
        private const string Key_BalanceConfigurationExportHeader = "BalanceConfigurationExportHeader";
        private const string Key_BalanceInfoHeader = "BalanceInfoHeader";
        private const string KEY_CertificateReference = "CertificateReference";
        private const string KEY_DeviceInformation = "DeviceInformation";
        private const string KEY_ProcedureText = "ProcedureText";
        private const string KEY_Signature = "Signature";
        private const string KEY_TitlePage = "TitlePage";
        private const string KEY_TestingDate = "TestingDate";
        private const string KEY_TestingDates = "TestingDates";
        private const string KEY_NextTestingDate = "NextTestingDate";
        private const string KEY_EndOfDocument = "EndOfDocument";
        private const string KEY_Remarks = "Remarks";

        /// <summary>
        /// Find-or-create: reuses an existing title section so repeated calls do not add a second
        /// one, then sets its fields to the fixed title values.
        /// </summary>
        public void AddReportTitleSection()
        {
            if (BalanceSettingsSections == null)
            {
                return;
            }

            var section = BalanceSettingsSections.Find(s => s.Key == KEY_ReportTitle);
            
            // Captured before the null case is replaced by a new section, because afterwards
            // section is never null and could no longer tell whether it must be appended.
            var addSection = section == null;

            if (section == null)
            {
                section = new SectionBalanceSettings();
            }
            
            section.Key = KEY_ReportTitle;
            section.Label = Text.InstrumentConfigurationReport;
            section.NotStandard = true;

            if (addSection)
            {
                BalanceSettingsSections.Add(section);
            }
        }

        /// <summary>
        /// Sets the same fields as AddReportTitleSection, but it appends the section whether or not
        /// one was found in the list.
        /// </summary>
        public void AddReportTitleSection2()
        {
            if (BalanceSettingsSections == null)
            {
                return;
            }

            var section = BalanceSettingsSections.Find(s => s.Key == KEY_ReportTitle);
            
            if (section == null)
            {
                section = new SectionBalanceSettings();
            }
            
            section.Key = KEY_ReportTitle;
            section.Label = Text.InstrumentConfigurationReport;
            section.NotStandard = true;
            
            BalanceSettingsSections.Add(section);
        }

        /// <summary>
        /// Find-or-create for the title page; both tables are rebuilt on every call, so rows from
        /// an earlier call are discarded and the dates always reflect the latest arguments.
        /// </summary>
        public void AddTitlePageSection(string testingDate, string nextTestingDate)
        {
            if (BalanceSettingsSections == null)
            {
                return;
            }

            var section = BalanceSettingsSections.Find(s => s.Key == KEY_TitlePage);
            
            var addTitlePageSection = section == null;

            if (section == null)
            {
                section = new SectionBalanceSettings();
            }
            
            section.Key = KEY_TitlePage;
            section.Label = Text.Procedure;
            section.NotStandard = true;

            // A new table object replaces any earlier one; the single procedure row carries the
            // fixed procedure text.
            section.OneColumnTable = new OneColumnTable();
            section.OneColumnTable.Key = "";
            section.OneColumnTable.Label = "";
            section.OneColumnTable.Column1Label = "";
            section.OneColumnTable.Items = new System.Collections.ObjectModel.ObservableCollection<OneColumnRow>();
            section.OneColumnTable.Items.Add(new OneColumnRow { Label = "", Key = KEY_ProcedureText, Column1 = Text.ParameterSettingsReport_ProcedureText});

            section.TwoColumnTable = new TwoColumnTable();
            section.TwoColumnTable.Label = "";
            section.TwoColumnTable.Key = KEY_TestingDates;
            section.TwoColumnTable.Column1Label = "";
            section.TwoColumnTable.Column2Label = "";
            section.TwoColumnTable.Items = new System.Collections.ObjectModel.ObservableCollection<TwoColumnRow>();
            // The dates are stored exactly as passed, including null; unlike the device
            // information rows, no empty-string substitute is applied.
            section.TwoColumnTable.Items.Add(new TwoColumnRow { Label = "", Key = KEY_TestingDate, Column1 = Text.TestingDate, Column2 = testingDate });
            section.TwoColumnTable.Items.Add(new TwoColumnRow { Label = "", Key = KEY_NextTestingDate, Column1 = Text.NextTestingDate, Column2 = nextTestingDate });
            
            if (addTitlePageSection)
            {
                BalanceSettingsSections.Add(section);
            }
        }

        public void CopyCertificateReference(CertificateReferenceGroup certificateReferenceGroup)
        {
        }

        /// <summary>
        /// Find-or-create for the device location; the one-column table is rebuilt each call, with
        /// null arguments stored as empty strings.
        /// </summary>
        public void AddDeviceInformationSection(string room, string floor, string building)
        {
            if (BalanceSettingsSections == null)
            {
                return;
            }

            var section = BalanceSettingsSections.Find(s => s.Key == KEY_DeviceInformation);
            
            var addSection = section == null;

            if (section == null)
            {
                section = new SectionBalanceSettings();
            }
            
            section.Key = KEY_DeviceInformation;
            section.Label = string.Empty;
            section.NotStandard = true;

            section.OneColumnTable = new OneColumnTable();
            section.OneColumnTable.Key = string.Empty;
            section.OneColumnTable.Label = string.Empty;
            section.OneColumnTable.Column1Label = string.Empty;
            section.OneColumnTable.Items = new System.Collections.ObjectModel.ObservableCollection<OneColumnRow>();
            // Rows are told apart only by their localized labels; every row key is empty.
            section.OneColumnTable.Items.Add(new OneColumnRow { Label = Text.Room, Key = string.Empty, Column1 = room ?? string.Empty });
            section.OneColumnTable.Items.Add(new OneColumnRow { Label = Text.Floor, Key = string.Empty, Column1 = floor ?? string.Empty});
            section.OneColumnTable.Items.Add(new OneColumnRow { Label = Text.Building, Key = string.Empty, Column1 = building ?? string.Empty});
            
            if (addSection)
            {
                BalanceSettingsSections.Add(section);
            }
        }
        
        /// <summary>
        /// Find-or-create for the signature section; a new SignatureRow replaces any previous one
        /// and holds the signature text unchanged.
        /// </summary>
        public void AddSignatureSection(string signature)
        {
            if (BalanceSettingsSections == null)
            {
                return;
            }

            var section = BalanceSettingsSections.Find(s => s.Key == KEY_Signature);
            
            var addSection = section == null;

            if (section == null)
            {
                section = new SectionBalanceSettings();
            }
            
            section.Key = KEY_Signature;
            section.Label = string.Empty;
            section.NotStandard = true;

            section.SignatureData = new SignatureRow();
            section.SignatureData.Key =  KEY_Signature;
            section.SignatureData.Label = "";
            section.SignatureData.Data = signature;
            
            if (addSection)
            {
                BalanceSettingsSections.Add(section);
            }
        }

        /// <summary>
        /// Delegates to the group copy; compareAsFoundWithAsLeft has no effect here.
        /// </summary>
        public void CopySettingsReportV1(SettingsReport reportV1, bool compareAsFoundWithAsLeft = false)
        {
            CopySettingsReportV1_BalanceSettings(reportV1);
        }

        /// <summary>
        /// reportV1 and its Groups must be non-null, since they are dereferenced and enumerated
        /// without checks; only the sections list is checked.
        /// </summary>
        public void CopySettingsReportV1_BalanceSettings(SettingsReport reportV1)
        {
            if (BalanceSettingsSections == null)
            {
                return;
            }

            foreach (var group in reportV1.Groups)
            {
                CopySettingsReportV1_BalanceSettingsGroups(group);
            }
        }
        
        /// <summary>
        /// Depth-first flattening: a group's own section is appended before its subgroups'
        /// sections. Example: group A with two items and a subgroup B with one item yields section
        /// A, then section B. A group with no items adds no section of its own but is still
        /// descended into. group.Items must be non-null for Any.
        /// </summary>
        private void CopySettingsReportV1_BalanceSettingsGroups(SettingsGroup group)
        {
            if (group == null)
            {
                return;
            }
            
            // Returning here skips these groups together with all their subgroups, because the
            // recursion below is never reached.
            if (group.Key == KEY_CertificateReference || 
                group.Key == Key_BalanceConfigurationExportHeader || 
                group.Key == Key_BalanceInfoHeader)
            {
                return;
            }

            if (group.Items.Any())
            {
                var twoColumnRows = new System.Collections.ObjectModel.ObservableCollection<TwoColumnRow>();
            
                foreach(var item in group.Items)
                {
                    // Each item becomes a row with its label in the first column and its value in
                    // the second; null labels and values become empty strings.
                    twoColumnRows.Add(new TwoColumnRow{ Label = "", Key = item.Key, Column1 = item.Label ?? "", Column2 = item.Value ?? ""});
                }

                var table = new TwoColumnTable
                {
                    Key = group.Key,
                    Label = group.Label,
                    Column1Label = Text.Parameter,
                    Column2Label = Text.Setting,
                    Items = twoColumnRows,
                };

                // Example: group label "Units" with value "g" gives the table label "Units: g",
                // which is also copied to the section label below.
                if (!string.IsNullOrEmpty(group.Value))
                {
                    table.Label += $": {group.Value}";
                }
                
                // No lookup by key here: every call appends a fresh section, so copying the same
                // report twice adds each group's section twice.
                var section = new SectionBalanceSettings();
                section.Key = group.Key;
                section.Label = table.Label;
                section.TwoColumnTable = table;
                
                BalanceSettingsSections.Add(section);
            }

            if (group.Groups != null && group.Groups.Any())
            {
                foreach (var subGroup in group.Groups)
                {
                    CopySettingsReportV1_BalanceSettingsGroups(subGroup);
                }
            }
        }

        /// <summary>
        /// New report with a new list, but each section comes from MemberwiseClone, so its tables,
        /// rows and signature objects are shared with the original. BalanceSettingsSections must be
        /// non-null here.
        /// </summary>
        public ISettingsReport Copy()
        {
            var reportCopy = new BalanceSettingsReport { BalanceSettingsSections = new List<SectionBalanceSettings>() };
            reportCopy.ReportType = ReportType;
            foreach (var section in BalanceSettingsSections)
            {
                reportCopy.BalanceSettingsSections.Add(section.Copy());
            }

            return reportCopy;
        }

        public void AddRemarksSection(string remarks)
        {
            // Das Jnterface ISettingsReport bietet noch nicht die Konfigurierbarkeit, um Zeilumbrüche mit in der Excelausgabe zu evtl.
            // erhalten. Aus diesem Grund wird dieser grundsätzlich auf n/a gesetzt, da der wesentliche Zweck der Remarks die 
            // INI-Session ist.
            var section = new SectionBalanceSettings();
            
            section.Key = KEY_Remarks;
            section.Label = Text.RemarksTitle;

            section.OneColumnNoGridTable = new OneColumnNoGridTable();
            section.OneColumnNoGridTable.Key = "";
            section.OneColumnNoGridTable.Label = "";
            section.OneColumnNoGridTable.Column1Label = "";
            section.OneColumnNoGridTable.Items = new System.Collections.ObjectModel.ObservableCollection<OneColumnNoGridTableRow>();
            section.OneColumnNoGridTable.Items.Add(new OneColumnNoGridTableRow { Label = "", Key = "", Column1 = "n/a"});
            
            // Remarks are appended only while no end-of-document section exists, so calling this
            // after AddEndOfDocumentSection adds nothing and the remarks can never follow the end
            // marker.
            if(BalanceSettingsSections.Find(s => s.Key == KEY_EndOfDocument) == null)
            {
                BalanceSettingsSections.Add(section);
            }
        }

        /// <summary>
        /// Appends without a lookup, so each call adds another end marker; the list must be
        /// non-null.
        /// </summary>
        public void AddEndOfDocumentSection()
        {
            var section = new SectionBalanceSettings();
            section.Key = KEY_EndOfDocument;
            section.Label = string.Empty;
            section.NotStandard = true;
            
            BalanceSettingsSections.Add(section);
        }

        public Type GetTypeOfReport()
        {
            return typeof (BalanceSettingsReport);
        }
    }
}
