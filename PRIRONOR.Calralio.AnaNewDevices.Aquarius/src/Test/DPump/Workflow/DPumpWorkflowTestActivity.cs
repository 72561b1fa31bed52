/*
 * Runs the DPump workflow test. On initialization it reads the pumps defined for the functional
 * test. In analyzer mode it also checks which pumps are connected, fills in missing software
 * versions from matching connected pumps, and saves the changes. When the report entry is created,
 * each single-module checklist becomes a report section holding the module identity, the checklist
 * tables, one detection table per defined pump and a shared remarks table. The detection tables
 * depend on state set during initialization; if initialization has not run, none are added.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DPump;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Texts = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump.Workflow
{
    /// <summary>
    /// Activity that performs a DPump workflow test.
    /// </summary>
    public class DPumpWorkflowTestActivity : DPumpTestBaseActivity
    {
        /// <summary>
        /// Read during initialization to decide whether the connected-pump check runs; the base
        /// also receives it.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Source of the defined pumps, and the place where version updates are written back and
        /// saved.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _definedModuleManager;
        /// <summary>
        /// Not passed to the base; it is initialized here before being queried for connected pumps.
        /// </summary>
        private readonly IConnectedModuleManager _connectedModuleManager;

        /// <summary>
        /// Set to true once at least one dPump is connected in analyzer mode. It stays false in any
        /// other core state, and the same flag goes into every detection table.
        /// </summary>
        private bool _isPumpDetected;
        /// <summary>
        /// Null until initialization; while it is null, GetAdditionalTables returns an empty list.
        /// </summary>
        private IEnumerable<IModuleData> _definedDPumps;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DPumpWorkflowTestActivity(IFunctionalTestDPumpList checklist,
                                         ICore core,
                                         IDeviceCommunication deviceCommunication,
                                         IFunctionalTestDefinedModuleManager moduleManager,
                                         IConnectedModuleManager connectedModuleManager,
                                         IRecordService recordService,
                                         IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
            // A null moduleManager is rejected here, after the base constructor has already
            // received it.
            if (moduleManager == null)
                throw new ArgumentNullException(nameof(moduleManager));

            _definedModuleManager = moduleManager;
            _connectedModuleManager = connectedModuleManager;
            _core = core;
        }


        #region BaseActivity Members

        /// <summary>
        /// This will run asynchronous
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Base initialization runs first. The connected manager is then initialized before any
            // query is made against it.
            await base.OnInitializeAsync(cancellationToken);
            await _connectedModuleManager.Initialize(cancellationToken);

            // The defined list is read in every core state, so detection tables are produced even
            // when the connected-pump check below is skipped.
            _definedDPumps = await _definedModuleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, CancellationTokenSource.Token);

            if (_core.CoreState == CoreState.AnalyzerMode)
            {
                var connectedDPumps = await _connectedModuleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);
                _isPumpDetected = connectedDPumps.Any();

                // With nothing connected, no version can be filled in, so the method returns
                // without saving.
                if (_isPumpDetected == false)
                    return;

                // Records whether any version was updated, so the save runs once after the loop,
                // and only when something changed.
                var result = false;
                foreach (var definedDPump in _definedDPumps)
                {
                    // Only pumps with an empty stored version are updated; a pump that already
                    // holds a version keeps it. Example: defined serial 123 with an empty version,
                    // and a connected 123 reporting version V. Pump 123 gets V and one save
                    // follows.
                    if (definedDPump.SoftwareVersion == string.Empty)
                    {
                        // An exception while matching or updating one pump is caught and ignored,
                        // and the loop goes on with the next pump.
                        try
                        {
                            // Matching is by serial number alone, and the first connected pump
                            // with that serial is used.
                            var dChem = connectedDPumps.FirstOrDefault(x => x.SerialNumber == definedDPump.SerialNumber);
                            if (dChem != null)
                            {
                                result = true;
                                _definedModuleManager.UpdateSoftwareVersion(ModuleType.dPump, definedDPump.SerialNumber, dChem.SoftwareVersion);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (result)
                    _definedModuleManager.SaveDefinedModules();
            }
        }


        /// <summary>
        /// Builds one detection table per defined pump. Each table receives the single shared
        /// _isPumpDetected flag, so all of them report the same detection state.
        /// </summary>
        private List<ICustomerReportItem> GetAdditionalTables()
        {
            var tables = new List<ICustomerReportItem>();

            if (_definedDPumps != null)
            {
                foreach (var defDPump in _definedDPumps)
                {
                    tables.Add(AquariusTableHelper.CreateTableForDPumpDetection(defDPump, _isPumpDetected));
                }
            }

            return tables;
        }

        #endregion BaseActivity Members


        /// <summary>
        /// Create the customer report entry
        /// </summary>
        protected override void CreateCustomerReportEntry()
        {
            // When Remark is empty, the remarks fall back to the not-applicable text.
            string remarks = Texts.Na;
            if (Remark.Length > 0)
            {
                // convert to HTML
                remarks = CertificateTableHelper.ConvertToSafeHtmlString(Remark);
            }

            // One remarks table is built here, and the same instance is added to every section.
            ICustomerReportItem table = TableBuilder.createTable("Remarks", Texts.RemarksTitle, Texts.TextValue);
            // The cast requires createTable to return a Table.
            TableBuilder.addDataRowToTable((Table)table, "", "", remarks);

            // Entries that are not ISingleModuleChecklist are skipped; if there are none, nothing
            // is written to the report file.
            foreach (ISingleBaseChecklist check in ChecklistList)
            {
                var singleModuleChecklist = check as ISingleModuleChecklist;
                if (singleModuleChecklist != null)
                {
                    var testType = AquariusTest.DPump;
                    Section section = CreateReportSection(testType, singleModuleChecklist.ModuleData);

                    // check the type of tests to add
                    List<ICustomerReportItem> itemsToAdd = AquariusTableHelper.GetTablesForReport(testType, singleModuleChecklist);

                    foreach (ICustomerReportItem item in itemsToAdd)
                    {
                        // addChild takes its argument by ref, and a foreach variable cannot be
                        // passed by ref, so each item is first copied into a local.
                        var customerItem = item;
                        section.addChild(ref customerItem);
                    }

                    // Every section receives the detection tables of all defined pumps, not only
                    // those for its own module.
                    foreach (var item in GetAdditionalTables())
                    {
                        var customerItem = item;
                        section.addChild(ref customerItem);
                    }

                    // The remarks table goes last, after the checklist and detection tables.
                    section.addChild(ref table);

                    // Each section is appended to the report file as soon as it is complete.
                    CustomerReportFileHandler.AddDataToFile(section);
                }
            }
        }

        /// <summary>
        /// Builds a section headed by the test type and serial number, holding the module's name,
        /// serial number and software version as text items.
        /// </summary>
        private Section CreateReportSection(AquariusTest testType, IModuleData moduleData)
        {
            var sectionName = $"{testType}";
            // The serial is appended after a space only when it is non-empty. For example, serial
            // 123 gives the type followed by " 123", and an empty serial leaves only the type.
            if (moduleData.SerialNumber != string.Empty)
                sectionName += $" {moduleData.SerialNumber}";

            // The section status is the activity's overall Result, so all sections carry the same
            // status rather than a per-module one.
            var section = new Section(sectionName, "", Result.ToString());
            
            ICustomerReportItem itemName = new Text("ModuleName", moduleData.Name);
            ICustomerReportItem itemSerialNumber = new Text("SerialNumber", moduleData.SerialNumber);
            ICustomerReportItem itemSoftwareVersion = new Text("SoftwareVersion", moduleData.SoftwareVersion);

            section.addChild(ref itemName);
            section.addChild(ref itemSerialNumber);
            section.addChild(ref itemSoftwareVersion);

            return section;
        }
    }
}
