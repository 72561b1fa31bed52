using System.Linq;

using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public static class ExportFilter
    {
        /// <summary>
        /// Changes the report in place; the caller's report becomes the export version.
        /// </summary>
        public static void Filter(SettingsReport report, bool useAsLeftAsFound)
        {
            // Goes backwards so RemoveAt keeps the remaining indexes valid; the first two groups
            // (index 0 and 1) are never filtered or removed.
            for (var i = report.Groups.Count - 1; i > 1; --i)
            {
                FilterGroup(report.Groups[i], useAsLeftAsFound);

                if (report.Groups[i].Items != null &&
                    report.Groups[i].Items.Any())
                {
                    continue;
                }

                if (report.Groups[i].Groups != null &&
                    report.Groups[i].Groups.Any())
                {
                    continue;
                }

                // Removed only when filtering left it with neither items nor subgroups.
                report.Groups.RemoveAt(i);
            }
        }

        private static void FilterGroup(SettingsGroup group, bool useAsLeftAsFound)
        {
            // Nach hinten lesen, sodass wir Elemente löschen können.
            for (var i = group.Items.Count - 1; i >= 0; --i)
            {
                // as Found als Left-Werte verwenden, alle offensichtlich vorläufigen Werte entfernen:
                // - alle bearbeitbaren Einstellungen, bei denen der Wert mit "not available" belegt ist oder untdefiniert ist,
                // aber auch bearbeitbar sind, werden entfernt - völlig egal, was in den Werten As Found und As Left steht. As Found sowieso nicht, 
                // da es sich ja um editierbare Geräteeinstellungen wie z.B. das Cuvettentest-Ziel handelt als auch as Left, da dieser "not available" enthält.
                // Die As Found-Werte wurden an dieser Stelle noch nicht an die Treffer angepasst.
                if (useAsLeftAsFound)
                {
                    // An editable item is dropped only when both as-found and as-left are null or
                    // the default value.
                    if (group.IsEditable && (group.Items[i].ValueAsFound == null || group.Items[i].ValueAsFound == group.Items[i].DefaultValue))
                    {
                        if (group.Items[i].ValueAsLeft == null || group.Items[i].ValueAsLeft == group.Items[i].DefaultValue)
                        {
                            group.Items.RemoveAt(i);
                            continue;
                        }
                    }

                    // As Found muss gefüllt werden, da das die Quelle darstellt, die ggf. zu einem späteren Zeitpunkt beim Kunden auf as left gestellt wird.
                    if (group.Items[i].ValueAsFound == null || group.Items[i].ValueAsFound == group.Items[i].DefaultValue)
                    {
                        // An as-found value still missing or default is exported as the translated
                        // "not available" marker.
                        group.Items[i].ValueAsFound = LocalizationManager.Translate(SettingsItem.NaValue);
                    }

                    // Gleiche mit As Left: Hätte vor Erweiterungen des Parameter-Managements das Ablegen im XML verhindert. Das ist aber keine Voraussetzung mehr.
                    // Wurde trotzdem als klein kleiner safety net eingebaut.
                    if (group.Items[i].ValueAsLeft == null || group.Items[i].ValueAsLeft == group.Items[i].DefaultValue)
                    {
                        // The setter may reject a value that differs from as-found; the item then
                        // keeps its current as-left value.
                        try
                        {
                            group.Items[i].ValueAsLeft = LocalizationManager.Translate(SettingsItem.NaValue);
                        }
                        catch (AsFoundAsLeftValuesAreDifferentException)
                        {
                            // leave it alone
                        }
                    }
                }
                else
                {
                    // Items of non-editable groups are all kept with their values untouched.
                    if (group.IsEditable)
                    {
                        // Wenn reset to factory values, dann alle bearbeitbaren as Found-Einstellungen löschen, da vom Hardware-Dienst vermutlich im "not available" resultieren.
                        if (group.Items[i].ValueAsFound == null || group.Items[i].ValueAsFound == group.Items[i].DefaultValue)
                        {
                            group.Items.RemoveAt(i);
                            continue;
                        }

                        // As Found auf den Wert kopieren, falls bearbeitbar und As Found nicht null oder undefiniert sind.
                        group.Items[i].Value = group.Items[i].ValueAsFound;
                        // After moving as-found into Value, as-found is cleared so it is not
                        // exported a second time.
                        group.Items[i].ValueAsFound = null;
                    }
                }

                // Every item that stays is exported read-only and without its value choices.
                group.Items[i].ValueOptions = null;
                group.Items[i].IsEditable = false;
            }

            // The group itself is also exported read-only and hidden; subgroups get the same
            // treatment through recursion.
            group.IsEditable = false;
            group.IsVisible = false;

            if (group.Groups != null)
            {
                foreach (var subGroup in group.Groups)
                {
                    FilterGroup(subGroup, useAsLeftAsFound);
                }
            }
        }
    }
}
