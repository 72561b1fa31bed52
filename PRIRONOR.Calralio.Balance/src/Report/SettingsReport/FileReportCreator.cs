/*
 * Loads a settings report from the XML file at FileName with strict deserialization: any unknown
 * attribute, node or element, or an unreferenced object, throws. It then writes the title into the
 * header group and, if groupKeys is given, prunes nested groups. Finally it inserts a freshly
 * built, editable environmental-conditions group at position 2. FileName must be set before
 * CreateAsync is called. All of the work runs synchronously, and the result is wrapped in a
 * completed task, so the cancellation token is never checked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Environment = System.Environment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.WorkflowBase;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class FileReportCreator : IReportCreator, IUniqueExtension
    {
        /// <summary>
        /// The loaded file must hold exactly one top-level group with this key, otherwise Single
        /// throws when the title is written.
        /// </summary>
        private const string HeaderGroupKey = "BalanceConfigurationExportHeader";

        public string FileName { get; set; }

        public Task<SettingsReport> CreateAsync(CancellationToken cancellationToken, string title, string[] groupKeys)
        {
            // Subscribing these four handlers makes deserialization fail at the first XML content
            // that SettingsReport does not map, instead of skipping it.
            var serializer = new XmlSerializer(typeof(SettingsReport));
            serializer.UnknownAttribute += Serializer_UnknownAttribute;
            serializer.UnknownNode += Serializer_UnknownNode;
            serializer.UnknownElement += Serializer_UnknownElement;
            serializer.UnreferencedObject += Serializer_UnreferencedObject;

            SettingsReport settingsReport;
            // FileMode.Open means a missing file throws rather than being created, and the stream
            // is closed before the report is changed.
            using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read))
            {
                settingsReport = (SettingsReport)serializer.Deserialize(stream);
            }

            // Only top-level groups are searched, and the file's header value is overwritten with
            // the caller's title.
            settingsReport.Groups.Single(group => group.Key == HeaderGroupKey).Value = title;

            // A null groupKeys keeps every group.
            if (groupKeys != null)
            {
                FilterReport(settingsReport.Groups, groupKeys);
            }

            var editableGroup = CreateEditableGroup();
            // Inserting at index 2 needs at least two top-level groups after filtering; for
            // example, [A, B, C] becomes [A, B, EnvironmentalConditions, C], while a single-group
            // report makes Insert throw.
            settingsReport.Groups.Insert(2, editableGroup);

            return Task.FromResult(settingsReport);
        }

        /// <summary>
        /// Builds five editable items in a fixed order. Each option list starts with the
        /// select-or-type prompt and then the NA value, and Value and ValueAsFound both start as
        /// the prompt, so an item that has not been answered shows the prompt.
        /// </summary>
        private SettingsGroup CreateEditableGroup()
        {
            var items = new ObservableCollection<SettingsItem>();
            var innerDraftShieldValueOptions = new List<string> { Text.SelectOrType, SettingsItem.NaValue, "Balance:Yes", "Balance:No" };
            items.Add(new SettingsItem
            {
                Key = "InnerDraftShield",
                Label = Text.InnerDraftShield,
                Value = innerDraftShieldValueOptions[0],
                ValueAsFound = innerDraftShieldValueOptions[0],
                ValueOptions = innerDraftShieldValueOptions,
                IsEditable = true
            });

            var weighingPanValueOptions = new List<string> { Text.SelectOrType, SettingsItem.NaValue, "Balance:Solid", "Balance:Grid", "Balance:Smart", "Balance:LevelMatic", "Balance:Hanging" };
            items.Add(new SettingsItem
            {
                Key = "WeighingPanType",
                Label = Text.WeighingPanType,
                Value = weighingPanValueOptions[0],
                ValueAsFound = weighingPanValueOptions[0],
                ValueOptions = weighingPanValueOptions,
                IsEditable = true
            });

            // The anti-static kit item comes from an overridable factory, so its options can
            // differ in a subclass while its position stays third.
            items.Add(NewAntiStaticKitSettingsItem());

            var antiStaticKitSetting = new List<string> { Text.SelectOrType, SettingsItem.NaValue, "Balance:ActiveAfterDoorOpen", "Balance:InactiveAfterDoorOpen" };
            items.Add(new SettingsItem
            {
                Key = "AntiStaticKitSettings",
                Label = Text.AntiStaticKitSettings,
                Value = antiStaticKitSetting[0],
                ValueAsFound = antiStaticKitSetting[0],
                ValueOptions = antiStaticKitSetting,
                IsEditable = true
            });

            var fumeHoodValueOptions = new List<string> { Text.SelectOrType, SettingsItem.NaValue, "Balance:Yes", "Balance:No" };
            items.Add(new SettingsItem
            {
                Key = "FumeHood",
                Label = Text.FumeHood,
                Value = fumeHoodValueOptions[0],
                ValueAsFound = fumeHoodValueOptions[0],
                ValueOptions = fumeHoodValueOptions,
                IsEditable = true
            });

            var fumeHoodFanValueOptions = new List<string> { Text.SelectOrType, SettingsItem.NaValue, "Balance:FanOn", "Balance:FanOff" };
            items.Add(new SettingsItem
            {
                Key = "FumeHoodFan",
                Label = Text.FumeHoodFan,
                Value = fumeHoodFanValueOptions[0],
                ValueAsFound = fumeHoodFanValueOptions[0],
                ValueOptions = fumeHoodFanValueOptions,
                IsEditable = true
            });

            return new SettingsGroup
            {
                Key = "EnvironmentalConditions",
                Label = Text.EnvironmentalConditions,
                Items = items,
                IsEditable = true
            };
        }

        /// <summary>
        /// Follows the same pattern as the other items: the prompt first, then NA, then the
        /// choices, with both Value and ValueAsFound set to the prompt.
        /// </summary>
        protected virtual SettingsItem NewAntiStaticKitSettingsItem()
        {
            var antiStaticKitValueOptions = new List<string> { Text.SelectOrType, SettingsItem.NaValue, "Balance:External", "Balance:Internal" };
            return new SettingsItem
            {
                Key = "AntiStaticKit",
                Label = Text.AntiStaticKit,
                Value = antiStaticKitValueOptions[0],
                ValueAsFound = antiStaticKitValueOptions[0],
                ValueOptions = antiStaticKitValueOptions,
                IsEditable = true
            };
        }

        /// <summary>
        /// Walks backwards so that removing index i never shifts entries still to be visited, and
        /// filters children first, so a parent whose children were all removed can then be removed
        /// itself. Because null &lt; 1 is false, a group whose Groups is null is never removed;
        /// only groups with an empty, non-null Groups list are candidates. For example, with keys
        /// ["A"] and group X holding empty-list children A and B, B is removed and X keeps [A].
        /// </summary>
        private void FilterReport(IList<SettingsGroup> groups, string[] groupKeys)
        {
            for (var i = groups.Count - 1; i >= 0; i--)
            {
                if (groups[i].Groups?.Count > 0)
                {
                    FilterReport(groups[i].Groups, groupKeys);
                }

                if (groups[i].Groups?.Count < 1 && groupKeys != null && !groupKeys.Contains(groups[i].Key))
                {
                    groups.Remove(groups[i]);
                }
            }
        }

        /// <summary>
        /// Each handler throws, which aborts the Deserialize call; the other three include the
        /// reported line and position.
        /// </summary>
        private void Serializer_UnreferencedObject(object sender, UnreferencedObjectEventArgs e)
        {
            throw new Exception("Unreferenced object in XML");
        }

        private void Serializer_UnknownElement(object sender, XmlElementEventArgs e)
        {
            throw new Exception("Unknown element in XML on line " + e.LineNumber + " position " + e.LinePosition);
        }

        private void Serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            throw new Exception("Unknown attribute in XML on line " + e.LineNumber + " position " + e.LinePosition);
        }

        private void Serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            throw new Exception("Unknown node in XML on line " + e.LineNumber + " position " + e.LinePosition);
        }
    }
}
