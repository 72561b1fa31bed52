/*
 * Builds an Aquarius functional-test customer report from tables already present in the report.
 * FinalizeReportTables matches the defined modules against fixed lists of tests and table ids,
 * pools the rows of matching tables, pads gaps from N/A template tables, and regroups the rows
 * into one section per module, a summary table and a test-equipment section. The overridden report
 * hooks then return these prebuilt sections, ignoring their arguments. FinalizeReportTables
 * therefore has to run before those hooks are called; until then they yield empty sections or an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.CustomerReportXmlGenerators
{
    public abstract class AquariusFunctionalTestsBaseReport : AquariusBaseReport
    {
        /// <summary>
        /// Set at the end of FinalizeReportTables and handed out by CreateSummarySection; null
        /// before that.
        /// </summary>
        protected Section _summarySection;
        /// <summary>
        /// Filled by FinalizeReportTables with equipment tables; CreateSectionBeforeRemarks
        /// substitutes an empty section while it is null.
        /// </summary>
        protected Section _testEquipmentSection;
        private readonly string _deviceName;

        protected override bool HasSummarySection
        {
            get { return true; }
        }

        protected override string FrontPageTitle
        {
            get { return AquariusText.FunctionalTestReportTitle; }
        }

        protected override string ProcedureText
        {
            // Puts the device name given to the constructor into the localized procedure text;
            // with the default argument it is an empty string.
            get { return string.Format(AquariusText.FunctionalTestReportProceedureText, _deviceName); }
        }

        public AquariusFunctionalTestsBaseReport(ICustomerReport customerReport, string deviceName = "")
            : base(customerReport, deviceName)
        {
            _deviceName = deviceName;
        }

        /// <summary>
        /// Per-module sections in the order FinalizeReportTables closes them;
        /// GetMergedAsFoundAsLeftSections returns this list as the report body.
        /// </summary>
        protected List<Section> _reportSections = new List<Section>();

        /// <summary>
        /// Works in three passes: it builds the section ids to search and the result-table ids to
        /// collect, then gathers rows and equipment tables from those sections, then walks the
        /// collected tables to build module sections and summary rows.
        /// </summary>
        public virtual void FinalizeReportTables()
        {
            // Modules grouped by type; a type missing from this dictionary has its tests and
            // tables looked up by bare id, without a serial suffix.
            var definedModules = GetDefinedModulesSerialNumbers();

            // Tests belonging to each module type; each test name, optionally followed by a
            // serial, is the item id of a section searched below. BuretteRfid and Terminal each
            // appear under two types.
            var supportedModulesDictionary = new Dictionary<ModuleType, List<AquariusTest>>
                {
                    {
                        ModuleType.Eva,
                        new List<AquariusTest>
                            {
                                AquariusTest.Usb, AquariusTest.EthernetInterface, AquariusTest.ActorBus,
                                AquariusTest.SensorInput, AquariusTest.InternalStirrer, AquariusTest.SensorCable,
                                AquariusTest.SensorCableAdditional, AquariusTest.Terminal, AquariusTest.TerminalV2
                            }
                    },
                    {
                        ModuleType.dDrive,
                        new List<AquariusTest>
                            {
                                AquariusTest.MovePiston, AquariusTest.PistonForce, AquariusTest.BuretteRfid,
                                AquariusTest.PistonStroke, AquariusTest.DDriveFunctionalTest
                            }
                    },
                    {
                        ModuleType.dSens,
                        new List<AquariusTest>
                            {
                                AquariusTest.SensorCommunication, AquariusTest.SensorFunctional
                            }
                    },
                    {
                        ModuleType.Burette,
                        new List<AquariusTest>
                            {
                                AquariusTest.RinseBurette, AquariusTest.BuretteRfid,
                                AquariusTest.BuretteFunctionalTest
                            }
                    },
                    {
                        ModuleType.dPump,
                        new List<AquariusTest>
                            {
                                AquariusTest.DPump
                            }
                    },
                    {
                        ModuleType.Terminal,
                        new List<AquariusTest>
                            {
                                AquariusTest.Terminal //EVA V2 Terminal
                            }
                    }
                };

            var definedModuleList = new List<string>();
            foreach (var pair in supportedModulesDictionary)
            {
                var key = pair.Key;
                foreach (var item in supportedModulesDictionary[key])
                {
                    // Example: two dDrive modules with serials A1 and an empty string yield
                    // "MovePiston A1" and "MovePiston"; with no dDrive defined, only "MovePiston"
                    // is added.
                    if (definedModules.ContainsKey(key))
                    {
                        var moduleSerialNumbers = GetSerialNumbersOfModules(definedModules[key]);
                        foreach (var moduleSerialNumber in moduleSerialNumbers)
                        {
                            var definedModuleText = item.ToString();
                            if (moduleSerialNumber != string.Empty)
                            {
                                definedModuleText += string.Format(" {0}", moduleSerialNumber);
                            }
                            definedModuleList.Add(definedModuleText);
                        }
                    }
                    else
                    {
                        definedModuleList.Add(string.Format("{0}", item));
                    }
                }
            }

            // Table ids that hold executed results for each module type; they become the keys that
            // rows are pooled under.
            var executedToReportMappings = new Dictionary<ModuleType, List<string>>();

            // EVA Board
            executedToReportMappings.Add(ModuleType.Eva, new List<string>
                {
                    "EvaTerminalTests",
                    "EvaMainBoardInterfaceTests",
                    "EvaDeviceBoardInterfaceTests",
                    "EvaInternalStirrerTests",
                    "EvaSensorCableTests"
                });

            // Drive board
            executedToReportMappings.Add(ModuleType.dDrive, new List<string>
                {
                    "DDriveCheck",
                    "DDrivePistonStroke"
                });

            // Sensor board
            executedToReportMappings.Add(ModuleType.dSens, new List<string>
                {
                    "DSensSensorCommunicationTest",
                    "DSensPolarizedSensorFunctionalTest"
                });

            // Burette board
            executedToReportMappings.Add(ModuleType.Burette, new List<string>
                {
                    "DBuretteCheck"
                });

            // Pump Board
            executedToReportMappings.Add(ModuleType.dPump, new List<string>
                {
                    "DPumpCheck"
                });

            // V2 Terminal
            executedToReportMappings.Add(ModuleType.Terminal, new List<string>
                {
                    "EvaTerminalTests"
                });

            var executedModuleTableIdWithExecutionResults =
                new Dictionary<string, List<ICustomerReportItem>>();
            foreach (var pair in executedToReportMappings)
            {
                // For defined types, the ids carry each module's serial, built by
                // GetTableIdsWithSerialNumbers. For undefined types the bare ids are added once
                // each, since EvaTerminalTests is listed under both Eva and Terminal.
                if (definedModules.ContainsKey(pair.Key))
                {
                    var tableIds = GetTableIdsWithSerialNumbers(pair.Value,
                        GetSerialNumbersOfModules(definedModules[pair.Key]));
                    foreach (var tableId in tableIds)
                    {
                        executedModuleTableIdWithExecutionResults.Add(tableId, new List<ICustomerReportItem>());
                    }
                }
                else
                {
                    foreach (var tableId in pair.Value)
                    {
                        if (!executedModuleTableIdWithExecutionResults.ContainsKey(tableId))
                        {
                            executedModuleTableIdWithExecutionResults.Add(tableId, new List<ICustomerReportItem>());
                        }
                    }
                }
            }

            // A table whose id, up to the first space, equals one of these names goes to the
            // test-equipment section instead of a module section.
            string[] additionalTables = {
                "SensorInterfaceTester", "Micrometer", "MicrometerAdapter", "ForceTestTool", "HomePositionTool",
                "DigitalMultimeter", "ResistorAdapterBox"
            };
            var additionalTableIdsWithExecutionResults = new Dictionary<string, ICustomerReportItem>();

            // Find tables that should be added
            foreach (var definedModuleTableId in definedModuleList)
            {
                // Each entry of definedModuleList is used as a section id. Each table in that
                // section either has its rows pooled under its id, or, if it is an equipment
                // table, is kept once per full id.
                var tablesInSectionList = GetReportTables(GetSectionUsingItemId(definedModuleTableId));
                foreach (var table in tablesInSectionList)
                {
                    var tableId = table.getItemId();
                    if (executedModuleTableIdWithExecutionResults.ContainsKey(tableId))
                    {
                        executedModuleTableIdWithExecutionResults[tableId].AddRange(GetTableRows((Table) table));
                    }
                    else
                    {
                        var splitTableIds = tableId.Split(' ');
                        // Example: "Micrometer 123" splits to "Micrometer", which is in
                        // additionalTables, so the whole table is kept under "Micrometer 123".
                        if (splitTableIds.Length > 0 && Array.IndexOf(additionalTables, splitTableIds[0]) > -1 &&
                            !additionalTableIdsWithExecutionResults.ContainsKey(tableId))
                        {
                            additionalTableIdsWithExecutionResults.Add(tableId, table);
                        }
                    }
                }
            }

            //Add test equipment section
            _testEquipmentSection = new Section("TestEquipment", AquariusText.TestEquipment);
            foreach (var pair in additionalTableIdsWithExecutionResults)
            {
                var newTable = pair.Value;
                _testEquipmentSection.addChild(ref newTable);
            }

            // Add summary section
            var summarySection = new Section("Summary", AquariusText.Summary);
            // Summary table whose header titles are serial number, software version and status;
            // AddSummaryRowToSummaryTable adds one row per closed module section.
            ICustomerReportItem summaryTable = TableBuilder.createTable("Summary", AquariusText.Summary,
                AquariusText.SerialNumber, AquariusText.SoftwareVersion, AquariusText.Status);
            summarySection.addChild(ref summaryTable);

            // Add modules executed
            Section moduleSection = null;
            // State of the section currently being filled: the results seen so far and the model,
            // serial and software values for its summary row, written when the section is closed.
            var summaryResultList = new List<ExecutorResult>();
            var summaryModelName = string.Empty;
            var summarySerialNumber = string.Empty;
            var summarySoftwareVersion = string.Empty;
            foreach (var pair in executedModuleTableIdWithExecutionResults)
            {
                var moduleSerialNumber = string.Empty;
                // Pads the pooled rows with N/A template rows first; a table that is still empty
                // afterwards gets no table in the report.
                AddMissingRows(pair.Key, pair.Value);

                if (pair.Value.Count < 1)
                {
                    continue;
                }
                // Rows are ordered by item id. The child count and child titles of whichever row
                // sorts first fix the columns and headers of the new table.
                var sortedExecutionResults = pair.Value.OrderBy(x => x.getItemId()).ToList();
                int sortedExecutionResultsCount = sortedExecutionResults[0].getNoOfChildren();

                var sectionName = string.Empty;
                var moduleModelName = string.Empty;
                var moduleSoftwareVersion = string.Empty;

                // A table id has the form "name" or "name serial". The name gives the module type
                // and the second part the serial used to find the matching module.
                var tableIdSplit = pair.Key.Split(' ');
                if (tableIdSplit.Length < 1)
                {
                    continue;
                }
                var moduleType = GetModuleTypeFromTableId(tableIdSplit[0]);

                if (tableIdSplit.Length > 1)
                {
                    moduleSerialNumber = tableIdSplit[1];
                }

                // When no module matches, the model, version and section name all stay empty
                // strings.
                IAquariusModule module = definedModules.ContainsKey(moduleType)
                    ? definedModules[moduleType].FirstOrDefault(x => x.SerialNumber == moduleSerialNumber)
                    : null;
                if (module != null)
                {
                    moduleSoftwareVersion = module.SoftwareVersion;
                    moduleModelName = module.ModelName;
                    // Example: model X with serial 42 gives the title "X – 42"; an empty or "n/a"
                    // serial gives just "X".
                    if (moduleSerialNumber != string.Empty && moduleSerialNumber != "n/a")
                    {
                        sectionName = string.Format("{0} – {1}", module.ModelName, moduleSerialNumber);
                    }
                    else
                    {
                        sectionName = module.ModelName;
                    }
                }

                // Add row to summary table and add section to report
                if (moduleSection != null && moduleSection.getTitle() != sectionName)
                {
                    AddSummaryRowToSummaryTable
                        ((Table) summaryTable, summaryModelName, summarySerialNumber, summarySoftwareVersion,
                            summaryResultList);
                    _reportSections.Add(moduleSection);
                    moduleSection = null;
                }
                if (moduleSection == null)
                {
                    moduleSection = new Section("", sectionName);
                    summaryModelName = moduleModelName;
                    summarySerialNumber = moduleSerialNumber;
                    summarySoftwareVersion = moduleSoftwareVersion;
                    summaryResultList.Clear();
                }

                // Setup table headers
                var tableHeaders = new List<string>();
                for (var i = 0; i < sortedExecutionResultsCount; i++)
                {
                    tableHeaders.Add(sortedExecutionResults[0].getChild(i).getTitle());
                }
                // Only the first table of a section carries the FunctionalTests title; later
                // tables have an empty title.
                var newTable = TableBuilder.createTable("",
                    moduleSection.getNoOfChildren() == 0 ? AquariusText.FunctionalTests : string.Empty,
                    tableHeaders);

                foreach (var item in sortedExecutionResults)
                {
                    var dataRow = item as Row;
                    // Label rows and non-row items are neither copied nor counted.
                    if (dataRow == null || dataRow is ColumnLabelRow)
                    {
                        continue;
                    }
                    // The result is read from the last cell of two- or four-cell rows. Rows of any
                    // other width are still copied but add nothing to the summary. A value
                    // matching none of the three localized result texts is also left out.
                    int resultIndex = 0;
                    if (dataRow.getNoOfChildren() == 2)
                    {
                        resultIndex = 1;
                    }
                    else if (dataRow.getNoOfChildren() == 4)
                    {
                        resultIndex = 3;
                    }
                    if (resultIndex != 0)
                    {
                        var rowValue = dataRow.getChild(resultIndex).getValue();
                        if (rowValue == Text.ChecklistResultPass)
                        {
                            summaryResultList.Add(ExecutorResult.Passed);
                        }
                        else if (rowValue == Text.NA)
                        {
                            summaryResultList.Add(ExecutorResult.NotApplicable);
                        }
                        else if (rowValue == Text.ChecklistResultFail)
                        {
                            summaryResultList.Add(ExecutorResult.Failed);
                        }
                    }
                    TableBuilder.addDataRowToTable((Table) newTable, dataRow);
                }

                moduleSection.addChild(ref newTable);
            }
            // Add any missing results of the last section
            if (moduleSection != null)
            {
                // The loop closes a section only when the next one begins, so the last open
                // section is closed and appended here.
                AddSummaryRowToSummaryTable
                    ((Table) summaryTable, summaryModelName, summarySerialNumber, summarySoftwareVersion,
                        summaryResultList);
                _reportSections.Add(moduleSection);
            }
            _summarySection = summarySection;
        }

        /// <summary>
        /// Returns the sections built by FinalizeReportTables, which is an empty list until that
        /// method has run.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content,
            Dictionary<object, int> lastAsFoundIndex,
            Dictionary<object, int> lastAsLeftIndex)
        {
            return _reportSections;
        }

        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            // The start index is not used; the prebuilt equipment section is returned, or an empty
            // section if none was built.
            return _testEquipmentSection ?? new Section("", "");
        }

        protected override Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults,
            Dictionary<object, ExecutorResult> asLeftResults)
        {
            // Both result dictionaries are ignored; the summary comes only from
            // FinalizeReportTables.
            return _summarySection ?? new Section("", "");
        }

        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new AquariusFunctionalTestsReportXmlGenerator(filename, inReport);
        }

        /// <summary>
        /// Returns, in order, the direct children of the section that are Tables; children of other
        /// types are skipped.
        /// </summary>
        protected List<ICustomerReportItem> GetReportTables(Section section)
        {
            var tableList = new List<ICustomerReportItem>();
            for (var i = 0; i < section.getNoOfChildren(); i++)
            {
                var table = section.getChild(i) as Table;
                if (table != null)
                {
                    tableList.Add(table);
                }
            }
            return tableList;
        }

        /// <summary>
        /// Same as GetReportTables one level down: returns the table's direct children that are
        /// Rows, in order.
        /// </summary>
        protected virtual List<ICustomerReportItem> GetTableRows(Table table)
        {
            var rowList = new List<ICustomerReportItem>();
            for (var i = 0; i < table.getNoOfChildren(); i++)
            {
                var row = table.getChild(i) as Row;
                if (row != null)
                {
                    rowList.Add(row);
                }
            }
            return rowList;
        }

        /// <summary>
        /// Collects each module's SerialNumber in list order. An empty serial stays as an empty
        /// entry, and callers read that as "no suffix".
        /// </summary>
        protected virtual List<string> GetSerialNumbersOfModules(List<IAquariusModule> moduleList)
        {
            var modelNameAndSerialNumberList = new List<string>();
            foreach (var module in moduleList)
            {
                modelNameAndSerialNumberList.Add(module.SerialNumber);
            }
            return modelNameAndSerialNumberList;
        }

        /// <summary>
        /// Loops serial first, then table id. Example: ids [DDriveCheck, DDrivePistonStroke] and
        /// serials [A1, ""] give "DDriveCheck A1", "DDrivePistonStroke A1", "DDriveCheck",
        /// "DDrivePistonStroke".
        /// </summary>
        protected List<string> GetTableIdsWithSerialNumbers(List<string> tableIds, List<string> serialNumbers)
        {
            var tableIdAndSerialNumberList = new List<string>();
            foreach (var serialNumber in serialNumbers)
            {
                foreach (var tableId in tableIds)
                {
                    var tableIdAndSerialNumber = tableId;
                    if (serialNumber != string.Empty)
                    {
                        tableIdAndSerialNumber += string.Format(" {0}", serialNumber);
                    }
                    tableIdAndSerialNumberList.Add(tableIdAndSerialNumber);
                }
            }
            return tableIdAndSerialNumberList;
        }

        /// <summary>
        /// Maps a bare table id back to its module type. Any id not listed here, including the
        /// equipment names, gives ModuleType.None.
        /// </summary>
        protected virtual ModuleType GetModuleTypeFromTableId(string tableId)
        {
            switch (tableId)
            {
                case "EvaTerminalTests":
                case "EvaMainBoardInterfaceTests":
                case "EvaDeviceBoardInterfaceTests":
                case "EvaInternalStirrerTests":
                case "EvaSensorCableTests":
                    return ModuleType.Eva;
                case "DDriveCheck":
                case "DDrivePistonStroke":
                    return ModuleType.dDrive;
                case "DSensSensorCommunicationTest":
                case "DSensPolarizedSensorFunctionalTest":
                    return ModuleType.dSens;
                case "DBuretteCheck":
                    return ModuleType.Burette;
                case "DPumpCheck":
                    return ModuleType.dPump;
                default:
                    return ModuleType.None;
            }
        }

        /// <summary>
        /// The status is Fail if any result failed, otherwise Pass if any passed, otherwise N/A,
        /// which also covers an empty list. Example: Passed, NotApplicable gives Pass, and Passed,
        /// Failed gives Fail. The row's first cell is left empty.
        /// </summary>
        protected void AddSummaryRowToSummaryTable(Table table, string moduleName, string serialNumber,
            string softwareVersion, List<ExecutorResult> resultList)
        {
            string status;
            if (resultList.Contains(ExecutorResult.Failed))
            {
                status = Text.ChecklistResultFail;
            }
            else if (resultList.Contains(ExecutorResult.Passed))
            {
                status = Text.ChecklistResultPass;
            }
            else
            {
                status = Text.NA;
            }
            TableBuilder.addDataRowToTable(table, "", moduleName, serialNumber, softwareVersion, status);
        }

        /// <summary>
        /// Mutates rowList in place: an empty list is filled from the N/A template, and a non-empty
        /// one gets the template rows whose ids are missing.
        /// </summary>
        protected virtual void AddMissingRows(string tableId,
            List<ICustomerReportItem> rowList)
        {
            // N/A template for this table id; ids without a template leave the list untouched.
            Table noResultTable = AquariusTableHelper.GetReportTableWithNaResult(tableId);
            if (noResultTable == null)
            {
                return;
            }
            if (rowList.Count < 1)
            {
                // Empty DBuretteCheck tables are not padded, so the summary loop skips them
                // entirely.
                if (!tableId.StartsWith("DBuretteCheck"))
                {
                    rowList.AddRange(GetTableRows(noResultTable));
                }
            }
            else
            {
                int noOfRows = noResultTable.getNoOfChildren();
                // Starts at child 1, so the template's first child is never added in this branch;
                // any other template row whose item id is absent from the list is appended.
                for (var i = 1; i < noOfRows; i++)
                {
                    var noResultRow = noResultTable.getChild(i);
                    string rowId = noResultRow.getItemId();
                    if (rowList.All(x => x.getItemId() != rowId))
                    {
                        rowList.Add(noResultRow);
                    }
                }
            }
        }
    }
}
