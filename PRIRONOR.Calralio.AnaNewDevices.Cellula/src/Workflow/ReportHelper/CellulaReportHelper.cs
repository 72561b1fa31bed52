/*
 * Static helpers that fill a Cellula customer report from collected bin data and from the core
 * context. Service dates come from the last service-date bin section, falling back to a
 * StatusAndStatistics object found in the context's additional-info dictionaries. Functional test
 * sections are relabelled and laid out as three two-column tables. Instrument software,
 * application versions and device status are built into a new section. The row helpers turn one
 * property into a two-column row, optionally translating its name, converting its value to a time
 * string and appending a unit.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.HomeActivity;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using ServiceInterface;
using System;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.ReportHelper
{
    /// <summary>
    /// Has only static members and keeps no state apart from one constant key.
    /// </summary>
    public class CellulaReportHelper
    {
        /// <summary>
        /// Key under which both context lookups expect a StatusAndStatistics object.
        /// </summary>
        private const string Key_StatusAndStatistics = "StatusAndStatistics";

        /// <summary>
        /// Add Procedure and the active instrument service date information section to the first page of the customer report, 
        /// called by later for the serviec report creation. 
        /// </summary>
        /// <param name="reportType">
        /// deteremines what kinds of inforamation should be added to the customer report
        /// </param>
        /// <param name="BinParent">
        /// one bin parents who contains the information about the service date
        /// </param>
        /// <param name="finalReport">
        /// the customer report which will have the information added to
        /// </param>
        /// <param name="ProcedureText">
        /// the procedure text to be added to the customer report
        /// </param>
        public static void addProcedureSectionToFirstPage(TypeOfReport reportType, ref ICustomerReportItem BinParent, ref ICustomerReport finalReport, String ProcedureText, ICore core)
        {
            // A null bin parent or report is rejected with ArgumentException, not
            // ArgumentNullException, so callers catching only the latter will not see it.
            if (BinParent == null || finalReport == null)
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }

            // Null, not an empty string, is what marks a date as still missing for the fallback
            // below.
            String LastServiceDate = null;
            String NextServiceDate = null;
            // Looks up the last bin section whose ID is the IReportActivity prefix joined with the
            // service-date combo box name; a null result leaves both dates null.
            BinSection ServiceDataBinSection = BinReportReader.GetLastBinSelectionWithID("IReportActivity::" + PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate.ServiceDateActivity.Name_DateComboBox, BinParent);

            if(ServiceDataBinSection != null)
            {
                LastServiceDate = ServiceDataBinSection.GetValueAsString("LastServiceDate", "");

                NextServiceDate = ServiceDataBinSection.GetValueAsString("NextServiceDate", "");
            }

            // The fallback runs whenever either date is still null, which is always the case when
            // no service-date section was found; each date is then filled separately.
            if (LastServiceDate == null || NextServiceDate == null)
            {
                StatusAndStatistics statusAndStatistics = null;
                // A null or empty collection skips the loop and leaves statusAndStatistics null,
                // so neither date can be filled from the context.
                var additionalInfoDicts = core.Context.AdditionalInfoDictionaries.GetAdditionalInfoDictionaries();
                if (additionalInfoDicts?.Count > 0)
                {
                    foreach (var dict in additionalInfoDicts)
                    {
                        object o;
                        // TryGetValue sets o to null when the key is absent, so the type test also
                        // skips dictionaries without the entry; the loop keeps the first match.
                        dict.TryGetValue(Key_StatusAndStatistics, out o);
                        if (o is StatusAndStatistics)
                        {
                            statusAndStatistics = (StatusAndStatistics)o;
                            break;
                        }
                    }
                }

                if(LastServiceDate == null && statusAndStatistics != null)
                {
                    // DateTime.Parse uses the current culture and throws FormatException on text
                    // it cannot read. The result is reformatted as year-month-day, so any
                    // time-of-day part of the stored value is dropped.
                    DateTime date = DateTime.Parse(statusAndStatistics.LastServiceDateProperty.CurrentValue);
                    LastServiceDate = date.ToString("yyyy-MM-dd");
                }

                if (NextServiceDate == null && statusAndStatistics != null)
                {
                    NextServiceDate = DateTime.Parse(statusAndStatistics.NextServiceDateProperty.CurrentValue).ToString("yyyy-MM-dd");
                }
                
            }

            // Either date can still be null here when neither the bin data nor the context
            // supplied it; it is then passed on as null.
            FinalReportHelper.addProcedureSectionToFirstPage(
                reportType, ref finalReport, ProcedureText,
                LastServiceDate, NextServiceDate);
        }

        /// <summary>
        /// Adding Functional tests except also maintenance potention into the signle tables in the main page of the customer report.
        /// Called by later for the serviec report creation. 
        /// </summary>
        /// <param name="BinParent">
        /// one bin parents who contains the information about the functional tests
        /// </param>
        /// <param name="finalReport">
        /// the customer report which will have the information added to
        /// </param>
        public static void addFunctionalTestsSectionToMainPage(
            ref ICustomerReportItem BinParent, ref ICustomerReport finalReport)
        {
            // Same argument rule as the procedure section: null input throws ArgumentException.
            if (BinParent == null || finalReport == null)
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }

            // The three lookups are chained, each later call also receiving the section found
            // before it, and every found section is relabelled the same way before being added.
            BinSection interfaceTestsPropertyBinSection = BinReportReader.GetLastBinSelectionWithID(
                "ChecklistReportActivity::" + PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests.InterfaceTestsActivity.Name_InterfaceTestsCustomerReportBasePropertyController,
                BinParent);

            // Sets the first column label to the test group title and the second to the result
            // text, and maps the first column to the key Identifier.
            interfaceTestsPropertyBinSection.ReplaceValue("TableColumnLabel_1", CellulaText.InterfaceTestsTitle, PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);
            interfaceTestsPropertyBinSection.ReplaceValue("TableColumnLabel_2", CellulaText.Result, PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);
            interfaceTestsPropertyBinSection.ReplaceValue("TableColumnMappingKey_1", "Identifier", PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);

            BinSection diagnosticsTestsPropertyBinSection = BinReportReader.GetLastBinSelectionWithID(
                "ChecklistReportActivity::" + PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests.DiagnosticsActivity.Name_DiagnosticsCustomerReportBasePropertyController,
                BinParent, interfaceTestsPropertyBinSection);

            diagnosticsTestsPropertyBinSection.ReplaceValue("TableColumnLabel_1", CellulaText.DiagnosticsTestsTitle, PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);
            diagnosticsTestsPropertyBinSection.ReplaceValue("TableColumnLabel_2", CellulaText.Result, PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);
            diagnosticsTestsPropertyBinSection.ReplaceValue("TableColumnMappingKey_1", "Identifier", PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);


            BinSection operationalCheckPropertyBinSection = BinReportReader.GetLastBinSelectionWithID(
                "ChecklistReportActivity::" + PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.FunctionalChecks.FunctionalChecksActivity.Name_FunctionalChecksCustomerReportBasePropertyController,
                BinParent, diagnosticsTestsPropertyBinSection);

            // The functional checks section is shown under the terminal tests title.
            operationalCheckPropertyBinSection.ReplaceValue("TableColumnLabel_1", CellulaText.TerminalTestsTitle, PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);
            operationalCheckPropertyBinSection.ReplaceValue("TableColumnLabel_2", CellulaText.Result, PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);
            operationalCheckPropertyBinSection.ReplaceValue("TableColumnMappingKey_1", "Identifier", PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.EValueType.ProZedKey);


            // Adds one section under the functional tests title with the three sections as
            // two-column tables, in the order interface, diagnostics, terminal.
            FinalReportHelper.addSectionWithTreeTablesToMainContent(ref BinParent, ref finalReport,
                CellulaText.FunctionalTestsTitle, "", null, 
                NamedTableType.TWOCOLUMN, interfaceTestsPropertyBinSection,
                NamedTableType.TWOCOLUMN, diagnosticsTestsPropertyBinSection,
                NamedTableType.TWOCOLUMN, operationalCheckPropertyBinSection);

        }



        /// <summary>
        /// Always adds the instrument information section and always returns true, even when the
        /// section holds only its title.
        /// </summary>
        public static bool addSectionInstrumentInformationToMainPage(ref ICustomerReport finalReport,ICore core)
        {
            StatusAndStatistics statusAndStatistics = null;
            IInstrumentInfo instrumentInfo = null;

            // Unlike the service-date lookup, this loop does not stop at a match. The last
            // dictionary holding each key wins, so the two objects may come from different
            // dictionaries.
            var additionalInfoDicts = core.Context.AdditionalInfoDictionaries.GetAdditionalInfoDictionaries();
            if (additionalInfoDicts?.Count > 0)
            {
                foreach (var dict in additionalInfoDicts)
                {
                    object o;
                    dict.TryGetValue(Key_StatusAndStatistics, out o);
                    if (o is StatusAndStatistics)
                    {
                        statusAndStatistics = (StatusAndStatistics)o;
                    }

                    // Reusing o is fine because TryGetValue overwrites it, so the previous value
                    // cannot pass this test.
                    dict.TryGetValue("InstrumentInfo", out o);
                    if (o is IInstrumentInfo)
                    {
                        instrumentInfo = (IInstrumentInfo)o;
                    }
                }
            }


            ICustomerReportItem section = new Section("", "", CellulaText.InstrumentInfo, "", null);
            // Both objects are required; if either is missing, no tables are added.
            if (statusAndStatistics != null && instrumentInfo != null)
            {
                addInstrumentSoftwareAndPluginsToSection(ref section, instrumentInfo, statusAndStatistics);

                addInstrumentStatusToSection(ref section, statusAndStatistics);
            }

            finalReport.addItemToMainContent(section);

            return true;
        }
        private static void addInstrumentSoftwareAndPluginsToSection(
            ref ICustomerReportItem section, IInstrumentInfo instrumentInfo, StatusAndStatistics statusAndStatistics)
        {
            // Throws ArgumentException on any null argument, although the only caller already
            // checks both objects for null.
            if (section == null || instrumentInfo == null || statusAndStatistics == null)
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }


            // Lists serial number and firmware version. Only modules whose name equals CytoDirect,
            // compared case-sensitively, get a row, so with no such module the table has only its
            // header.
            ICustomerReportItem table1 = NamedTableCreator.TwoColumnTable(
                CellulaText.InstrumentSoftware, "", CellulaText.SerialNumber, CellulaText.FirmwareVersion);


            foreach (IModuleInfo moduleInfo in instrumentInfo.ModuleInfos)
            {
                if (moduleInfo.Name.Equals("CytoDirect"))
                {
                    ICustomerReportItem row1 = NamedRowCreator.TwoColumnRow(
                            moduleInfo.Name, "", moduleInfo.SerialNumber, moduleInfo.SoftwareVersion);
                    table1.addChild(ref row1);
                }
            }


            section.addChild(ref table1);


            // One row per application variant, cell count and cell count with viability, each
            // giving the property name, the application version and the algorithm version.
            ICustomerReportItem table2 = NamedTableCreator.ThreeColumnTable(
                "", "", PRIRONOR.Calralio.Balance.Properties.Text.Application, CellulaText.ApplicationVersion, CellulaText.AlgorithmVersion);

            ICustomerReportItem row2 = NamedRowCreator.ThreeColumnRow("", "",
                statusAndStatistics.SWApplicationVersionCellCountProperty.PropertyName,
                statusAndStatistics.SWApplicationVersionCellCountProperty.CurrentValue,
                statusAndStatistics.SWAlgoVersionCellCountProperty.CurrentValue);
            ICustomerReportItem row3 = NamedRowCreator.ThreeColumnRow("", "",
                statusAndStatistics.SWApplicationVersionCellCountAndViabilityProperty.PropertyName,
                statusAndStatistics.SWApplicationVersionCellCountAndViabilityProperty.CurrentValue,
                statusAndStatistics.SWAlgoVersionCellCountAndViabilityProperty.CurrentValue);


            table2.addChild(ref row2);
            table2.addChild(ref row3);

            section.addChild(ref table2);
        }
        private static void addInstrumentStatusToSection(ref ICustomerReportItem section, StatusAndStatistics statusAndStatistics)
        {
            if (section == null || statusAndStatistics == null)
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }


            // Rows appear in call order: total and free memory with the MB unit, then measurement
            // count. Next come device and battery working times as day-hour-minute-second strings
            // with their unit, then charging cycles and stored measurements without a unit.
            ICustomerReportItem table = NamedTableCreator.TwoColumnTable(
                "", "", CellulaText.MemoryAvailability, CellulaText.FreeMemory);
            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.TotalMemoryAvailableProperty, false, null, CellulaText.MbUnit);
            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.FreeMemoryAvailableProperty, false, null, CellulaText.MbUnit);

            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.TotalMeasurementsPerformedProperty, false, null, null);

            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.TotalWorkingTimeOfDeviceProperty, true, null, CellulaText.DayHrsMinSecUnit);
            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.TotalWorkingTimeOfBatteryProperty, true, null, CellulaText.DayHrsMinSecUnit);
            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.TotalNumberOfFullChargingCyclesProperty, false, null, null);

            addSingleStringBaseDevicePropertyToTwoColumnTable(ref table,
                statusAndStatistics.TotalMeasurementsStoredProperty, false, null, null);


            section.addChild(ref table);
        }

        /// <summary>
        /// Unlike the general variant below, this one throws on a null table or property. With no
        /// name given, the name key is translated, and an empty translation becomes null so that
        /// the general variant falls back to the property's own PropertyName.
        /// </summary>
        public static void addSingleStringBaseDevicePropertyToTwoColumnTable(
            ref ICustomerReportItem twoColumnTable, SingleStringBaseDeviceProperty property,
            bool convertValueToTimeString = false, String PropertyName = null, String unitString = null)
        {
            if (twoColumnTable == null || property == null)
            {
                throw new ArgumentException(Text.ArgumentExceptionCannotBeEmpty);
            }

            if (PropertyName == null)
            {
                PropertyName = LocalizationManager.Translate(property.PropertyNameKey);

                if (PropertyName != null && PropertyName.Equals(""))
                {
                    PropertyName = null;
                }
            }

            addSingleStringBasePropertyToTwoColumnTable(ref twoColumnTable,
                property, convertValueToTimeString, PropertyName, unitString);
        }

        /// <summary>
        /// Returns false and adds nothing when the table or property is null; returns true after
        /// adding one row.
        /// </summary>
        public static bool addSingleStringBasePropertyToTwoColumnTable(
            ref ICustomerReportItem twoColumnTable, SingleStringBaseProperty property,
            bool convertValueToTimeString = false, String PropertyName = null, String unitString = null)
        {
            if (twoColumnTable == null || property == null)
            {
                return false;
            }

            if (PropertyName == null)
            {
                PropertyName = property.PropertyName;
            }
            
            String PropertyValue;

            // With the flag set, the value comes from the property's seconds-to-time conversion
            // instead of its raw CurrentValue.
            if (convertValueToTimeString)
            {
                PropertyValue = property.GetCurrentValueInSecondAsTimeStringDDHHMMSS();
            }
            else
            {
                PropertyValue = property.CurrentValue;
            }

            // A unit is joined with one space, so a value 512 with unit text u becomes 512 u; a
            // null unit leaves the value unchanged.
            if(unitString != null)
            {
                PropertyValue = PropertyValue + " " + unitString;
            }

            // The two leading arguments are empty strings; the row carries only the name and the
            // value.
            ICustomerReportItem row = NamedRowCreator.TwoColumnRow("", "", PropertyName, PropertyValue);

            twoColumnTable.addChild(ref row);

            return true;
        }
    }
}
