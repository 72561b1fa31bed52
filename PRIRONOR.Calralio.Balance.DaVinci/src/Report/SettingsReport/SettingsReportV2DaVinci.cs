/*
 * Report root serialized as the XML element "Report" for DaVinci balances. UpdateProcedureSection
 * rewrites the procedure text in the title page's one-column table to suit the report mode. Text
 * rows alternate with blank rows that act as paragraph gaps: AsFound and AsLeft each give five
 * rows with three texts, and AsFoundAsLeft gives seven rows with four texts. Every row uses the
 * key "ProcedureText" and an empty label.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport;

[XmlRoot("Report")]
public class SettingsReportV2DaVinci : SettingsReportV2
{
    /// <summary>
    /// Other modes, such as View or Edit, match no case, so the table is left empty after the clear
    /// below.
    /// </summary>
    public override void UpdateProcedureSection(ReportMode modeReport)
    {
        // Find returns null when there is no section keyed "TitlePage", and then the report is
        // left untouched.
        var sec = ParameterSettingsSections.Find( s => s.Key == "TitlePage");
        if (sec == null)
        {
            return;
        }

        // An empty table is created here so that the Clear and Add calls below never meet a null
        // table.
        if (sec.OneColumnTable == null)
        {
            sec.OneColumnTable = new OneColumnTable
            {
                Key = "",
                Label = "",
                Column1Label = "",
                Items = new ObservableCollection<OneColumnRow>()
            };
        }

        // Clearing first makes repeated calls replace the procedure text instead of appending to
        // it, for example when the mode changes from AsFound to AsFoundAsLeft.
        sec.OneColumnTable.Items.Clear();
        switch (modeReport)
        {
            // As-found only: text 1, blank, text 2, blank, text 3.
            case ReportMode.AsFound:
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundOnly1
                    });
                // The blank row separates the first and second paragraphs in the printed
                // procedure.
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundOnly2
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundOnly3
                    });
                break;
            // As-found plus as-left uses four paragraphs with three blank rows between them, seven
            // rows in total.
            case ReportMode.AsFoundAsLeft:
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundAndAsLeft1
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundAndAsLeft2
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundAndAsLeft3
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                // This last text row closes the AsFoundAsLeft sequence; no blank row follows it.
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsFoundAndAsLeft4
                    });
                break;
            // As-left only mirrors the as-found layout, using the as-left text resources.
            case ReportMode.AsLeft:
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsLeftOnly1
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsLeftOnly2
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = ""
                    });
                sec.OneColumnTable.Items.Add(
                    new OneColumnRow
                    {
                        Label = "",
                        Key = "ProcedureText",
                        Column1 = Text.ProcedureTextXPRXSRAsLeftOnly3
                    });
                break;
        }
    }
}
