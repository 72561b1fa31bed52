/*
 * Builds an XML-serializable settings report as an ordered list of keyed sections, filled from a
 * V1 settings report plus title, procedure, dates, certificate, signature, device and remarks
 * data. CreateReportV2FromSettingsReport clears the list and calls the section builders in a fixed
 * order, so the list order is the order in which sections are written out. Most builders follow
 * one pattern: find a section by its key, create it if missing, overwrite its fields, and append
 * it only when it was new. The V1 copy walks the group tree recursively: tolerance and weighing
 * profile groups are gathered into combined sections, and every other group with items becomes its
 * own section. The copy methods clone each section through its own Copy method, and the
 * as-found/as-left methods hand the work to each section in turn.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Resembles a Settings Report 
    /// The V2 output file has new features
    /// </summary>
    [XmlRootAttribute("Report")]
    public class SettingsReportV2 : ISettingsReport
    {
        /// <summary>
        /// Gets or sets an attribute
        /// </summary>
        [XmlAttribute(Namespace = "http://www.w3.org/2001/XMLSchema-instance", AttributeName = "noNamespaceSchemaLocation")]
        public string attr = "INPUT_UVVISCertificate.xsd";


        /// <summary>
        /// Gets or sets the type of the report. 
        /// </summary>
        [XmlAttribute("ReportType")]
        public string ReportType { get; set; }

        /// <summary>
        /// Gets a count of SectionParameterSettings
        /// </summary>
        [XmlElement("Section")]
        public List<SectionParameterSettings> ParameterSettingsSections { get; set; }

        /// <summary>
        /// Creates and fills the objects and properties of the settings report for V2
        /// </summary>
        public void CreateReportV2FromSettingsReport(SettingsReport saveReport, string documentTypeName, CertificateReferenceGroup certificateReferenceGroup, string signature, PRIRONOR.Calralio.DSM.Arm.V1.Device device, string remarks)
        {
            // The list is created if it is null and then cleared, so a rebuild starts empty; each
            // builder's key lookup below then finds nothing and appends, which gives the fixed
            // order ReportTitle, TitlePage, CertificateReference, Signature, DeviceInformation,
            // the V1 groups, then Remarks.
            this.ReportType = documentTypeName;
            if (this.ParameterSettingsSections == null)
            {
                this.ParameterSettingsSections = new List<SectionParameterSettings>();
            }
            this.ParameterSettingsSections.Clear();

            this.AddReportTitleSection();

            #region Add Procedure and Testing Dates
            // The next testing date is one year from today, moved to the last day of that month; a
            // date in a 30-day month becomes the 30th and a date in February becomes the 28th or
            // 29th. On 29 February, AddYears gives 28 February, and this step still keeps the end
            // of February.
            DateTime testingDate = DateTime.Today;
            DateTime nextTestingDate = DateTime.Today.AddYears(1);
            var daysInNextMonth = DateTime.DaysInMonth(nextTestingDate.Year, nextTestingDate.Month);
            nextTestingDate = new DateTime(nextTestingDate.Year, nextTestingDate.Month, daysInNextMonth);

            // Both dates are written as yyyy-MM-dd text and end up in column 2 of the title page's
            // date table.
            this.AddTitlePageSection(testingDate.ToString("yyyy-MM-dd"), nextTestingDate.ToString("yyyy-MM-dd"));
            #endregion

            #region Add Certificate Reference
            this.CopyCertificateReference(certificateReferenceGroup);
            #endregion
                       
            #region Add Signature
            this.AddSignatureSection(signature);
            #endregion

            #region Add Device 
            // With a null device all three arguments are null, and AddDeviceInformationSection
            // turns them into empty strings, so the section is still added.
            this.AddDeviceInformationSection(device?.Room, device?.Floor, device?.Building);
            #endregion

            #region Copy SettingReport V1 to V2
            // The V1 groups are copied after the signature and device sections, so the sections
            // they create follow those two. The remarks section is added after them, and because
            // the list was just cleared it is new and goes at the end.
            this.CopySettingsReportV1(saveReport);
            #endregion

            #region Add Remarks
            this.AddRemarksSection(remarks); 
            #endregion
        }

        /// <summary>
        /// Adds or updates report title section
        /// </summary>
        public void AddReportTitleSection()
        {
            // Returns without doing anything when the list is null;
            // CreateReportV2FromSettingsReport makes sure it exists before calling.
            if (this.ParameterSettingsSections == null)
            {
                return;
            }

            // Upsert by key: an existing ReportTitle section keeps its position and only has its
            // fields overwritten, so calling this again never makes a duplicate.
            var section = this.ParameterSettingsSections.Find(s => s.Key == "ReportTitle");
            bool addSection = section == null;
            if (section == null)
            {
                section = new SectionParameterSettings();
            }

            section.Key = "ReportTitle";
            // The label comes from the localized Text resources, so it follows the current UI
            // culture when the report is built.
            section.Label = Text.ParameterSettingsReport;
            section.NotStandard = true;

            if (addSection)
            {
                this.ParameterSettingsSections.Add(section);
            }
        }

        /// <summary>
        /// Adds or updates title page section
        /// </summary>
        /// <param name="testingDate">The date of the test</param>
        /// <param name="nextTestingDate">The date of the next test</param>
        public void AddTitlePageSection(string testingDate, string nextTestingDate)
        {
            if (this.ParameterSettingsSections == null)
            {
                return;
            }

            // The same upsert pattern as the report title, but keyed "TitlePage";
            // CopyCertificateReference uses this key to place its section right after this one.
            var section = this.ParameterSettingsSections.Find(s => s.Key == "TitlePage");
            bool addSection = section == null;
            if (section == null)
            {
                section = new SectionParameterSettings();
            }

            section.Key = "TitlePage";
            section.Label = Text.Procedure;
            section.NotStandard = true;

            // The virtual procedure builder receives the section by ref and replaces its
            // OneColumnTable with the default procedure text, so any rows that
            // UpdateProcedureSection put there earlier are lost on each call.
            this.AddProcedureSection(ref section);

            // The date table is created anew on each call, so the two date rows replace the old
            // ones instead of adding to them.
            section.TwoColumnTable = new TwoColumnTable();
            section.TwoColumnTable.Label = "";
            section.TwoColumnTable.Key = "TestingDates";
            section.TwoColumnTable.Column1Label = "";
            section.TwoColumnTable.Column2Label = "";
            section.TwoColumnTable.Items = new System.Collections.ObjectModel.ObservableCollection<TwoColumnRow>();
            section.TwoColumnTable.Items.Add(new TwoColumnRow() { Label = "", Key = "TestingDate", Column1 = Text.TestingDate, Column2 = testingDate });
            section.TwoColumnTable.Items.Add(new TwoColumnRow() { Label = "", Key = "NextTestingDate", Column1 = Text.NextTestingDate, Column2 = nextTestingDate });

            if (addSection)
            {
                this.ParameterSettingsSections.Add(section);
            }
        }

        /// <summary>
        /// Adds or updates the procedure section to a <see cref="SectionParameterSettings"/>
        /// </summary>
        /// <param name="section">The section to be updated</param>
        protected virtual void AddProcedureSection(ref SectionParameterSettings section)
        {
            // Key, label and NotStandard repeat what the caller set, so an override or another
            // caller gets a complete title page section from this method alone.
            section.Key = "TitlePage";
            section.Label = Text.Procedure;
            section.NotStandard = true;
            // Four rows alternate text and a blank spacer row. They match the first four rows that
            // UpdateProcedureSection writes for AsFoundAndAsLeft, which adds three more.
            section.OneColumnTable = new OneColumnTable()
            {
                Key = "",
                Label = "",
                Column1Label = "",
                Items = new System.Collections.ObjectModel.ObservableCollection<OneColumnRow>()
                {
                    new OneColumnRow(){Label="",Key = "ProcedureText", Column1= Text.ProcedureTextAsLeftAndAsFound1},
                    new OneColumnRow(){Label="",Key = "ProcedureText", Column1= ""},
                    new OneColumnRow(){Label="",Key = "ProcedureText", Column1= Text.ProcedureTextAsLeftAndAsFound2},
                    new OneColumnRow(){Label="",Key = "ProcedureText", Column1= ""}
                }
            };
        }

        /// <summary>
        /// Updates the procedure section
        /// </summary>
        /// <param name="modeReport">The report mode of the report to update</param>
        public virtual void UpdateProcedureSection(ReportMode modeReport)
        {
            // Unlike the Add methods, this does not check whether ParameterSettingsSections is
            // null, so the list must exist. With no TitlePage section the method does nothing.
            var section=ParameterSettingsSections.Find(s=>s.Key=="TitlePage");
            if(section==null)
            {
                return;
            }
            // An empty table is created only when none exists; an existing table keeps its key and
            // labels and only has its rows replaced.
            if(section.OneColumnTable==null)
            {
                section.OneColumnTable = new OneColumnTable()
                {
                   Key="",
                   Label="",
                   Column1Label="",
                   Items=new System.Collections.ObjectModel.ObservableCollection<OneColumnRow>()
                };
            }
            section.OneColumnTable.Items.Clear();
            // Row counts per mode: AsFound 5, AsFoundAndAsLeft 7, AsLeft 5, with text rows
            // separated by blank spacer rows. A mode not listed here leaves the table empty,
            // because the rows were already cleared above.
            switch(modeReport)
            {
                case ReportMode.AsFound:
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsFoundOnly1 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsFoundOnly2 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsFoundOnly3 });
                    break;
                case ReportMode.AsFoundAndAsLeft:
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftAndAsFound1 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftAndAsFound2 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftAndAsFound3 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftAndAsFound4 });
                    break;
                case ReportMode.AsLeft:
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftOnly1 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftOnly2 });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = "" });
                    section.OneColumnTable.Items.Add(new OneColumnRow() { Label = "", Key = "ProcedureText", Column1 = Text.ProcedureTextAsLeftOnly3 });
                    break;
                
            }
        }
        
        /// <summary>
        /// Copies the certificate reference from a <see cref="CertificateReferenceGroup"/>
        /// </summary>
        /// <param name="certificateReferenceGroup">The <see cref="CertificateReferenceGroup"/> </param>
        public void CopyCertificateReference(CertificateReferenceGroup certificateReferenceGroup)
        {
            // Only non-empty certificate items become rows. When there are none, or the group is
            // null, the method returns early and any CertificateReference section already in the
            // list is left with its old table.
            if (this.ParameterSettingsSections == null)
            {
                return;
            }

            var rows = new System.Collections.ObjectModel.ObservableCollection<CertificateReferenceTableRow>();

            if(certificateReferenceGroup != null)
            {
                // A non-null group must have a non-null Items collection, since it is enumerated
                // directly.
                foreach (CertificateReferenceItem ci in certificateReferenceGroup.Items)
                {
                    if (!ci.IsEmpty)
                    {
                        // Column mapping is CertificateType to Column1, CertificateId to Column2
                        // and ProfileUsed to Column3; CopyCertificateReferenceSection reverses
                        // this mapping.
                        rows.Add(new CertificateReferenceTableRow() { Label = "", Key = ci.Key, Column1 = ci.CertificateType, Column2 = ci.CertificateId, Column3 = ci.ProfileUsed });
                    }
                }                
            }

            if(rows.Count == 0)
            {
                return;
            }

            var table = new CertificateReferenceTable()
            {
                Key = "",
                Label = Text.Certificatereference,
                Column1Label = Text.Certificatetype,
                Column2Label = Text.CertificateId,
                Column3Label = Text.Profileusedforcalibration,
                Items = rows
            };

            // Add to V2
            SectionParameterSettings sectionV2 = this.ParameterSettingsSections.Find(s => s.Key == "CertificateReference");
            // An existing CertificateReference section keeps its place and only has its label and
            // table replaced; a new one is placed below.
            bool addSectioGroup = sectionV2 == null;
            if (sectionV2 == null)
            {
                sectionV2 = new SectionParameterSettings();
            }
            sectionV2.Key = "CertificateReference";
            sectionV2.Label = Text.ReferencetocalibrationIDs;
            sectionV2.CertRefTable = table;

            if (addSectioGroup)
            {
                // Insert after Title Page
                int isec = this.ParameterSettingsSections.FindIndex(s => s.Key == "TitlePage");
                // A new section is inserted directly after TitlePage when that section exists, and
                // appended at the end otherwise.
                if (isec != -1)
                {
                    this.ParameterSettingsSections.Insert(isec + 1, sectionV2);
                }
                else
                {
                    this.ParameterSettingsSections.Add(sectionV2);
                }
            }
        }

        /// <summary>
        /// Copies the certificate reference to a <see cref="CertificateReferenceGroup"/>
        /// </summary>
        /// <returns>The <see cref="CertificateReferenceGroup"/></returns>
        public CertificateReferenceGroup CopyCertificateReferenceSection()
        {
            // Rebuilds a CertificateReferenceGroup from the report's table, the reverse of
            // CopyCertificateReference. It returns null when no such section exists, and it
            // expects an existing section to have a CertRefTable, which CopyCertificateReference
            // always sets.
            SectionParameterSettings section = this.ParameterSettingsSections.Find(s => s.Key == "CertificateReference");  
            if(section != null)
            {
                var items = new System.Collections.ObjectModel.ObservableCollection<CertificateReferenceItem>();
                foreach(var c in section.CertRefTable.Items)
                {
                    items.Add(new CertificateReferenceItem() { Key = c.Key, CertificateType = c.Column1, CertificateId = c.Column2, ProfileUsed = c.Column3 });
                }

                // The group takes the section's key and label and is always marked editable,
                // whatever it was before.
                return new CertificateReferenceGroup()
                {
                    Key = section.Key,
                    Label = section.Label,
                    IsEditable = true,
                    Items = items
                };
            }

            return null;
        }

        /// <summary>
        /// Adds or updates the device information section
        /// </summary>
        public void AddDeviceInformationSection(string room, string floor, string building)
        {
            if (this.ParameterSettingsSections == null)
            {
                return;
            }
            // Upsert by key. The one-column table is replaced on each call, so the section always
            // holds exactly three rows: room, floor and building.
            SectionParameterSettings section = this.ParameterSettingsSections.Find(s => s.Key == "DeviceInformation");
            bool addSection = section == null;
            if (section == null)
            {
                section = new SectionParameterSettings();
            }
            section.Key = "DeviceInformation";
            section.Label = string.Empty;
            section.NotStandard = true;            
            section.OneColumnTable = new OneColumnTable();
            section.OneColumnTable.Key = string.Empty;
            section.OneColumnTable.Label= string.Empty;
            section.OneColumnTable.Column1Label =string.Empty;

            section.OneColumnTable.Items = new System.Collections.ObjectModel.ObservableCollection<OneColumnRow>();
            // Here the localized caption goes in Label and the value goes in Column1, with keys
            // left empty; null values become empty strings.
            section.OneColumnTable.Items.Add(new OneColumnRow() { Label = Text.Room, Key = string.Empty, Column1 = room ?? string.Empty });
            section.OneColumnTable.Items.Add(new OneColumnRow() { Label = Text.Floor, Key = string.Empty, Column1 = floor ?? string.Empty });
            section.OneColumnTable.Items.Add(new OneColumnRow() { Label = Text.Building, Key = string.Empty, Column1 = building ?? string.Empty });

            if (addSection)
            {
                this.ParameterSettingsSections.Add(section);
            }
        }

        /// <summary>
        /// Adds or updates the signature section
        /// </summary>
        public void AddSignatureSection(string signature)
        {
            if (this.ParameterSettingsSections == null)
            {
                return;
            }
            // Upsert by key. The signature string is stored as given, including null, in a
            // SignatureRow that is new on each call.
            SectionParameterSettings section = this.ParameterSettingsSections.Find(s => s.Key == "Signature");
            bool addSection = section == null;
            if (section == null)
            {
                section = new SectionParameterSettings();
            }
            section.Key = "Signature";
            section.Label = string.Empty;
            section.NotStandard = true;
            section.SignatureData = new SignatureRow();
            section.SignatureData.Key = "Signature";
            section.SignatureData.Label = "";
            section.SignatureData.Data = signature;
            
            if (addSection)
            {
                this.ParameterSettingsSections.Add(section);
            }
        }
        
        /// <summary>
        /// Creates and fills the objects and properties of the settings report for V2 from an existing V1 object
        /// </summary>
        /// <param name="reportV1">The Settings report V1 to be transferred to V2</param>
        /// <param name="compareAsFoundWithAsLeft">If true, the As-found will be compared with As-left values. Values in column 2 that differs will be highlighted in yellow</param>
        public void CopySettingsReportV1(SettingsReport reportV1, bool compareAsFoundWithAsLeft=false)
        {
            // Only delegates to the parameter-settings copy; the comparison highlighting is off
            // unless the caller asks for it.
            this.CopySettingsReportV1_ParameterSettings(reportV1, compareAsFoundWithAsLeft);            
        }

        /// <summary>
        /// Creates and fills the objects and properties of the settings report for V2 from an existing V1 object
        /// </summary>
        /// <param name="reportV1">The Settings report V1 to be transferred to V2</param>
        /// <param name="compareAsFoundWithAsLeft">If true, the As-found will be compared with As-left values. Values in column 2 that differs will be highlighted in yellow</param>
        public void CopySettingsReportV1_ParameterSettings(SettingsReport reportV1, bool compareAsFoundWithAsLeft = false)
        {
            // RemoveMissingItems runs before the copy so that an EnvironmentalConditions section
            // left from an earlier copy is dropped when the new V1 report no longer has that
            // group. Without it the stale section would remain, because the copy only adds and
            // replaces.
            if (this.ParameterSettingsSections == null)
            {
                return;
            }
            this.RemoveMissingItems(reportV1);

            // reportV1 and its Groups must not be null. Each top-level group starts a recursive
            // copy of its own subtree.
            foreach (SettingsGroup group in reportV1.Groups)
            {
                this.CopySettingsReportV1_ParameterSettingsGroups(group, compareAsFoundWithAsLeft);
            }            
        }

        private void RemoveMissingItems(SettingsReport reportV1)
        {
            // Only top-level V1 groups are checked, so an EnvironmentalConditions group nested
            // deeper does not count as present.
            var hasGroupKeyEnvironmentalConditions = reportV1.Groups.Any(x => x.Key == "EnvironmentalConditions");
            if (!hasGroupKeyEnvironmentalConditions)
            {
                this.ParameterSettingsSections.RemoveAll(y => y.Key == "EnvironmentalConditions");
            }
        }

        /// <summary>
        /// Copies the settings groups in the source settings file to the harmonized V2 or parent class thereof
        /// </summary>
        /// <param name="group">A settings group</param>
        /// <param name="compareAsFoundWithAsLeft">If true, the As-found will be compared with As-left values. Values in column 2 that differs will be highlighted in yellow</param>
        private void CopySettingsReportV1_ParameterSettingsGroups(SettingsGroup group, bool compareAsFoundWithAsLeft=false)
        {
            // Null groups are ignored. The three skipped keys return before recursion, so their
            // child groups are never copied either; certificate references come in only through
            // CopyCertificateReference.
            if(group != null)
            {                
                if (group.Key=="CertificateReference" || group.Key == "BalanceConfigurationExportHeader" || group.Key == "BalanceInfoHeader")
                {
                    return;
                }

                // A group with no items creates no section of its own, but its child groups are
                // still visited below.
                if (group.Items.Any())
                {
                    // The table's Key equals group.Key, so the key tests below and the section
                    // lookup are in effect checks on the group key.
                    var ps = this.ParameterSettingsTableFromSettingsGroup(group, compareAsFoundWithAsLeft);
                    // Both profile branches return early, so the child groups of tolerance and
                    // weighing profile groups are not visited by the recursion below. Tolerance
                    // children are added as extra tables by the MinWeigh helper instead.
                    if (ps.Key == "ToleranceProfile" || ps.Key== "ToleranceProfileMinWeigh" || ps.Key == "ToleranceProfileCalibration")
                    {
                        this.CopySettingsReportV1_ParameterSettingsGroupsTolProf(group, ps, compareAsFoundWithAsLeft);
                        return;
                    }
                    else if (ps.Key == "WeighingProfile1" || ps.Key == "WeighingProfile2" || ps.Key == "WeighingProfile3")
                    {
                        this.CopySettingsReportV1_ParameterSettingsGroupsWeighingProfile(group, ps);
                        return;
                    }
                    else
                    {
                        // SectionParameterSettings
                        SectionParameterSettings paramSettingsSection = this.ParameterSettingsSections.Find(s => s.Key == ps.Key);
                        bool addParamSettingsSection = paramSettingsSection == null;
                        if (paramSettingsSection == null)
                        {
                            paramSettingsSection = new SectionParameterSettings();
                        }

                        // The section shares its key with the group and its table, and its label
                        // is refreshed from the group on every copy.
                        paramSettingsSection.Key = group.Key;
                        paramSettingsSection.Label = group.Label;

                        if (paramSettingsSection.ParamSettingsTables == null)
                        {
                            paramSettingsSection.ParamSettingsTables = new System.Collections.ObjectModel.ObservableCollection<ParameterSettingsTable>();
                        }
                        
                        // A table with the same key is replaced in place, so copying the same V1
                        // report again refreshes the section instead of adding a second table;
                        // otherwise the table is appended.
                        var paramSettingsTableOld = paramSettingsSection.ParamSettingsTables.FirstOrDefault(x => x.Key == ps.Key);
                        int index = paramSettingsSection.ParamSettingsTables.IndexOf(paramSettingsTableOld);
                        if(index>-1)
                        {
                            paramSettingsSection.ParamSettingsTables[index] = ps;
                        }
                        else
                        {
                            paramSettingsSection.ParamSettingsTables.Add(ps);
                        }

                        if (addParamSettingsSection)
                        {
                            this.ParameterSettingsSections.Add(paramSettingsSection);
                        }
                    }
                }

                // Child groups are copied through the same method, so their sections go into the
                // top-level list and the V1 group hierarchy becomes flat.
                if (group.Groups != null)
                {
                    if(group.Groups.Any())// Should be addressed internal to, not directly from group in the V2
                    {
                        foreach (SettingsGroup go in group.Groups)
                        {
                            this.CopySettingsReportV1_ParameterSettingsGroups(go, compareAsFoundWithAsLeft);
                        }                        
                    }                    
                }
            }
        }

        /// <summary>
        /// Copies the settings groups in the source settings file to the harmonized V2 Tolerance Profiles or parent class thereof
        /// </summary>
        /// <param name="group">A settings group</param>
        /// <param name="compareAsFoundWithAsLeft">If true, the As-found will be compared with As-left values. Values in column 2 that differs will be highlighted in yellow</param>
        private void CopySettingsReportV1_ParameterSettingsGroupsTolProf(SettingsGroup group, ParameterSettingsTable paramSettingsTable, bool compareAsFoundWithAsLeft = false)
        {
            // These two keys get no section of their own when reached as groups. Tables for them
            // reach the report only as child tables of a tolerance profile section, added by the
            // MinWeigh helper.
            if (paramSettingsTable.Key == "ToleranceProfileMinWeigh" || paramSettingsTable.Key == "ToleranceProfileCalibration")
            {
                return;
            }

            paramSettingsTable.Column1Label = Text.InformationAsFound;
            paramSettingsTable.Column2Label = Text.InformationAsLeft;
            // Each profile value gets its own section, identified by key plus the label "group
            // label - group value". For example, a group labelled "Tolerance profile" with value
            // "P1" gives the section label "Tolerance profile - P1" and the table label
            // "<Profilename>: P1".
            paramSettingsTable.Label = Text.Profilename + ": " + group.Value;

            var labelValue = group.Label + " - " + group.Value;

            SectionParameterSettings paramSettingsSection = this.ParameterSettingsSections.Find(s => s.Key == paramSettingsTable.Key && s.Label== labelValue);
                
            if (paramSettingsSection == null)
            {
                paramSettingsSection = new SectionParameterSettings()
                {
                    Key = group.Key,
                    Label = group.Label + " - " + group.Value,
                    ParamSettingsTables = new System.Collections.ObjectModel.ObservableCollection<ParameterSettingsTable>() { paramSettingsTable }
                };

                // Child group tables are appended after the profile table before the section is
                // placed in the list.
                this.CopySettingsReportV1_ParameterSettingsGroupsTolProfMinWeigh(group, ref paramSettingsSection,compareAsFoundWithAsLeft);
                // A new profile section goes directly after the last section with the same key, so
                // all profile sections stay together in the order they were copied; the first one
                // is appended at the end.
                int isec = this.ParameterSettingsSections.FindLastIndex(s => s.Key == paramSettingsTable.Key);
                if (isec != -1)
                {
                    this.ParameterSettingsSections.Insert(isec + 1, paramSettingsSection);
                }
                else
                {
                    this.ParameterSettingsSections.Add(paramSettingsSection);
                }
            }
            else
            {
                var labelProfileName = Text.Profilename + ": " + group.Value;
                // An existing section's profile table is matched by its "<Profilename>: value"
                // label. When it is found it is replaced at the same index and the child tables
                // after it are refreshed. When it is not, the new profile table and all its child
                // tables are appended.
                var ps = paramSettingsSection.ParamSettingsTables.FirstOrDefault(s => s.Label == labelProfileName);
                if (ps != null)
                {
                    var index = paramSettingsSection.ParamSettingsTables.IndexOf(ps);
                    paramSettingsSection.ParamSettingsTables[index] = paramSettingsTable;
                    this.CopySettingsReportV1_ParameterSettingsGroupsTolProfMinWeigh(group,ref paramSettingsSection,compareAsFoundWithAsLeft,index);
                    return;
                }
                else
                {
                    paramSettingsSection.ParamSettingsTables.Add(paramSettingsTable);
                }
               
                this.CopySettingsReportV1_ParameterSettingsGroupsTolProfMinWeigh(group,ref paramSettingsSection,compareAsFoundWithAsLeft);
            }            
        }

        /// <summary>
        /// Copies the settings groups in the source settings file to the harmonized V2 Tolerance Profile MinWeigh or if available and parent class thereof
        /// </summary>
        /// <param name="group">A settings group</param>
        /// <param name="compareAsFoundWithAsLeft">If true, the As-found will be compared with As-left values. Values in column 2 that differs will be highlighted in yellow</param>
        private void CopySettingsReportV1_ParameterSettingsGroupsTolProfMinWeigh(SettingsGroup group, ref SectionParameterSettings paramSettingsSection, bool compareAsFoundWithAsLeft=false,int indexTolProfile=-1)
        {
            // Child group n (counting from 1) maps to position indexTolProfile + n. For example,
            // with indexTolProfile 0, tables [profile, A, B] and children A, B, C: A replaces
            // position 1, B replaces 2, and C is appended because 3 is not below the count of 3.
            if (group.Groups == null || group.Groups.Any() != true)
            {
                return;
            }
            var i = 0;
            foreach (SettingsGroup go in group.Groups)
            {
                var ps = this.ParameterSettingsTableFromSettingsGroup(go,compareAsFoundWithAsLeft);

                // With the default index of -1 every child table is simply appended, which is how
                // new sections and newly added profile tables get their children.
                if (indexTolProfile ==-1)
                {
                    paramSettingsSection.ParamSettingsTables.Add(ps);
                }
                else
                {
                    i++;
                    if(indexTolProfile+i < paramSettingsSection.ParamSettingsTables.Count)
                    {
                        // A key mismatch at the mapped position leaves that table unchanged, and
                        // the child's new table is not added.
                        if(paramSettingsSection.ParamSettingsTables[indexTolProfile + i].Key==go.Key)
                        {
                            paramSettingsSection.ParamSettingsTables[indexTolProfile + i] = ps;
                        }
                    }
                    else
                    {
                        paramSettingsSection.ParamSettingsTables.Add(ps);
                    }
                }
                
            }
        }

        /// <summary>
        /// Copies a weighing profile settings group in the source settings file to the harmonized V2 Weighing Profiles section
        /// </summary>
        /// <param name="group">A settings group</param>
        /// <param name="paramSettingsTable">The table created from the settings group</param>
        private void CopySettingsReportV1_ParameterSettingsGroupsWeighingProfile(SettingsGroup group, ParameterSettingsTable paramSettingsTable)
        {
            // All weighing profile tables share one "WeighingProfile" section and are told apart
            // by table key, which equals the group key. The Profilename prefix is added to the
            // group label on each copy.
            paramSettingsTable.Column1Label = Text.InformationAsFound;
            paramSettingsTable.Column2Label = Text.InformationAsLeft;
            paramSettingsTable.Label = Text.Profilename + ": " + paramSettingsTable.Label;

            var paramSettingsSectionWeighingProfile = this.ParameterSettingsSections.Find(s => s.Key == "WeighingProfile");

            // The first weighing profile creates the shared section and appends it at the end of
            // the list; later profiles go into that same section.
            if (paramSettingsSectionWeighingProfile == null)
            {
                SectionParameterSettings paramSettingsSection = new SectionParameterSettings()
                {
                    Key = "WeighingProfile",
                    Label = Text.WeighingProfiles,
                    ParamSettingsTables = new System.Collections.ObjectModel.ObservableCollection<ParameterSettingsTable>()
                    {
                        paramSettingsTable
                    }
                };

                
                this.ParameterSettingsSections.Add(paramSettingsSection);
            }
            else
            {
                // A table with the same group key is replaced in place, so copying again refreshes
                // the profile instead of adding a second one; otherwise the table is appended.
                var ps = paramSettingsSectionWeighingProfile.ParamSettingsTables.FirstOrDefault(s => s.Key == group.Key);
                if (ps != null)
                {
                    var index = paramSettingsSectionWeighingProfile.ParamSettingsTables.IndexOf(ps);
                    paramSettingsSectionWeighingProfile.ParamSettingsTables[index] = paramSettingsTable;
                    return;
                }
                else
                {
                    paramSettingsSectionWeighingProfile.ParamSettingsTables.Add(paramSettingsTable);
                }
                
            }
        }

        /// <summary>
        /// Builds one row per V1 item, with as-found in Column1 and as-left in Column2; null values
        /// become empty strings. Child groups are not read here, so callers handle them.
        /// </summary>
        private ParameterSettingsTable ParameterSettingsTableFromSettingsGroup(SettingsGroup settingsGroup, bool compareAsFoundWithAsLeft = false)
        {
            var rows = new System.Collections.ObjectModel.ObservableCollection<ParameterSettingsTableRow>();

            foreach (SettingsItem si in settingsGroup.Items)
            {
                ParameterSettingsTableRow row = new
                    ParameterSettingsTableRow()
                {
                    Label = si.Label,
                    Key = si.Key,
                    Column1 = si.ValueAsFound ?? "",
                    Column2 = si.ValueAsLeft ?? ""
                };
                // With comparison on, only rows whose item reports different values get a Column2
                // colour, stored as red, green and blue strings; the other rows leave the colour
                // fields unset.
                if (compareAsFoundWithAsLeft && si.AsFoundAsLeftValuesAreDifferent)
                {
                    row.Column2R = "250";
                    row.Column2G = "192";
                    row.Column2B = "0";
                }
                rows.Add(row);
            }

            return new ParameterSettingsTable()
            {
                Key = settingsGroup.Key,
                Label = settingsGroup.Label,
                Column1Label = Text.InformationAsFound,
                Column2Label = Text.InformationAsLeft,
                Items = rows
            };
        }

        /// <summary>
        /// Deep clones the ISettingsReport object
        /// </summary>
        /// <returns>A deep clone of the object</returns>
        public virtual ISettingsReport Copy()
        {
            // Needs a non-null section list. Each section is cloned through its own Copy method,
            // so the result depends on that method for how deep the copy goes. CopyV2 below does
            // the same work with the concrete return type.
            SettingsReportV2 newSettingsReportV2 = new SettingsReportV2()
            {
                ParameterSettingsSections = new List<SectionParameterSettings>(),
            };
            newSettingsReportV2.ReportType = this.ReportType;
            foreach (var section in this.ParameterSettingsSections)
            {
                newSettingsReportV2.ParameterSettingsSections.Add(section.Copy());
            }

            return newSettingsReportV2;
        }

        /// <summary>
        /// Deep clones the current object
        /// </summary>
        /// <returns>A deep clone of the current object</returns>
        public virtual SettingsReportV2 CopyV2()
        {
            SettingsReportV2 newSettingsReportV2 = new SettingsReportV2()
            {
                ParameterSettingsSections = new List<SectionParameterSettings>(),
            };
            newSettingsReportV2.ReportType = this.ReportType;
            foreach (var section in this.ParameterSettingsSections)
            {
                newSettingsReportV2.ParameterSettingsSections.Add(section.Copy());
            }

            return newSettingsReportV2;
        }

        /// <summary>
        /// Replaces the contents of the current object with a deep clone of the source
        /// </summary>
        /// <param name="source">The report to copy from</param>
        public void CopyV2FromSource(SettingsReportV2 source)
        {
            // The section list is replaced by a new list of cloned sections, so nothing from the
            // previous contents of this object remains. source and its list must not be null.
            this.ParameterSettingsSections = new List<SectionParameterSettings>();
            this.ReportType = source.ReportType;
            foreach (var section in source.ParameterSettingsSections)
            {
                this.ParameterSettingsSections.Add(section.Copy());
            }
        }

        /// <summary>
        /// Copies the as-found value to the as-left value for all parameters 
        /// </summary>
        public void CopyAsFoundToAsLeft()
        {
            // Each section does its own per-row copy; sections are independent, so their order
            // does not matter.
            foreach (var section in ParameterSettingsSections)
            {
                section.CopyAsFoundToAsLeft();
            }
        }
        /// <summary>
        /// Copies the as-left value to the as-found value for all parameters
        /// </summary>
        public void CopyAsLeftToAsFound()
        {
            foreach (var section in ParameterSettingsSections)
            {
                section.CopyAsLeftToAsFound();
              }
        }
                
        /// <summary>
        /// Copies the as-found value to the as-left value for all parameters except those in the list of exceptions
        /// </summary>
        /// <param name="exceptionList">A list of exceptions where the as-left value will not be replaced with the as-found value</param>
        public void CopyAsFoundToAsLeftExcept(string[] exceptionList)
        {
            // Array.Find returns the matching key or null, and a section is copied only when that
            // result is null or empty. Because of this, a section with an empty key cannot be
            // excluded, and a null exceptionList makes Array.Find throw ArgumentNullException.
            foreach (var section in ParameterSettingsSections)
            {
                if (string.IsNullOrEmpty(Array.Find(exceptionList, g => g == section.Key)))
                {
                    section.CopyAsFoundToAsLeft();
                }
            }
        }
        /// <summary>
        /// Removes an item in a table in a section
        /// </summary>
        /// <param name="sectionKey">The key of the section where the item is located</param>
        /// <param name="tableKey">The key of the table where the item is located</param>
        /// <param name="itemKey">The key of the item to be removed from the table</param>
        public void RemoveItem(string sectionKey, string tableKey, string itemKey)
        {
            // Each lookup step returns quietly when nothing matches. Only the first item with the
            // given key in the first matching table is removed.
            var sectionParamSettings = this.ParameterSettingsSections.Find(s => s.Key == sectionKey);
            if (sectionParamSettings == null)
            {
                return;
            }
            var tableParamSettings = sectionParamSettings.ParamSettingsTables.FirstOrDefault(x => x.Key == tableKey);
            if (tableParamSettings == null)
            {
                return;
            }
            var item = tableParamSettings.Items.FirstOrDefault(x => x.Key == itemKey);
            if (item == null)
            {
                return;
            }
            tableParamSettings.Items.Remove(item);
        }

        /// <summary>
        /// Adds or updates the remarks field
        /// </summary>
        /// <param name="remarks">The remarks field</param>
        public void AddRemarksSection(string remarks)
        {
            // Has no null check on the list, so ParameterSettingsSections must exist. A new
            // Remarks section is appended with one no-grid row holding the text.
            var section = this.ParameterSettingsSections.Find(s => s.Key == "Remarks");
            if (section == null)
            {
                SectionParameterSettings sectionV2 = new SectionParameterSettings()
                {
                    Key = "Remarks",
                    Label = PRIRONOR.Calralio.Balance.Properties.Text.RemarksTitle,
                    OneColumnNoGridTable = new OneColumnNoGridTable()
                    {
                        Key = "",
                        Label = "",
                        Column1Label = "",
                        Items = new System.Collections.ObjectModel.ObservableCollection<OneColumnNoGridTableRow>()
                        {
                            new OneColumnNoGridTableRow()
                            {
                                Label="",
                                Key="",
                                Column1=remarks
                            }
                        }
                    }
                };

                this.ParameterSettingsSections.Add(sectionV2);
            }
            else
            {
                // An existing section is updated through row 0, so it must already hold at least
                // one row, as the sections created above always do.
                section.OneColumnNoGridTable.Items[0].Column1 = remarks;
            }
        }

        /// <summary>
        /// Gets the text from the remarks field
        /// </summary>
        /// <returns>The contents of the remarks field</returns>
        public string GetRemarks()
        {
            // Returns an empty string when there is no Remarks section, but returns null when the
            // stored remarks were null.
            string remarks = "";

            var section = this.ParameterSettingsSections.Find(s => s.Key == "Remarks");
               if
            (section != null)
            {
                remarks = section.OneColumnNoGridTable.Items[0].Column1;
            }

            return remarks;
        }

        /// <summary>
        /// Adds the end of document information section
        /// </summary>
        public void AddEndOfDocumentSection()
        {
            // Not an upsert: each call appends another EndOfDocument section, and
            // CreateReportV2FromSettingsReport never adds one.
            SectionParameterSettings section = new SectionParameterSettings();

            section.Key = "EndOfDocument";
            section.Label = string.Empty;
            section.NotStandard = true;            

            this.ParameterSettingsSections.Add(section);
        }

        /// <summary>
        /// Returns the type of the ISettingsReport class instance
        /// </summary>
        /// <returns>A type that contains the metadata about the ISettingsReport class</returns>
        public Type GetTypeOfReport()
        {
            // Returns the fixed type rather than GetType(), so an instance of a derived class
            // still reports SettingsReportV2.
            return typeof(SettingsReportV2);
        }

    }
}
