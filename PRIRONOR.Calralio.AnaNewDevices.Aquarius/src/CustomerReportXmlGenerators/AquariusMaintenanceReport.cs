/*
 * Builds the preventive-maintenance customer report from the recorded workflow sections held in
 * ContentItem. FinalizeReportTables is the entry point. It derives section and table ids from the
 * defined modules and their serial numbers, and merges functional-test rows from before and after
 * the first WorkflowControl marker into As Found and As Left columns. It then groups the tables
 * into one report section per module title and fills a summary table from GetMaintenanceResults.
 * WorkflowControl children split the content into numbered phases, and most lookups scan
 * ContentItem backwards, so the latest occurrence of a section id is the one used.
 * GetInspectedParts and GetPartName separately turn checklist rows carrying a chosen answer into
 * spare-part names.
 */
#region using directives
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.Style.Converter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using ReportHelper = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
	/// <summary>
	/// FinalizeReportTables fills the inherited _reportSections, _summarySection and
	/// _testEquipmentSection members, and the base class supplies ContentItem, the module
	/// definitions and the row helpers.
	/// </summary>
	public class AquariusMaintenanceReport : AquariusFunctionalTestsBaseReport
	{
		/// <summary>
		/// Running aggregate of the Eva interface tests (Usb, EthernetInterface, ActorBus,
		/// SensorInput, InternalStirrer, SensorCable). Once it is Fail it stays Fail. Being private
		/// and never reset, it carries over between repeated GetMaintenanceResults calls on the
		/// same instance.
		/// </summary>
		private ExecutorResult evaResult;
		/// <summary>
		/// The same sticky aggregate for the dSens communication and functional tests.
		/// GetMaintenanceResults reports it under the key "DSens AsLeft".
		/// </summary>
		private ExecutorResult dSensorResult;

		protected override string FrontPageTitle
		{
			get { return AquariusText.PreventiveMaintenanceTitle; }
		}

		/// <summary>
		/// Maps a checklist item text that belongs to exactly one module to a spare-part format
		/// string. GetPartName uses it only after the texts shared by several modules have been
		/// resolved. The value is formatted with the serial number as argument {0}.
		/// </summary>
		private readonly Dictionary<string, string> PartsConversion = new Dictionary<string, string>
		{
			{AquariusText.PowerSupplyIsOriginal, AquariusText.SparePartEvaPowerSupply},
			{AquariusText.TopCoverHasNoDamage, AquariusText.SparePartEvaTopCover},
			{AquariusText.TitrationArmHasNoDamage, AquariusText.SparePartEvaTitrationArm},
			{AquariusText.KarlFischerCellCanBeSealed, AquariusText.SparePartEvaKarlFisherCell},
			{AquariusText.DryingTubeIsFilled, AquariusText.SparePartEvaDryingTube},
			{AquariusText.SocketsOnTheBackHaveNoDamage, AquariusText.SparePartEvaSocketPcb},
			{AquariusText.TerminalHasNoDamage, AquariusText.SparePartEvaTerminal},
			{AquariusText.TerminalCoverHasProperVisibility, AquariusText.SparePartEvaTerminalCover},
			{AquariusText.DisconnectAndRemoveBurette, AquariusText.SparePartDdriveMounting},
			{AquariusText.SocketsOnBackHaveNoDamage, AquariusText.SparePartDdriveSocketPcb},
			{AquariusText.BuretteLockHasNoDamage, AquariusText.SparePartDdriveBuretteMechanism},
			{AquariusText.PistonRodHasNoDamage, AquariusText.SparePartDdrivePistonRod},
			{AquariusText.ScraperHasNoDamage, AquariusText.SparePartDdriveScraperRing},
			{AquariusText.InternalMechanicsHaveNoDamage, AquariusText.SparePartDdriveMechanism},
			{AquariusText.OpticalSensorsAreNotDirty, AquariusText.SparePartDdriveOpticalSensor},
			{AquariusText.HousingIncludingGearHasNoDamage, AquariusText.SparePartBuretteHousing},
			{AquariusText.ValueHeadHasNoDamage, AquariusText.SparePartBuretteValve},
			{AquariusText.RotaryEncoderHaasNoDamage, AquariusText.SparePartBuretteEncoder},
			{AquariusText.CylinderAdapterHasNoDamage, AquariusText.SparePartBuretteCyclinder},
			{AquariusText.CenteringRingHasNoDamage, AquariusText.SparePartBuretteCenteringRing},
			{AquariusText.GlassCylinderHasNoDamage, AquariusText.SparePartBuretteGlassCylinder},
			{AquariusText.PistonHasNoDamage, AquariusText.SparePartBurettePiston},
			{AquariusText.BuretteParkingStationHasNoDamage, AquariusText.SparePartBuretteParkingStation},
			{AquariusText.FlatSealHasNoDamage, AquariusText.SparePartBuretteFlatSeal},
			{AquariusText.SuctionAndDispensingTubesHaveNoDamage, AquariusText.SparePartBuretteSuctionDispensingTubes},
			{AquariusText.SocketHasNoDamage, AquariusText.SparePartDsensSocket},
			{AquariusText.ORingHasNoDamage, AquariusText.SparePartDsensOring},
			{AquariusText.SensorHeadHasNoDamage, AquariusText.SparePartDsensSensorHead},
			{AquariusText.GlassShaftHasNoDamage, AquariusText.SparePartDsensGlassShaft},
			{AquariusText.PinsHaveNoDamage, AquariusText.SparePartDsensPins},
			{AquariusText.DisconnectAndRemoveSolventPump, AquariusText.SparePartDpumpMounting},
			{AquariusText.DryingTubesHasNoDamage, AquariusText.SparePartDpumpDryingTubes},
			{AquariusText.SocketsAndTubeConnectorsHaveNoDamge, AquariusText.SparePartDpumpSocketPcb},
			{AquariusText.TubesHaveNoDamage, AquariusText.SparePartDpumpTubes},
			{AquariusText.ORingsAndFlatSealsHaveNoDamage, AquariusText.SparePartDpumpOring},
			{AquariusText.BottleAdaptersAreProperlySealed, AquariusText.SparePartDpumpBottleAdapter},
			{AquariusText.WasteAndSolventBottlesAreConnected, AquariusText.SparePartDpumpBottle}
		};


		public AquariusMaintenanceReport(ICustomerReport customerReport, string deviceName = "")
			: base(customerReport, deviceName)
		{
		}

		/// <summary>
		/// Scans ContentItem from the last child to the first, so the newest child whose item id
		/// equals the enum name wins. It returns -1 when there is no match or ContentItem is null.
		/// </summary>
		protected override int GetControlIndex(TypeOfControl typeOfControl)
		{
			if (ContentItem != null)
			{
				for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
				{
					if (ContentItem.getChild(i).getItemId() == typeOfControl.ToString())
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Finds the newest child with exactly this item id, using the same backward scan. The
		/// matched child must really be a Section, or the cast throws. When nothing matches, it
		/// returns a fresh empty Section, so callers can iterate it without a null check.
		/// </summary>
		protected override Section GetSectionUsingItemId(string itemId)
		{
			if (ContentItem != null)
			{
				int max = ContentItem.getNoOfChildren();
				int i = max - 1;
				// j starts at max as a "not found" sentinel; only a break inside the loop makes it
				// smaller than max.
				int j = max;
				for (; i >= 0; i--)
				{
					if (ContentItem.getChild(i).getItemId() == itemId)
					{
						j = i;
						break;
					}
				}
				if (j < max)
				{
					return (Section)ContentItem.getChild(j);
				}
			}
			return new Section("", "");
		}

		/// <summary>
		/// Builds the test-equipment, per-module and replaced-parts sections and the summary. It
		/// appends to _reportSections and does not clear it, and it assigns _summarySection last.
		/// ContentItem must already hold the workflow sections.
		/// </summary>
		public override void FinalizeReportTables()
		{
			Dictionary<ModuleType, List<IAquariusModule>> definedSerialNumbers = GetDefinedModulesSerialNumbers();
			// The functional-test section names expected for each module type. BuretteRfid is
			// listed under both dDrive and Burette, and Terminal under both Eva and None.
			Dictionary<ModuleType, List<AquariusTest>> moduleTypeTestsLink = new Dictionary<ModuleType, List<AquariusTest>>
			{
				{ ModuleType.Eva, new List<AquariusTest>
				    {
				        AquariusTest.Usb,
				        AquariusTest.EthernetInterface,
				        AquariusTest.ActorBus,
				        AquariusTest.SensorInput,
				        AquariusTest.InternalStirrer,
				        AquariusTest.SensorCable,
				        AquariusTest.SensorCableAdditional,
				        AquariusTest.Terminal
				    }
				},
				{ ModuleType.dDrive, new List<AquariusTest>
				    {
				        AquariusTest.MovePiston,
				        AquariusTest.PistonForce,
				        AquariusTest.BuretteRfid,
				        AquariusTest.PistonStroke,
				        AquariusTest.DDriveFunctionalTest
				    }
				},
				{ ModuleType.dSens, new List<AquariusTest>
				    {
				        AquariusTest.SensorCommunication,
				        AquariusTest.SensorFunctional
				    }
				},
				{ ModuleType.Burette, new List<AquariusTest>
				    {
				        AquariusTest.RinseBurette,
				        AquariusTest.BuretteRfid,
				        AquariusTest.BuretteFunctionalTest
				    }
				},
				{ ModuleType.dPump, new List<AquariusTest>
				    {
				        AquariusTest.DPump
				    }
				},
				{ ModuleType.None, new List<AquariusTest>()
				    {
                        AquariusTest.Terminal
				    }
				}
			};
			// Expands each test into one section id per defined module. For example, dDrive
			// modules with serials A1 and B2 give "MovePiston A1" and "MovePiston B2". A module
			// with an empty serial, or a type with no defined modules, gives the bare test name.
			var sectionIds = new List<string>();
			foreach (var kvp in moduleTypeTestsLink)
			{
				ModuleType modType = kvp.Key;
				foreach (var moduleTest in moduleTypeTestsLink[modType])
				{
					if (definedSerialNumbers.ContainsKey(modType))
					{
						var serialNumbers = GetSerialNumbersOfModules(definedSerialNumbers[modType]);
						foreach (var serialNumber in serialNumbers)
						{
							var idString = moduleTest.ToString();
							if (serialNumber != string.Empty)
							{
								idString += string.Format(" {0}", serialNumber);
							}
							sectionIds.Add(idString);
						}
					}
					else
					{
						sectionIds.Add(string.Format("{0}", moduleTest));
					}
				}
			}

			// Table ids collected per module type. Tables of defined modules get the serial suffix
			// from GetTableIdsWithSerialNumbers; otherwise the bare id is used.
			var tableIdsWithSerialNumbers = new Dictionary<ModuleType, List<string>>();
			tableIdsWithSerialNumbers.Add(ModuleType.Eva, new List<string>() { "EvaTerminalTests", "EvaMainBoardInterfaceTests", "EvaDeviceBoardInterfaceTests", "EvaInternalStirrerTests", "EvaSensorCableTests" });
			tableIdsWithSerialNumbers.Add(ModuleType.dDrive, new List<string>() { "DDriveCheck", "DDrivePistonStroke" });
			tableIdsWithSerialNumbers.Add(ModuleType.dSens, new List<string>() { "DSensSensorCommunicationTest", "DSensPolarizedSensorFunctionalTest" });
			tableIdsWithSerialNumbers.Add(ModuleType.Burette, new List<string>() { "DBuretteCheck" });
			tableIdsWithSerialNumbers.Add(ModuleType.dPump, new List<string>() { "DPumpCheck" });
			// Unknown reuses the Eva terminal table id; a bare id that is already present is kept
			// only once.
			tableIdsWithSerialNumbers.Add(ModuleType.None, new List<string>() { "EvaTerminalTests" });

			var foundTables = new Dictionary<string, List<ICustomerReportItem>>();
			foreach (var kvp in tableIdsWithSerialNumbers)
			{
				if (definedSerialNumbers.ContainsKey(kvp.Key))
				{
					var serialNumbers = GetSerialNumbersOfModules(definedSerialNumbers[kvp.Key]);
					var fullIds = GetTableIdsWithSerialNumbers(kvp.Value, serialNumbers);
					foreach (var fullId in fullIds)
					{
						// Dictionary.Add throws if two modules produce the same full id. Only the
						// bare-id branch below checks for an existing key.
						foundTables.Add(fullId, new List<ICustomerReportItem>());
					}
				}
				else
				{
					foreach (var tableId in kvp.Value)
					{
						if (!foundTables.ContainsKey(tableId))
						{
							foundTables.Add(tableId, new List<ICustomerReportItem>());
						}
					}
				}
			}

			// collect table rows of checklists and functional tests
			var excludingRows = new[]
			{
				"SensorInterfaceTester", "Micrometer", "MicrometerAdapter",
				"ForceTestTool", "HomePositionTool", "DigitalMultimeter",
				"ResistorAdapterBox"
			};

			// Tables from the scanned sections whose id is not a result table are test-equipment
			// tables. Only the first table seen for each id is kept.
			var foundTestEquipmentTables = new Dictionary<string, ICustomerReportItem>();
			foreach (var currentSection in sectionIds)
			{
				var section = GetSectionUsingItemId(currentSection);
				foreach (var table in GetReportTables(section))
				{
					var tableId = table.getItemId();
					// as found and as left
					if (foundTables.ContainsKey(tableId))
					{
						// Check tables and the piston-stroke table go through the override below,
						// which merges their As Found and As Left data. All other tables keep the
						// base row extraction.
						if (HasAsFoundFunctionalTests(tableId))
						{
							foundTables[tableId].AddRange(GetTableRows((Table)table));
						}
						else
						{
							foundTables[tableId].AddRange(base.GetTableRows((Table)table));
						}
					}
					else
					{
						// test equipment as found
						var idWords = tableId.Split(' ');
						// The first word of the id names the equipment. For example, "Micrometer
						// 42" qualifies, while "EvaTerminalTests" does not.
						if (idWords.Length > 0 && Array.IndexOf(excludingRows, idWords[0]) > -1)
						{
							if (!foundTestEquipmentTables.ContainsKey(tableId))
							{
								foundTestEquipmentTables.Add(tableId, table);
							}
						}
					}
				}
			}

			_testEquipmentSection = new Section("TestEquipment", AquariusText.TestEquipment);
			foreach (var kvp in foundTestEquipmentTables)
			{
				ICustomerReportItem item = kvp.Value;
				_testEquipmentSection.addChild(ref item);
			}

			// setup summary
			var summarySection = new Section("Summary", AquariusText.Summary);
			// Five columns per module row: serial number, software version, visual-check result,
			// As Found result and As Left result.
			var summaryTable = (Table)ReportHelper.TableBuilder.createTable("Summary", AquariusText.StatusInformationTableTitle,
				new List<string>() { AquariusText.SerialNumber, AquariusText.SwVersion, AquariusText.VisualCheck, Text.AsFoundWithoutQuotes, Text.AsLeftWithoutQuotes });
			var buffSummaryTable = (ICustomerReportItem)summaryTable;
			summarySection.addChild(ref buffSummaryTable);

			// setup sections
			Section currentReportSection = null;

			// setup summary rows
			var maintenanceResults = GetMaintenanceResults();
			// Model, serial and software version of the report section being built. They are
			// written as a summary row only when that section is closed.
			var buffModuleName = string.Empty;
			var buffSerialNumber = string.Empty;
			var buffSwVersion = string.Empty;
			// Module type of the last table that added checklists. The summary flush reads it
			// before it changes, so each summary row uses the type of the section that is closing.
			var buffModType = default(ModuleType);
			foreach (var kvp in foundTables)
			{
				string buffModuleSerialNumber;
				// Missing rows are added from the template before the emptiness test, so a table
				// with no recorded rows can still appear with N/A results. An empty DBuretteCheck
				// table stays empty and is skipped.
				AddMissingRows(kvp.Key, kvp.Value);

				if (kvp.Value.Count < 1)
				{
					continue;
				}

				// Rows are sorted by item id so the template rows added by AddMissingRows fall
				// into place. The first row's child count gives the column count for tables with
				// plain layout.
				var rows = kvp.Value.OrderBy(x => x.getItemId()).ToList();
				var columnCount = rows[0].getNoOfChildren();

				string sectionTitle = string.Empty;
				string modelName = string.Empty;
				buffModuleSerialNumber = string.Empty;
				string buffSoftwareVersion2 = string.Empty;
				// The table key is "TableId Serial". For example, "DDriveCheck 1234" gives the
				// type from "DDriveCheck" and the serial "1234". For ModuleType.None the serial is
				// replaced by "n/a".
				var moduleInfo = kvp.Key.Split(' ');
				if (moduleInfo.Length >= 1)
				{
					var modType = GetModuleTypeFromTableId(moduleInfo[0]);
					if (moduleInfo.Length > 1)
					{
						// get serial number from module
						buffModuleSerialNumber = moduleInfo[1];
						if (modType == ModuleType.None)
						{
							buffModuleSerialNumber = "n/a";
						}
					}
					// get model name and software version
					var filteredModules = definedSerialNumbers.ContainsKey(modType) ? definedSerialNumbers[modType].FirstOrDefault(x => x.SerialNumber == buffModuleSerialNumber) : null;
					if (filteredModules != null)
					{
						buffSoftwareVersion2 = filteredModules.SoftwareVersion;
						modelName = filteredModules.ModelName;
						if (buffModuleSerialNumber != string.Empty && modType != ModuleType.None)
						{
							sectionTitle = string.Format("{0} – {1}", filteredModules.ModelName, buffModuleSerialNumber);
						}
						else
						{
							sectionTitle = filteredModules.ModelName;
						}
					}
					// Consecutive keys with the same title share one report section. A new title
					// closes the previous section and adds its summary row using the buffered
					// values.
					if (currentReportSection != null && currentReportSection.getTitle() != sectionTitle)
					{
						AddSummaryRowToSummaryTable(summaryTable, buffModType, buffModuleName, buffSerialNumber, buffSwVersion, maintenanceResults);
						_reportSections.Add(currentReportSection);
						currentReportSection = null;
					}
					if (currentReportSection == null)
					{
						currentReportSection = new Section("", sectionTitle);
						buffModuleName = modelName;
						buffSerialNumber = buffModuleSerialNumber;
						buffSwVersion = buffSoftwareVersion2;
					}
					var visualAndCleaningParent = "";
					var tableColumnList = new List<string>();
					// Check tables get fixed As Found/As Left headers and the item id
					// "AsFoundAsLeft". Other tables copy the column titles of their first row.
					if (HasAsFoundFunctionalTestsColumn(kvp.Key))
					{
						// as found and as left columns
						visualAndCleaningParent = "AsFoundAsLeft";
						tableColumnList.Add(Text.AsFoundWithoutQuotes);
						tableColumnList.Add(Text.AsLeftWithoutQuotes);
					}
					else
					{
						for (var i = 0; i < columnCount; i++)
						{
							tableColumnList.Add(rows[0].getChild(i).getTitle());
						}
					}
					// create table and add column headers and data rows
					var table = ReportHelper.TableBuilder.createTable(visualAndCleaningParent, currentReportSection.getNoOfChildren() == 0 ? AquariusText.FunctionalTests : string.Empty, tableColumnList);
					foreach (var item in rows)
					{
						var dataRow = item as Row;
						if (dataRow != null && !(dataRow is ColumnLabelRow))
						{
							ReportHelper.TableBuilder.addDataRowToTable((Table)table, dataRow);
						}
					}
					// add functional tests table
					if (HasAsFoundFunctionalTests(kvp.Key))
					{
						currentReportSection.addChild(ref table);
						if (IsNextTable(foundTables, kvp.Key, "DDrivePistonStroke"))
						{
							continue;
						}
					}
					// add checklists
					if (buffModType != modType)
					{
						var partId = GetPrefix(modType);
						ICustomerReportItem visualChecklist = GetTable(partId + "VisualChecks", AquariusText.VisualChecks, AquariusText.Check, Text.Result);
						ICustomerReportItem cleaningChecklist = GetTable(partId + "Cleaning", Text.Cleaning, AquariusText.CleaningTask, Text.Result);
						if (HasAnyRow(visualChecklist))
						{
							currentReportSection.addChild(ref visualChecklist);
						}
						if (HasAnyRow(cleaningChecklist))
						{
							currentReportSection.addChild(ref cleaningChecklist);
						}
						buffModType = modType;
					}
					// For plain tables the checklists come first. If
					// DSensPolarizedSensorFunctionalTest follows directly, the adjustments are
					// deferred until after that table.
					if (!HasAsFoundFunctionalTests(kvp.Key))
					{
						currentReportSection.addChild(ref table);
						if (IsNextTable(foundTables, kvp.Key, "DSensPolarizedSensorFunctionalTest"))
						{
							continue;
						}
					}
					// Only dDrive and dSens have adjustment tables, and a table without data rows
					// is left out.
					if (HasAdjustmentsTable(modType))
					{
						ICustomerReportItem adjustmentTable = GetAdjustmentTable(modType);
						if (HasAnyRow(adjustmentTable))
						{
							currentReportSection.addChild(ref adjustmentTable);
						}
					}
				}
			}
			// Closes the last open section. It is null only when every found table was empty.
			if (currentReportSection != null)
			{
				AddSummaryRowToSummaryTable(summaryTable, buffModType, buffModuleName, buffSerialNumber, buffSwVersion, maintenanceResults);
				_reportSections.Add(currentReportSection);
			}

			// list of replaced parts
			ICustomerReportItem sectionReplacedParts = GetTable("ReplacedParts", "", AquariusText.ReplacedPart, AquariusText.PartNumber);
			if (HasAnyRow(sectionReplacedParts))
			{
				var partSection = new Section("", AquariusText.ReplacedPartsTitle);
				partSection.addChild(ref sectionReplacedParts);
				_reportSections.Add(partSection);
			}


			_summarySection = summarySection;
		}

		/// <summary>
		/// Ignores column-label rows, so a table that holds only headers counts as empty.
		/// </summary>
		private bool HasAnyRow(ICustomerReportItem table)
		{
			for (var i = 0; i < table.getNoOfChildren(); i++)
			{
				var row = table.getChild(i);
				if (!(row is ColumnLabelRow) && row is Row)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// These three check tables use the merged two-column As Found/As Left layout, matched by
		/// substring so that serial suffixes still match.
		/// </summary>
		private bool HasAsFoundFunctionalTestsColumn(string tableId)
		{
			return tableId.Contains("DDriveCheck") || tableId.Contains("DBuretteCheck") || tableId.Contains("DPumpCheck");
		}

		/// <summary>
		/// The piston-stroke table also takes its data from the functional tests, but it keeps its
		/// own columns (the four-column case in GetTableRows).
		/// </summary>
		private bool HasAsFoundFunctionalTests(string tableId)
		{
			return HasAsFoundFunctionalTestsColumn(tableId) || tableId.Contains("DDrivePistonStroke");
		}

		private bool HasAdjustmentsTable(ModuleType moduleType)
		{
			return moduleType == ModuleType.dDrive || moduleType == ModuleType.dSens;
		}

		/// <summary>
		/// Prefix used for checklist section ids and result keys. Any other type, including None,
		/// yields "/x".
		/// </summary>
		private string GetPrefix(ModuleType moduleType)
		{
			string moduleId = "/x";
			switch (moduleType)
			{
				case ModuleType.Eva:
					moduleId = "MainDevice";
					break;
				case ModuleType.dDrive:
					moduleId = "DDrive";
					break;
				case ModuleType.dSens:
					moduleId = "DSens";
					break;
				case ModuleType.Burette:
					moduleId = "Burette";
					break;
				case ModuleType.dPump:
					moduleId = "DPump";
					break;
			}
			return moduleId;
		}

		/// <summary>
		/// Returns true only if target's key directly follows current's key and at least one more
		/// key follows it. The test runs at the start of the next iteration. For keys [DDriveCheck
		/// 1, DDrivePistonStroke 1, X], the third pass sees 0 == 1 - 1 and returns true. Without X,
		/// it returns false.
		/// </summary>
		private bool IsNextTable(Dictionary<string, List<ICustomerReportItem>> tables, string current, string target)
		{
			var currentIndex = -3;
			var targetIndex = -1;
			var counter = 0;
			foreach (var kvp in tables)
			{
				if (currentIndex == targetIndex - 1)
				{
					return true;
				}
				if (kvp.Key.Contains(current))
				{
					currentIndex = counter;
				}
				if (kvp.Key.Contains(target))
				{
					targetIndex = counter;
				}
				counter++;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds rows from the functional-test results, using the column count of the first Row
		/// child. Two-column rows become one row with As Found and As Left cells. Four-column rows
		/// become separate "As Found" and "As Left" rows. Rows with any other column count are
		/// dropped.
		/// </summary>
		protected override List<ICustomerReportItem> GetTableRows(Table table)
		{
			var items = new List<ICustomerReportItem>();

			var columns = 0;
			for (var i = 0; i < table.getNoOfChildren(); i++)
			{
				var row = table.getChild(i) as Row;
				if (row != null)
				{
					columns = row.getNoOfChildren();
					break;
				}
			}

			var buffCustomerReportItem = new ColumnLabelRow();
			for (var i = 0; i < table.getNoOfChildren(); i++)
			{
				var buffRow = table.getChild(i);
				var buffColumnLabelRow = buffRow as ColumnLabelRow;
				if (buffColumnLabelRow != null)
				{
					buffCustomerReportItem = buffColumnLabelRow;
				}
				else
				{
					switch (columns)
					{
						// as found and as left
						case 2:
							// The row is matched by the value of its first cell. When several
							// result rows match, the last one in the returned list decides the
							// value.
							var rowTitle = buffRow.getChild(0).getValue();
							var buffAsFoundValue = Text.NA;
							var buffAsLeftValue = Text.NA;
							var buffRow2 = new Row(buffRow.getItemId(), rowTitle);
							// as found
							foreach (var item in GetAsFoundFunctionalTestsTableRows().Where(row => row.getChild(0).getValue() == rowTitle))
							{
								buffAsFoundValue = item.getChild(1).getValue();
							}
							// as left
							foreach (var item in GetAsLeftFunctionalTestsTableRows().Where(row => row.getChild(0).getValue() == rowTitle))
							{
								buffAsLeftValue = item.getChild(1).getValue();
							}
							// no results
							if (buffAsFoundValue == Text.NA && buffAsLeftValue == Text.NA)
							{
								continue;
							}
							ICustomerReportItem buffCustomerReportItem2 = new Cell("", "", buffAsFoundValue);
							buffRow2.addChild(ref buffCustomerReportItem2);
							ICustomerReportItem buffCustomerReportItem3 = new Cell("", "", buffAsLeftValue);
							buffRow2.addChild(ref buffCustomerReportItem3);
							items.Add(buffRow2);
							break;
						// as found, as left
						case 4:
							// combine AsFound and AsLeft rows into one row
							var rowAsFound = new Row(buffRow.getItemId(), buffRow.getTitle() + " " + Text.AsFoundWithoutQuotes);
							foreach (var row in GetAsFoundFunctionalTestsTableRows().Where(row => row.getTitle() == buffRow.getTitle()))
							{
								for (var i2 = 0; i2 < row.getNoOfChildren(); i2++)
								{
									ICustomerReportItem buffCell = new Cell("", "", row.getChild(i2).getValue());
									rowAsFound.addChild(ref buffCell);
								}
							}
							var rowAsLeft = new Row(buffRow.getItemId(), buffRow.getTitle() + " " + Text.AsLeftWithoutQuotes);
							foreach (var row in GetAsLeftFunctionalTestsTableRows().Where(row => row.getTitle() == buffRow.getTitle()))
							{
								for (var i2 = 0; i2 < row.getNoOfChildren(); i2++)
								{
									ICustomerReportItem buffCell = new Cell("", "", row.getChild(i2).getValue());
									rowAsLeft.addChild(ref buffCell);
								}
							}
							if (rowAsFound.hasChildren() || rowAsLeft.hasChildren())
							{
								// The remembered column-label row is inserted once, before the
								// first data row. This only happens if a label row came earlier in
								// the table.
								if (items.Count < 1)
								{
									items.Add(buffCustomerReportItem);
								}
							}
							if (rowAsFound.hasChildren())
							{
								items.Add(rowAsFound);
							}
							if (rowAsLeft.hasChildren())
							{
								items.Add(rowAsLeft);
							}
							break;
					}
				}
			}
			return items;
		}

		private List<ICustomerReportItem> GetAsFoundFunctionalTestsTableRows()
		{
			return GetFunctionalTestsTableRows();
		}

		private List<ICustomerReportItem> GetAsLeftFunctionalTestsTableRows()
		{
			return GetFunctionalTestsTableRows(false);
		}

		/// <summary>
		/// Maps a fragment of a functional-test section id to fragments of the table ids holding
		/// its results. Only the first WorkflowControl child is used. If there is none, the result
		/// is empty.
		/// </summary>
		private List<ICustomerReportItem> GetFunctionalTestsTableRows(bool isAsFound = true)
		{
			var rows = new List<ICustomerReportItem>();
			var uniqueList = new List<string>();
			var tables = new Dictionary<string, List<string>>() {
				{"MovePiston", new List<string>() {"DDriveCheck"}},
				{"DDriveFunctionalTest", new List<string>() {"DDriveCheck"}},
				{"BuretteRfid", new List<string>() {"DDriveCheck", "DBuretteCheck"}},
				{"PistonForce", new List<string>() {"DDriveCheck"}},
				{"PistonStroke", new List<string>() {"DDrivePistonStroke"}},
				{"DPump", new List<string>() {"DPumpCheck"}},
				{"BuretteFunctionalTest", new List<string>() {"DBuretteCheck"}},
			};
			if (ContentItem != null)
			{
				for (var index = 0; index < ContentItem.getNoOfChildren(); index++)
				{
					var child = ContentItem.getChild(index);
					var childItemId = child.getItemId();
					// get functional tests in worflow activity
					if (childItemId == "WorkflowControl")
					{
						// As Found covers the children from that marker back to index 0. As Left
						// covers the children from the last one back to the marker. Both ranges
						// include the marker.
						var firstCheckIndex = isAsFound ? index : ContentItem.getNoOfChildren() - 1;
						var lastCheckIndex = isAsFound ? 0 : index;
						for (var i = firstCheckIndex; i >= lastCheckIndex; i--)
						{
							var buffSection = ContentItem.getChild(i);
							var sectionId = buffSection.getItemId();
							// Where is evaluated lazily, so once the first matching key adds the
							// section id, the remaining keys are filtered out. Each section id is
							// therefore read once, at its newest position.
							foreach (var key in tables.Keys.Where(key => sectionId.Contains(key) && !uniqueList.Contains(sectionId)))
							{
								uniqueList.Add(sectionId);
								for (var j = 0; j < buffSection.getNoOfChildren(); j++)
								{
									var buffTable = buffSection.getChild(j) as Table;
									if (buffTable != null)
									{
										foreach (var value in tables[key].Where(value => buffTable.getItemId().Contains(value)))
										{
											for (var k = 0; k < buffTable.getNoOfChildren(); k++)
											{
												var buffTableRow = buffTable.getChild(k) as Row;
												if (buffTableRow != null && !(buffTableRow is ColumnLabelRow))
												{
													// functional tests either as found or as left result data bearing row
													rows.Add(buffTableRow);
												}
											}
										}
									}
								}
							}
						}
						break;
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Results are matched by module-type prefix only, so the serial number does not choose
		/// among them. Checklist, As Found and As Left start at N/A and stay N/A when nothing
		/// matches.
		/// </summary>
		private void AddSummaryRowToSummaryTable(Table table, ModuleType moduleType, string moduleName, string serialNumber, string softwareVersion, MaintenanceResult results)
		{
			// get result conversion
			string checklistResult = Text.NA, asFoundResult = Text.NA, asLeftResult = Text.NA;
			var key = GetPrefix(moduleType);
			// from latest to oldest
			foreach (var result in results.List.Reverse())
			{
				// ignore not evaluated and default results
				if (result.Value == ExecutorResult.NotEvaluated || result.Value == default(ExecutorResult))
				{
					continue;
				}
				var convertedResult = (string)new EnumToDisplayAttributeConverter().Convert(result.Value, typeof(ExecutorResult), "Name", CultureInfo.InvariantCulture);
				if (result.Key.ToString().Contains(key + "VisualChecks"))
				{
					checklistResult = convertedResult;
				}
				else if (result.Key.ToString().Contains(key + " AsFound"))
				{
					asFoundResult = convertedResult;
				}
				else if (result.Key.ToString().Contains(key + " AsLeft") || result.Key.ToString().Contains(key + " RepeatAfterAdj"))
				{
					asLeftResult = convertedResult;
				}
			}
			ReportHelper.TableBuilder.addDataRowToTable(table, "", moduleName, new List<string>() { serialNumber, softwareVersion, checklistResult, asFoundResult, asLeftResult });
		}

		/// <summary>
		/// Fills the table from the N/A template for tableId, keeping the row count the same as the
		/// template's. When no template exists, the table is left unchanged.
		/// </summary>
		protected override void AddMissingRows(string tableId, List<ICustomerReportItem> rowList)
		{
			var templateTable = AquariusTableHelper.GetReportTableWithNaResult(tableId);
			if (templateTable != null)
			{
				if (rowList.Count < 1)
				{
					// An empty DBuretteCheck table stays empty, so FinalizeReportTables omits it.
					if (!tableId.StartsWith("DBuretteCheck")) // initial DBurette check table scheme taken
					{
						rowList.AddRange(HasAsFoundFunctionalTestsColumn(tableId) ? GetTableRows(templateTable) : base.GetTableRows(templateTable));
					}
					return;
				}
				var maxCount = templateTable.getNoOfChildren();
				// Starts at 1, skipping the template's first child. Rows already present are
				// matched by item id.
				for (var i = 1; i < maxCount; i++)
				{
					var row = templateTable.getChild(i);
					var rowId = row.getItemId();
					if (rowList.All(x => x.getItemId() != rowId))
					{
						// add rows with As Found and As Left cells taken from the template (to have consistency in table row numbers)
						if (HasAsFoundFunctionalTestsColumn(tableId))
						{
							// The template's second cell is added twice, once as As Found and once
							// as As Left, so that the row has the two-column shape.
							var buffItem = new Row(rowId, row.getChild(0).getValue());
							ICustomerReportItem buffValue = new Cell("", "", row.getChild(1).getValue());
							buffItem.addChild(ref buffValue);
							buffItem.addChild(ref buffValue);
							rowList.Add(buffItem);
						}
						else
						{
							rowList.Add(row);
						}
					}
				}
			}
		}


		/// <summary>
		/// The phase of a child is the number of WorkflowControl children before it. Phase 0 holds
		/// the As Found tests and visual checks, phase 1 the cleaning, phase 2 the As Left tests,
		/// and later phases repeated adjustments. The first pass counts the markers; the backward
		/// pass decrements the count at each marker.
		/// </summary>
		public MaintenanceResult GetMaintenanceResults()
		{
			MaintenanceResult maintenanceResult = new MaintenanceResult()
			{
				List = new Dictionary<object, ExecutorResult>()
			};
			var defineNextStepCount = 0;
			if (ContentItem != null)
			{
				var uniqueList = new List<string>();
				// count number of maintenance attempts only to get results of each test item
				for (int i = 0; i < ContentItem.getNoOfChildren(); i++)
				{
					var child = ContentItem.getChild(i);
					if (child.getItemId() == "WorkflowControl")
					{
						defineNextStepCount++;
					}
				}
				maintenanceResult.DefineNextStepCount = defineNextStepCount;
				for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
				{
					var child = ContentItem.getChild(i);
					if (child.getItemId() == "WorkflowControl")
					{
						defineNextStepCount--;
						// Each phase gets a fresh dedup list, so the same section id can report
						// once per phase.
						uniqueList = new List<string>();
					}
					else
					{
						switch (defineNextStepCount)
						{
							case 0:
								GetFunctionalTestResult(ref maintenanceResult, child, ref uniqueList, "AsFound");
								GetChecklistResult(ref maintenanceResult, child, ref uniqueList, "VisualChecks");
								break;
							case 1:
								GetChecklistResult(ref maintenanceResult, child, ref uniqueList, "Cleaning");
								break;
							case 2:
								GetFunctionalTestResult(ref maintenanceResult, child, ref uniqueList, "AsLeft");
								// Scanning backwards, this is the earliest child of phase 2, so
								// every phase-2 and later test has already updated the aggregates.
								// The check needs i-1 >= 0, which holds because two markers come
								// before any phase-2 child.
								if (ContentItem.getChild(i - 1).getItemId() == "WorkflowControl")
								{
									maintenanceResult.List.Add(@"MainDevice AsLeft", evaResult);
									maintenanceResult.List.Add(@"DSens AsLeft", dSensorResult);
								}
								break;
							default:
								// Phase n > 2 is repeat round n - 2. For example, with four
								// markers, children after the third marker get " 1" and children
								// after the fourth get " 2".
								if (defineNextStepCount > 2)
								{
									GetAdjustmentResult(ref maintenanceResult, child, ref uniqueList, "RepeatAdj", " " + (defineNextStepCount - 2));
									GetFunctionalTestResult(ref maintenanceResult, child, ref uniqueList, "RepeatAfterAdj", " " + (defineNextStepCount - 2));
								}
								break;
						}
					}
				}
			}
			return maintenanceResult;
		}

		/// <summary>
		/// Records a checklist section's result under its own item id when the id contains suffix
		/// and the id was not already seen in this phase.
		/// </summary>
		private void GetChecklistResult(ref MaintenanceResult maintenanceResult, ICustomerReportItem section, ref List<string> uniqueList, string suffix)
		{
			var itemId = section.getItemId();
			if (!uniqueList.Contains(itemId) && itemId.Contains(suffix))
			{
				maintenanceResult.List.Add(itemId, GetExecutorResult(section.getValue()));
				uniqueList.Add(itemId);
			}
		}

		/// <summary>
		/// Eva interface tests and dSens tests are only folded into the sticky aggregate fields.
		/// Terminal, DDrive, Burette and DPump tests get their own keys such as "DPump AsFound".
		/// List.Add throws if a key repeats within one call.
		/// </summary>
		private void GetFunctionalTestResult(ref MaintenanceResult maintenanceResult, ICustomerReportItem section, ref List<string> uniqueList, string suffix, string appendText = "")
		{
			var itemId = section.getItemId();
			if (!uniqueList.Contains(itemId))
			{
				if (itemId.Contains("Usb") || itemId.Contains("ActorBus") || itemId.Contains("SensorInput") || itemId.Contains("EthernetInterface") || itemId.Contains("InternalStirrer") || itemId.Contains("SensorCable") || itemId.Contains("SensorCableAdditional"))
				{
					var localEvaResult = GetExecutorResult(section.getValue());
					if (localEvaResult == ExecutorResult.Fail || evaResult == ExecutorResult.Fail)
					{
						evaResult = ExecutorResult.Fail;
					}
					else if (localEvaResult == ExecutorResult.Successful)
					{
						evaResult = ExecutorResult.Successful;
					}
					uniqueList.Add(itemId);
				}
				if (itemId.Contains("Terminal"))
				{
					maintenanceResult.List.Add("Terminal " + suffix, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId);
				}
				else if (itemId.Contains("DDriveFunctionalTest"))
				{
					maintenanceResult.List.Add("DDrive " + suffix + appendText, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId + appendText);
				}
				else if (itemId.Contains("SensorCommunication") || itemId.Contains("SensorFunctional"))
				{
					var localDsensorResult = GetExecutorResult(section.getValue());
					if (localDsensorResult == ExecutorResult.Fail || dSensorResult == ExecutorResult.Fail)
					{
						dSensorResult = ExecutorResult.Fail;
					}
					else if (localDsensorResult == ExecutorResult.Successful)
					{
						dSensorResult = ExecutorResult.Successful;
					}
					uniqueList.Add(itemId);
				}
				else if (itemId.Contains("BuretteFunctionalTest"))
				{
					maintenanceResult.List.Add("Burette " + suffix, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId);
				}
				else if (itemId.Contains("DPump "))
				{
					maintenanceResult.List.Add("DPump " + suffix, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId);
				}
			}
		}

		/// <summary>
		/// Records adjustment results as "&lt;name&gt; &lt;suffix&gt;&lt;round&gt;", for example
		/// "DDrive RepeatAdj 1". These keys do not match the As Left patterns used by the summary.
		/// </summary>
		private void GetAdjustmentResult(ref MaintenanceResult maintenanceResult, ICustomerReportItem section, ref List<string> uniqueList, string suffix, string appendText = "")
		{
			var itemId = section.getItemId();
			if (!uniqueList.Contains(itemId))
			{
				if (itemId.Contains("PolarizedSensor"))
				{
					maintenanceResult.List.Add("DSens " + suffix + appendText, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId + appendText);
				}
				else if (itemId.Contains("PistonHomePosition"))
				{
					maintenanceResult.List.Add("DDrive " + suffix + appendText, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId + appendText);
				}
				else if (itemId.Contains(AquariusText.SpindleCompensation))
				{
					maintenanceResult.List.Add("SpindleComp " + suffix + appendText, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId + appendText);
				}
				else if (itemId.Contains(AquariusText.PistonForce))
				{
					maintenanceResult.List.Add("PistonForce " + suffix + appendText, GetExecutorResult(section.getValue()));
					uniqueList.Add(itemId + appendText);
				}
			}
		}

		protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
		{
			return new AquariusMaintenanceReportXmlGenerator(filename, inReport);
		}

		/// <summary>
		/// Factory the base class uses to build module entries for this report.
		/// </summary>
		protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
		{
			return new FunctionalTestModule(moduleType, modelName, serialNumber, softwareVersion);
		}

		/// <summary>
		/// Collects a two-column table from every section whose id contains sectionId. It scans
		/// newest first and reads each distinct id once. Only the section's first child is read,
		/// and only rows with at least two children contribute.
		/// </summary>
		private Table GetTable(string sectionId, string tableTitle, string columnHeader1, string columnHeader2)
		{
			var output = (Table)ReportHelper.TableBuilder.createTable("", tableTitle, columnHeader1, columnHeader2);
			var loopList = new List<string>();
			if (ContentItem != null)
			{
				for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
				{
					if (ContentItem.getChild(i).getItemId().Contains(sectionId))
					{
						var buffItem1 = ContentItem.getChild(i);
						if (buffItem1.getNoOfChildren() > 0)
						{
							var buffItem2 = buffItem1.getChild(0);
							if (!loopList.Contains(buffItem1.getItemId()))
							{
								loopList.Add(buffItem1.getItemId());
								for (int j = 0; j < buffItem2.getNoOfChildren(); j++)
								{
									var buffItem3 = buffItem2.getChild(j);
									if (!(buffItem3 is ColumnLabelRow) && buffItem3.getNoOfChildren() > 1)
									{
										ReportHelper.TableBuilder.addDataRowToTable(output, "", "", buffItem3.getChild(0).getValue(), buffItem3.getChild(1).getValue());
									}
								}
							}
						}
					}
				}
			}
			return output;
		}

		/// <summary>
		/// Unlike GetTable, this adds a row for every matching child, so repeated adjustments each
		/// appear, newest first. Module types without adjustments yield a header-only table, which
		/// HasAnyRow rejects.
		/// </summary>
		private Table GetAdjustmentTable(ModuleType moduleType)
		{
			// adjustment table
			var sectionTitles = new List<Tuple<string, string>>();
			if (moduleType == ModuleType.dDrive)
			{
				sectionTitles.Add(new Tuple<string, string>("Piston force", AquariusText.PistonForceAdjustment));
				sectionTitles.Add(new Tuple<string, string>("PistonHomePositionAdjustment", AquariusText.HomePositionAdjustment));
				sectionTitles.Add(new Tuple<string, string>("Spindle compensation", AquariusText.SpindleAdjustment));
			}
			else if (moduleType == ModuleType.dSens)
			{
				sectionTitles.Add(new Tuple<string, string>("PolarizedSensorAdjustment", AquariusText.GainAndOffsetAdjustments));
			}
			var output = (Table)ReportHelper.TableBuilder.createTable("", Text.Adjustments, AquariusText.Adjustment, Text.Result);
			if (ContentItem != null)
			{
				foreach (var sectionItem in sectionTitles)
				{
					for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
					{
						var buffItem1 = ContentItem.getChild(i);
						if (buffItem1.getItemId().Contains(sectionItem.Item1))
						{
							ReportHelper.TableBuilder.addDataRowToTable(output, "", "", sectionItem.Item2, buffItem1.getValue());
						}
					}
				}
			}
			return output;
		}

		/// <summary>
		/// Returns one part name per visual-check row whose answer equals selectedChecklistOption.
		/// An unmatched description yields an empty string.
		/// </summary>
		public IEnumerable<string> GetInspectedParts(string selectedChecklistOption)
		{
			var output = new List<string>();
			var uniqueCheckLists = new List<string>();
			var buffItemId = "";
			if (ContentItem != null)
			{
				for (int i = 0; i < ContentItem.getNoOfChildren(); i++)
				{
					// Reads the Eva serial from the title of the first cell of the first row of
					// the Eva entry in DefineModules. That entry must have these children. If
					// several match, the last one wins.
					if (ContentItem.getChild(i).getItemId().Contains("DefineModules"))
					{
						for (int j = 0; j < ContentItem.getChild(i).getNoOfChildren(); j++)
						{
							if (ContentItem.getChild(i).getChild(j).getItemId().Contains("Eva"))
							{
								buffItemId = ContentItem.getChild(i).getChild(j).getChild(0).getChild(0).getTitle();
							}
						}
					}
				}
				for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
				{
					if (ContentItem.getChild(i).getItemId().Contains("VisualChecks"))
					{
						var buffItem1 = ContentItem.getChild(i);
						var buffItemId1 = buffItem1.getItemId();
						if (!uniqueCheckLists.Contains(buffItemId1))
						{
							uniqueCheckLists.Add(buffItemId1);
							for (int j = 0; j < buffItem1.getNoOfChildren(); j++)
							{
								var buffItem2 = buffItem1.getChild(j);
								for (int k = 0; k < buffItem2.getNoOfChildren(); k++)
								{
									var buffItem3 = buffItem2.getChild(k);
									if (buffItem3.getNoOfChildren() > 1 && buffItem3.getChild(1).getValue() == selectedChecklistOption)
									{
										// Main-device parts use the Eva serial found above. Parts
										// of other modules pass the id of the checklist table
										// instead.
										output.Add(GetPartName(buffItem3.getChild(0).getValue(), buffItemId1, buffItemId1.Contains("MainDevice") ? buffItemId : buffItem2.getItemId()));
									}
								}
							}
						}
					}
				}
			}
			// Reversing restores the document order of the sections but also reverses the row
			// order within each table.
			output.Reverse();
			return output;
		}

		/// <summary>
		/// Descriptions that occur on several modules are resolved here by the checklist id in
		/// distinction. Everything else goes through PartsConversion, and an empty string is
		/// returned when nothing matches.
		/// </summary>
		private string GetPartName(string description, string distinction, string serialNumber)
		{
			if (description == AquariusText.HousingHasNoDamage)
			{
				if (distinction.Contains("MainDevice"))
				{
					return string.Format(AquariusText.SparePartEvaHousing, serialNumber);
				}
				if (distinction.Contains("DDrive"))
				{
					return string.Format(AquariusText.SparePartdDriveHousing, serialNumber);
				}
				if (distinction.Contains("DPump"))
				{
					return string.Format(AquariusText.SparePartDpumpHousing, serialNumber);
				}
			}
			if (description == AquariusText.FeetHaveNoDamage)
			{
				if (distinction.Contains("MainDevice"))
				{
					return string.Format(AquariusText.SparePartEvaFeet, serialNumber);
				}
				if (distinction.Contains("DDrive"))
				{
					return string.Format(AquariusText.SparePartDdriveFeet, serialNumber);
				}
				if (distinction.Contains("DPump"))
				{
					return string.Format(AquariusText.SparePartDpumpFeet, serialNumber);
				}
			}
			if (description == AquariusText.DryingTubeHasNoDamage)
			{
				if (distinction.Contains("DPump"))
				{
					return string.Format(AquariusText.SparePartDpumpDryingTubes, serialNumber);
				}
				if (distinction.Contains("Burette"))
				{
					return string.Format(AquariusText.SparePartBuretteDryingTube, serialNumber);
				}
			}
			if (description == AquariusText.ScrewsAreInPlaceAndTight)
			{
				if (distinction.Contains("MainDevice"))
				{
					return string.Format(AquariusText.SparePartEvaScrews, serialNumber);
				}
				if (distinction.Contains("DDrive"))
				{
					return string.Format(AquariusText.SparePartDdriveScrews, serialNumber);
				}
				if (distinction.Contains("DPump"))
				{
					return string.Format(AquariusText.SparePartDpumpScrews, serialNumber);
				}
			}
			if (description == AquariusText.CableAndConnectorsAreNotDamaged)
			{
				if (distinction.Contains("DDrive"))
				{
					return string.Format(AquariusText.SparePartCable, serialNumber);
				}
				if (distinction.Contains("DPump"))
				{
					return string.Format(AquariusText.SparePartDpumpCable, serialNumber);
				}
			}
			if (description == AquariusText.NoLiquidIngressVisible)
			{
				if (distinction.Contains("DDrive"))
				{
					return string.Format(AquariusText.SparePartDdriveLeakage, serialNumber);
				}
				if (distinction.Contains("DPump"))
				{
					return string.Format(AquariusText.SparePartDpumpLeakage, serialNumber);
				}
			}
			// The keys are unique, so this returns the single matching entry, if there is one.
			foreach (var part in PartsConversion.Where(part => part.Key == description))
			{
				return string.Format(part.Value, serialNumber);
			}
			return string.Empty;
		}
	}
}
