/*
 * Extends the shared file report creator with a DaVinci serial-number check and option list.
 * GetBridgeSerialNumber reads the XML file at FileName as a SettingsReport and returns the bridge
 * serial number from its header group, which the weighing activity compares with the connected
 * device before importing. The anti-static kit item gets DaVinci's own option list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport;

public class FileReportCreator : Balance.Report.SettingsReport.FileReportCreator, IReportCreator
{
    /// <summary>
    /// FileName must point to a readable file before this is called, or opening the stream throws.
    /// </summary>
    public string GetBridgeSerialNumber()
    {
        var xmlSerializer = new XmlSerializer(typeof (Balance.Report.SettingsReport.SettingsReport));
        Balance.Report.SettingsReport.SettingsReport report;
        using (var fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read))
        {
            report = (Balance.Report.SettingsReport.SettingsReport)xmlSerializer.Deserialize(fileStream);
        }

        // Single throws when the header group or the serial number item is missing or duplicated;
        // the caller turns any such failure into an invalid-file error.
        var item = report.Groups.Single(group => group.Key == "BalanceInfoHeader").Items.Single(item => item.Key == "BridgeSerialNumber");
        return item.Value;
    }

    protected override SettingsItem NewAntiStaticKitSettingsItem()
    {
        // The first entry is the select-or-type prompt, and the item starts on it for both the
        // current and the as-found value.
        var antiStaticKitOptions = new List<string> {Text.SelectOrType, SettingsItem.NaValue, "Balance:External", "Balance:Internal", "Balance:InternalAndExternal"};
        var antiStaticKitSettingsItem = new SettingsItem {Key = "AntiStaticKit", Label = Text.AntiStaticKit, Value = antiStaticKitOptions[0], ValueAsFound = antiStaticKitOptions[0], ValueOptions = antiStaticKitOptions, IsEditable = true};
        return antiStaticKitSettingsItem;
    }
}
