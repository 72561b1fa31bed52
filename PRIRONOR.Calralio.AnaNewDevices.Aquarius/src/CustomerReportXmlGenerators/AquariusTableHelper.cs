/*
 * Turns stored test result files into two kinds of report output: FormattedResult views made of
 * titles, parameters and fixed-width tables, and customer report tables built through
 * TableBuilder. Each reader loads the file with PdkDbUtility.LoadPdkDb, takes the first resource
 * and casts it to the record type of the test, so the test type and the file must belong together.
 * The FormattedResult builders start from a shared header holding a Results title and the overall
 * status, then append equipment sections through the Add…Data helpers. The calibration reports
 * also read certificate data from tool data objects passed in by the caller. Customer tables are
 * titled "<id> <serial>" and use fixed row numbers, and the N/A placeholder tables repeat those
 * numbers and texts so that a real result and its placeholder share a row.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Converter;
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
   /// <summary>
   /// Has no fields, so nothing is cached between calls and the public methods can be called in any
   /// order. Each call loads the path it is given and builds a new result or table list.
   /// </summary>
   public static class AquariusTableHelper
   {
      /// <summary>
      /// Unlike the report builders, this uses a soft as-cast, so any record that implements
      /// IAquariusResult is accepted whatever the test type. The first resource is still indexed
      /// before the type test, so an empty resource list throws instead of returning noResult. Load
      /// errors are not caught here either.
      /// </summary>
      public static ExecutorResult GetExecutorResultFromResultFile(string fullPath)
      {
         var executorResult = ExecutorResult.noResult;

         // Reads only the first resource. Any other type gives noResult, while a matching result
         // maps to passed only for Passed status and to failed for every other status.
         var result = PdkDbUtility.LoadPdkDb(fullPath).resources[0] as IAquariusResult;
         if (result != null)
         {
            executorResult = (result.overall_status == EAquariusStatus.eStatus_Passed) ? ExecutorResult.passed : ExecutorResult.failed;
         }

         return executorResult;
      }

      /// <summary>
      /// Chooses the results view for a test type. Types without a case (for example the
      /// calibrations, DDriveRfid and the checklist tests) get an empty result with no title.
      /// </summary>
      public static FormattedResult GetFormattedResultForRecord(AquariusTest testType, string fullPath)
      {
         // Created up front but returned only when no case matches. Every handled case returns its
         // own builder's result directly and never touches this instance.
         var formattedResult = new FormattedResult();

         // The test type alone picks the builder. Nothing checks that the file at fullPath belongs
         // to that test, so a mismatched pair fails inside the builder's cast rather than here.
         switch (testType)
         {
            case AquariusTest.EthernetInterface:
               return GetEthernetTestFormattedResult(fullPath);

            case AquariusTest.Usb:
               return GetUsbTestFormattedResult(fullPath);

            case AquariusTest.ActorBus:
               return GetActorBusTestFormattedResult(fullPath);

            case AquariusTest.SensorInput:
               return GetSensorInputTestFormattedResult(fullPath);

            case AquariusTest.InternalStirrer:
               return GetInternalStirrerTestFormattedResult(fullPath);

            case AquariusTest.MovePiston:
               return GetMovePistonTestFormattedResult(fullPath);

            case AquariusTest.PistonForce:
               return GetPistonForceTestFormattedResult(fullPath);

            case AquariusTest.PistonStroke:
               return GetPistonStrokeTestFormattedResult(fullPath);

            case AquariusTest.RinseBurette:
               return GetRinseBuretteTestFormattedResult(fullPath);

            case AquariusTest.BuretteRfid:
               return GetBuretteRfidTestFormattedResult(fullPath);

            case AquariusTest.SensorCommunication:
               return GetSensorCommunicationTestFormattedResult(fullPath);

            case AquariusTest.SensorFunctional:
               return GetSensorFunctionalTestFormattedResult(fullPath);

            // Both sensor cable variants share one builder and one record type, so their views
            // look the same. Only the customer table builder treats the additional variant
            // differently, by starting it at another row.
            case AquariusTest.SensorCable:
            case AquariusTest.SensorCableAdditional:
               return GetSensorCableTestFormattedResult(fullPath);

            case AquariusTest.PolarizedSensorAdjustment:
               return GetPolarizedSensorAdjustmentFormattedResult(fullPath);

            case AquariusTest.PistonHomePositionAdjustment:
               return GetPistonHomePositionAdjustmentFormattedResult(fullPath);

            case AquariusTest.GeneratorElectrodeInterface:
               return GetGeneratorElectrodeInterfaceTestFormattedResult(fullPath);

            case AquariusTest.GeneratorInterfaceCable:
               return GetGeneratorInterfaceCableTestFormattedResult(fullPath);

            // TerminalV2 has a view here but no case in either GetTablesForReport overload, so its
            // results appear only in the formatted view and not in customer tables.
            case AquariusTest.TerminalV2:
               return GetTerminalV2TestFormattedResult(fullPath);
         }

         // Reached only for test types without a case. The caller gets an empty result with no
         // title and no parameters, never null.
         return formattedResult;
      }

      /// <summary>
      /// Every results view starts with the Results title and the overall status, so the specific
      /// builders only append their own sections after these.
      /// </summary>
      private static FormattedResult GetInitializedFormattedResultForRecord(IAquariusResult aquariusResult)
      {
         var formattedResult = new Record.FormattedResult();
         // These two entries come first in every record-based view, including the calibration
         // reports, so any section appended later appears below them.
         formattedResult.AppendTitle(new Record.Title() { Key = "Aquarius:Results" });
         // The status is passed as a translation key from EnumToTranslatableKey rather than as
         // display text, which is why the translatable parameter type is used here and not the
         // KeyOnly type used for raw numbers.
         formattedResult.AppendParameter(new Record.TranslatableParameter() { Key = "Aquarius:OverallStatus", Value = EnumToTranslatableKey.GetKey(aquariusResult.overall_status) });

         return formattedResult;
      }

      /// <summary>
      /// Ethernet results add nothing beyond the shared header. The view holds only the Results
      /// title and the overall status line.
      /// </summary>
      private static FormattedResult GetEthernetTestFormattedResult(string fullPath)
      {
         // Each builder hard-casts the first resource to the record type of its test. A file of
         // another type throws InvalidCastException, and an empty resource list throws on the
         // index.
         var aquariusRecord = (LarsEthernetRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         return GetInitializedFormattedResultForRecord(aquariusRecord);
      }

      /// <summary>
      /// Port rows appear in the order the record stores them. They are not sorted by port name, so
      /// USB-C may appear before or after USB1.
      /// </summary>
      private static FormattedResult GetUsbTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsUsbRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // A parameter with an empty key serves as a blank spacer line before the table.
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Three columns. Each row below supplies three cells in the same order: the port name as
         // stored, then detection and communication as translation keys.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "Aquarius:UsbPort", "Aquarius:Detection", "Aquarius:Communication" }
         });

         // If the record holds no array at all, the foreach throws NullReferenceException. An
         // empty array leaves a table with a header and no rows.
         foreach (var result in aquariusRecord.sequence_main_result)
         {
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { result.usb_port, EnumToTranslatableKey.GetKey(result.detection), EnumToTranslatableKey.GetKey(result.communication) }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// Same pattern as the USB view, with five columns. Chip id, serial and actor type are
      /// written as stored strings, and only detection goes through EnumToTranslatableKey.
      /// </summary>
      private static FormattedResult GetActorBusTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsActorBusComRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The row below fills the five captions in this order: bus name, detection key, chip id,
         // serial, actor type.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "Aquarius:ActorBus", "Aquarius:Detection", "Aquarius:ChipId", "Aquarius:SerialNumber", "Aquarius:ActorType" }
         });

         foreach (var result in aquariusRecord.sequence_main_result)
         {
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { result.actor_bus, EnumToTranslatableKey.GetKey(result.detection), result.chip_id, result.snr, result.actor_type }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// One table row per sensor input result, in stored order, after the shared header and a
      /// blank spacer line.
      /// </summary>
      private static FormattedResult GetSensorInputTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsSensorInputComRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Six columns. Unlike the actor bus table, the identifiers come first and the two status
         // columns come last.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "Aquarius:SensorInput", "Aquarius:ChipId", "Aquarius:SerialNumber", "Aquarius:SensorType", "Aquarius:Detection", "Aquarius:SignalCheck" }
         });

         foreach (var result in aquariusRecord.sequence_main_result)
         {
            // sensor_typ is the only cell with a null fallback. The other string cells are passed
            // through as stored, so a null there reaches the table row unchanged.
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { result.sensor_input, result.chip_id, result.snr, result.sensor_typ ?? string.Empty, EnumToTranslatableKey.GetKey(result.detection), EnumToTranslatableKey.GetKey(result.signal_check) }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// No table here. The stirrer view lists the solvent flag, the rotation direction result and
      /// the three speed results as translated parameters under the shared header.
      /// </summary>
      private static FormattedResult GetInternalStirrerTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsIntStirrerRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // The solvent flag is shown as a translated yes or no.
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:UsageOfSolvent", Value = aquariusRecord.usage_of_solvent ? "Aquarius:Yes" : "Aquarius:No" });
         // Direction and the three speeds are enum results turned into translation keys. The
         // speeds appear as 1, 30 and 100, the same order the stirrer customer table uses for rows
         // 1 to 3.
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:DirectionAntiClockwise", Value = EnumToTranslatableKey.GetKey(aquariusRecord.direction_anti_clockwise) });
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Speed1", Value = EnumToTranslatableKey.GetKey(aquariusRecord.speed_1) });
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Speed30", Value = EnumToTranslatableKey.GetKey(aquariusRecord.speed_30) });
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Speed100", Value = EnumToTranslatableKey.GetKey(aquariusRecord.speed_100) });
         return formattedResult;
      }

      /// <summary>
      /// Cycle count, then the shared D-Drive section. Nothing else from the movement record is
      /// shown.
      /// </summary>
      private static Record.FormattedResult GetMovePistonTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDDrivePusherPositionMovementRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // KeyOnly parameters translate only the key. The value is shown as it is.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly() { Key = "Aquarius:Cycles", Value = aquariusRecord.cycles.ToString() });

         // AddDDriveData reads the ddrive fields directly, so a record whose ddrive member is null
         // throws NullReferenceException there, after the cycle line has been appended.
         AddDDriveData(formattedResult, aquariusRecord.ddrive);

         return formattedResult;
      }

      /// <summary>
      /// Tool serial, force and both limits, then the D-Drive section. No comparison against the
      /// limits is made here, so the only pass or fail shown is the overall status in the header.
      /// </summary>
      private static FormattedResult GetPistonForceTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDDrivePistonForceTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // service_tool_snr is taken from the record. The force tool serial from the functional
         // tool list appears only in the customer report tables.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ServiceToolSerialNumber", Value = aquariusRecord.service_tool_snr });
         // Each value is paired with its own unit field, so force and limits could in principle
         // carry different units. For example 45 with a newton unit shows as "45 " plus the unit's
         // display name.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Force", Value = GetMergedValueAndUnitString(aquariusRecord.force, aquariusRecord.force_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:UpperLimit", Value = GetMergedValueAndUnitString(aquariusRecord.upper_limit, aquariusRecord.upper_limit_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LowerLimit", Value = GetMergedValueAndUnitString(aquariusRecord.lower_limit, aquariusRecord.lower_limit_unit) });

         AddDDriveData(formattedResult, aquariusRecord.ddrive);

         return formattedResult;
      }

      /// <summary>
      /// Stroke table, then the micrometer section, then the D-Drive section.
      /// </summary>
      private static FormattedResult GetPistonStrokeTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDDrivePistonStrokeTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The title cell is written raw here. The customer report maps the same title through a
         // fixed dictionary instead.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "Aquarius:Test", "Aquarius:Position", "Aquarius:UpperLimit", "Aquarius:LowerLimit", "Aquarius:Title" }
         });

         // One row per stored stroke result, in record order. An empty array gives a header with
         // no rows.
         foreach (var result in aquariusRecord.sequence_main_result)
         {
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { EnumToTranslatableKey.GetKey(result.test), GetMergedValueAndUnitString(result.position, result.position_unit), GetMergedValueAndUnitString(result.upper_limit, result.upper_limit_unit), GetMergedValueAndUnitString(result.lower_limit, result.lower_limit_unit), result.title }
            });
         }

         // The micrometer section comes before the D-Drive section, after the stroke table.
         AddMicrometerData(formattedResult, aquariusRecord.micrometer);
         AddDDriveData(formattedResult, aquariusRecord.ddrive);

         return formattedResult;
      }

      /// <summary>
      /// Equipment sections first, then the two blocks of adjustment values.
      /// </summary>
      private static FormattedResult GetPolarizedSensorAdjustmentFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsPolarizedDSensAdjustmentRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // The DVM section comes before the sensor section here, which is the reverse of the
         // sensor functional view.
         AddDvmData(formattedResult, aquariusRecord.dvm);
         AddSensorData(formattedResult, aquariusRecord.sensor);
         // New values are listed before old values.
         AddPolarizedSensorAdjustmentData(formattedResult, "Aquarius:NewAdjustmentValues", aquariusRecord.new_adjustment_values);
         // Both blocks use the same helper, so they always hold the same eight lines in the same
         // order and can be compared line by line.
         AddPolarizedSensorAdjustmentData(formattedResult, "Aquarius:OldAdjustmentValues", aquariusRecord.old_adjustment_values);
         return formattedResult;
      }

      /// <summary>
      /// Tool serial, new and former positions, limits, then the D-Drive section.
      /// </summary>
      private static FormattedResult GetPistonHomePositionAdjustmentFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDDrivePistonHomePositionAdjustmentRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ServiceToolSerialNumber", Value = aquariusRecord.service_tool_snr });
         // The new position is listed before the former one. Both, like the limits, are shown as
         // value plus unit from their own unit fields.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:NewPosition", Value = GetMergedValueAndUnitString(aquariusRecord.new_position, aquariusRecord.new_position_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:FormerPosition", Value = GetMergedValueAndUnitString(aquariusRecord.former_position, aquariusRecord.former_position_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:UpperLimit", Value = GetMergedValueAndUnitString(aquariusRecord.upper_limit, aquariusRecord.upper_limit_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LowerLimit", Value = GetMergedValueAndUnitString(aquariusRecord.lower_limit, aquariusRecord.lower_limit_unit) });

         AddDDriveData(formattedResult, aquariusRecord.ddrive);

         return formattedResult;
      }

      /// <summary>
      /// The sensor communication view holds only the shared header, the sensor section and two
      /// translated statuses. It has no tables.
      /// </summary>
      private static Record.FormattedResult GetSensorCommunicationTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDSensCommunicationTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         AddSensorData(formattedResult, aquariusRecord.sensor);

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Both statuses follow a blank line below the sensor section.
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:DetectionStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.detection_status) });
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:DataIntegrityStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.data_integrity_status) });

         return formattedResult;
      }

      /// <summary>
      /// Sensor section, then DVM section, with no measured values in this view. The four
      /// per-measurement statuses appear only in the customer table built by
      /// GetReportTablesForSensorFunctionalTest.
      /// </summary>
      private static Record.FormattedResult GetSensorFunctionalTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsPolarizedDSensFunctionalTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         AddSensorData(formattedResult, aquariusRecord.sensor);
         AddDvmData(formattedResult, aquariusRecord.dvm);

         return formattedResult;
      }

      /// <summary>
      /// Six flat parameters and no equipment sections. The same view serves both sensor cable test
      /// variants.
      /// </summary>
      private static Record.FormattedResult GetSensorCableTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsSensorCableFunctionalTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // sensor_input is shown exactly as stored. The "DB/SENS<n>" rewrite happens only in the
         // customer table builder.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SensorInput", Value = aquariusRecord.sensor_input });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ChipId", Value = aquariusRecord.chip_id });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = aquariusRecord.snr });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:CommunicationStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.communication_status) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:SignalCheckStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.signal_check_status) });
         // The duration is a bare number from ToString with no unit attached, unlike the
         // coulometer cable view, which pairs each duration with a unit field.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDurationSeconds", Value = aquariusRecord.test_duration_seconds.ToString() });

         return formattedResult;
      }

      /// <summary>
      /// Cycle count and empty mode, then the D-Drive and burette sections. RinseBurette has no
      /// case in the customer table builder, so these results appear only here.
      /// </summary>
      private static Record.FormattedResult GetRinseBuretteTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDDriveRinseBuretteRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Cycles", Value = aquariusRecord.cycles.ToString() });
         // The empty mode is shown in its raw ToString form, with no translation.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:EmptyMode", Value = aquariusRecord.empty_mode.ToString() });

         // The D-Drive section comes before the burette section. Each helper appends its own
         // title.
         AddDDriveData(formattedResult, aquariusRecord.ddrive);
         AddBuretteData(formattedResult, aquariusRecord.burette);

         return formattedResult;
      }

      /// <summary>
      /// Only the shared header and the D-Drive section. The burette that was read is not listed in
      /// this view.
      /// </summary>
      private static Record.FormattedResult GetBuretteRfidTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsDDriveBuretteRfidTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         AddDDriveData(formattedResult, aquariusRecord.ddrive);

         return formattedResult;
      }

      /// <summary>
      /// Three equipment sections, then a blank line, three measured values and two statuses.
      /// </summary>
      private static Record.FormattedResult GetGeneratorElectrodeInterfaceTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (CoulGeneratorFunctionalTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // The equipment sections always come in this order: coulometer board, titrator, service
         // tool. Each helper reads its member directly, so a null member throws at that point.
         AddCoulBoardData(formattedResult, aquariusRecord.coul_board);
         AddTitratorData(formattedResult, aquariusRecord.titrator);
         AddServiceToolData(formattedResult, aquariusRecord.service_tool);

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The measured values are listed before the two statuses.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Impedance", Value = GetMergedValueAndUnitString(aquariusRecord.impedance, aquariusRecord.impedance_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:InternalGeneratorVoltage", Value = GetMergedValueAndUnitString(aquariusRecord.internal_generator_voltage, aquariusRecord.internal_generator_voltage_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:InternalSupplyVoltage", Value = GetMergedValueAndUnitString(aquariusRecord.internal_supply_voltage, aquariusRecord.internal_supply_voltage_unit) });

         // The two statuses use the translatable parameter type. The three measured values above
         // are KeyOnly strings with their units.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:CommunicationStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.communication_status) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:SignalCheckStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.signal_check_status) });

         return formattedResult;
      }

      /// <summary>
      /// Same layout as the electrode interface view, without the two internal voltages and with
      /// two test durations added at the end.
      /// </summary>
      private static Record.FormattedResult GetGeneratorInterfaceCableTestFormattedResult(string fullPath)
      {
         var aquariusRecord = (CoulGeneratorCableFunctionalTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         AddCoulBoardData(formattedResult, aquariusRecord.coul_board);
         AddTitratorData(formattedResult, aquariusRecord.titrator);
         AddServiceToolData(formattedResult, aquariusRecord.service_tool);

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Only impedance is measured here. It is shown with its stored unit before the two
         // translated statuses.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Impedance", Value = GetMergedValueAndUnitString(aquariusRecord.impedance, aquariusRecord.impedance_unit) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:CommunicationStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.communication_status) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:SignalCheckStatus", Value = EnumToTranslatableKey.GetKey(aquariusRecord.signal_check_status) });

         // Each duration is shown with its own unit, as stored in the record.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CommunicationTestDuration", Value = GetMergedValueAndUnitString(aquariusRecord.communication_test_duration, aquariusRecord.communication_test_duration_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SignalCheckTestDuration", Value = GetMergedValueAndUnitString(aquariusRecord.signal_check_test_duration, aquariusRecord.signal_check_test_duration_unit) });

         return formattedResult;
      }

      /// <summary>
      /// Titrator section, then display and touch results, then the backlight and status light
      /// sections, and sound last.
      /// </summary>
      private static Record.FormattedResult GetTerminalV2TestFormattedResult(string fullPath)
      {
         var aquariusRecord = (LarsTerminalTestRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // Only the titrator section is listed. No other device section appears in this view.
         AddTitratorData(formattedResult, aquariusRecord.titrator);

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Display and touch results come before the backlight and status light sections. Sound
         // follows after a final blank line.
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Display", Value = EnumToTranslatableKey.GetKey(aquariusRecord.display) });
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Touch", Value = EnumToTranslatableKey.GetKey(aquariusRecord.touch) });

         // Backlight comes before status light, and each helper appends its own title before its
         // three results.
         AddBacklightTestData(formattedResult, aquariusRecord.backlight);
         AddStatusLightTestData(formattedResult, aquariusRecord.statuslight);

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });
         formattedResult.AppendParameter(new TranslatableParameter() { Key = "Aquarius:Sound", Value = EnumToTranslatableKey.GetKey(aquariusRecord.sound) });

         return formattedResult;
      }

      /// <summary>
      /// D-Drive calibration report. Sections in order: shared header, device information from the
      /// record, test equipment from the argument and the record, micrometer data from
      /// micrometerData, the reference data table, and a results table only when the record holds
      /// at least one main result. micrometerData and its two members are used without null checks.
      /// </summary>
      public static FormattedResult GetCalibrateDDriveFormattedResult(
         string fullPath,
         string titratorSerialNumber,
         MicrometerData micrometerData)
      {
         var aquariusRecord = (LarsDDrivePistonCalibrationRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         // The device information heading follows the shared header. Its serial is read from the
         // ddrive member, so a record without that member throws here.
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DeviceInformation" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = aquariusRecord.ddrive.snr });
         // Date in the current culture's short form plus a 24-hour time, for example a short date
         // followed by "14:05".
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDate", Value = string.Format("{0} {1}", aquariusRecord.begin_date_time.ToShortDateString(), aquariusRecord.begin_date_time.ToString("HH:mm")) });
         // ddrive_sw is a top-level record field, separate from the ddrive member that supplies
         // the serial above.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = aquariusRecord.ddrive_sw });

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:TestEquipment" });
         // The titrator serial is the caller's argument and is not read from the record. The
         // titrator software version below does come from the record.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSerialNumber", Value = titratorSerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSoftware", Value = aquariusRecord.titrator_sw });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The micrometer serial comes from the record, while model, supplier, certificate number
         // and last certification date come from the caller's calibration tool data. The two
         // sources are not compared.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerSnr", Value = aquariusRecord.micrometer.snr });
         // GetMicrometerRecord is called once, and the returned record is reused for the four
         // lines that follow.
         var micrometerRecord = micrometerData.MicrometerMainData.GetMicrometerRecord();
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerModel", Value = micrometerRecord.Model });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerManufacturer", Value = micrometerRecord.Supplier });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = micrometerRecord.CertificateNumber });
         // ToShortDateString uses the current culture, so the same report shows this date
         // differently on machines with different regional settings.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = micrometerRecord.LastCertificationDate.ToShortDateString() });

         // Key-only heading line for the reference data table that follows.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerRefData", Value = "" });
         // The leading empty cell forms a blank first column, so the property columns start in the
         // second column.
         var headerRow = new List<string>() { "" };
         var valueRow = new List<string>() { "" };
         // Properties are read in the order the collection returns them, which sets the
         // left-to-right column order of the reference table.
         foreach (var property in micrometerData.MicrometerReferenceData.Properties)
         {
            // Only single string properties are listed. Properties of other types are skipped
            // silently.
            var singleProperty = property as CalibrationToolSingleStringProperty;
            if (singleProperty != null)
            {
               headerRow.Add(singleProperty.PropertyNameKey);
               valueRow.Add(singleProperty.NewValue);
            }
         }
         // Header and row come from the same loop, so they always have the same number of cells:
         // one blank plus one per string property. With no such property, both hold a single blank
         // cell.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText() { Keys = headerRow.ToArray() });
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth() { Values = valueRow.ToArray() });

         // The adapter serial comes from the record and follows the reference table as a plain
         // parameter.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerAdaptorSnr", Value = aquariusRecord.micrometer_adapter_snr });

         // results
         if (aquariusRecord.sequence_main_result == null ||
             aquariusRecord.sequence_main_result.Length < 1)
         {
            // With no main results, the report ends after the equipment sections: no second
            // Results title, no stroke length and no table.
            return formattedResult;
         }

         // A second Results title is added here. The first one came from the shared header at the
         // top of the report.
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Results" });
         // Only the first main result supplies the stroke length and the test points. Any further
         // main results are not shown. The value is printed with ToString and no unit.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:StrokeLengthMm", Value = aquariusRecord.sequence_main_result[0].stroke_length.ToString() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Captions 1 to 5 are literal numbers, not translation keys. They head the five columns
         // read at offsets 0, 10, 20, 30 and 40.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "Aquarius:DispensePercent", "1", "2", "3", "4", "5" }
         });

         // Exactly 50 test points are read, arranged as 10 dispense steps by 5 runs. Row i holds
         // points i, i+10, i+20, i+30 and i+40. Row 0 shows points 0, 10, 20, 30 and 40 under the
         // 10.00 label. Fewer than 50 points throws; only the null and empty checks on
         // sequence_main_result come first.
         for (var i = 0; i < 10; i++)
         {
            // The dispense label runs in 10 % steps: i = 0 gives 10 and i = 9 gives 100, printed
            // as "10.00" to "100.00".
            var pointValuePercent = (i + 1) * 10;
            // The same first main result is fetched on every pass. Only i changes between rows.
            var testPointData = aquariusRecord.sequence_main_result[0];
            // Example: i = 9 reads points 9, 19, 29, 39 and 49 under the label "100.00". 49 is the
            // highest index this loop reads, so a 50-point array is the minimum.
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { string.Format("{0}.00", pointValuePercent), testPointData.test_point[i].measured_position.ToString(), testPointData.test_point[i + 10].measured_position.ToString(), testPointData.test_point[i + 20].measured_position.ToString(), testPointData.test_point[i + 30].measured_position.ToString(), testPointData.test_point[i + 40].measured_position.ToString() }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// Same report as GetCalibrateDDriveFormattedResult, except that the result table has one row
      /// per stored test point and one measured value per row.
      /// </summary>
      public static FormattedResult GetCalibrateDDriveFormattedResultMiracal(string fullPath, string titratorSerialNumber, MicrometerData micrometerData)
      {
         var aquariusRecord = (LarsDDrivePistonCalibrationRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DeviceInformation" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = aquariusRecord.ddrive.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDate", Value = string.Format("{0} {1}", aquariusRecord.begin_date_time.ToShortDateString(), aquariusRecord.begin_date_time.ToString("HH:mm")) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = aquariusRecord.ddrive_sw });

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:TestEquipment" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSerialNumber", Value = titratorSerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSoftware", Value = aquariusRecord.titrator_sw });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerSnr", Value = aquariusRecord.micrometer.snr });
         // Sources are the same as in the standard variant: the serial comes from the record, and
         // model, supplier, certificate and date come from micrometerData.
         var micrometerRecord = micrometerData.MicrometerMainData.GetMicrometerRecord();
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerModel", Value = micrometerRecord.Model });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerManufacturer", Value = micrometerRecord.Supplier });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = micrometerRecord.CertificateNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = micrometerRecord.LastCertificationDate.ToShortDateString() });

         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerRefData", Value = "" });
         var headerRow = new List<string>() { "" };
         var valueRow = new List<string>() { "" };
         foreach (var property in micrometerData.MicrometerReferenceData.Properties)
         {
            var singleProperty = property as CalibrationToolSingleStringProperty;
            if (singleProperty != null)
            {
               headerRow.Add(singleProperty.PropertyNameKey);
               valueRow.Add(singleProperty.NewValue);
            }
         }
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText() { Keys = headerRow.ToArray() });
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth() { Values = valueRow.ToArray() });

         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:MicrometerAdaptorSnr", Value = aquariusRecord.micrometer_adapter_snr });

         // results
         if (aquariusRecord.sequence_main_result == null ||
             aquariusRecord.sequence_main_result.Length < 1)
         {
            // Same early exit as the standard variant when the record has no main results.
            return formattedResult;
         }

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Results" });
         // As in the standard variant, only the first main result is used for the stroke length
         // and the table.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:StrokeLengthMm", Value = aquariusRecord.sequence_main_result[0].stroke_length.ToString() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "Aquarius:DispensePercent", "1", "2", "3", "4", "5" }
         });

         // This variant writes one column per point and one row for each stored test point, so the
         // row count follows the record. The label still grows by 10 per row, so 12 points would
         // run up to "120.00".
         for (var i = 0; i < aquariusRecord.sequence_main_result[0].test_point.Length; i++)
         {
            // An empty test_point array gives a header with no rows, and a null array throws on
            // Length in the loop condition. Row i reads test point i directly, so the rows follow
            // storage order.
            var pointValuePercent = (i + 1) * 10;
            var testPointData = aquariusRecord.sequence_main_result[0];
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { string.Format("{0}.00", pointValuePercent), testPointData.test_point[i].measured_position.ToString() }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// D-Sens calibration report: device information, titrator, multimeter, voltage accuracy
      /// table, resistor box, then the three-point measurement table.
      /// </summary>
      public static FormattedResult GetCalibrateDSensFormattedResult(string fullPath, string titratorSerialNumber, MultiMeterData multiMeterData, ResistorBoxData resistorBoxData)
      {
         var aquariusRecord = (LarsPolarizedDSensCalibrationRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DeviceInformation" });
         // The serial comes from the record's sensor member and the software version from
         // dsens_sw, so both device lines describe the sensor under calibration.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = aquariusRecord.sensor.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDate", Value = string.Format("{0} {1}", aquariusRecord.begin_date_time.ToShortDateString(), aquariusRecord.begin_date_time.ToString("HH:mm")) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = aquariusRecord.dsens_sw });

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:TestEquipment" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSerialNumber", Value = titratorSerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSoftware", Value = aquariusRecord.titrator_sw });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Multimeter identity and certificate come from the caller's tool data and are not read
         // from the record.
         var dmmRecord = multiMeterData.DigitalMultiMeterData.GetMultiMeterRecord();
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmSnr", Value = dmmRecord.SerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmModel", Value = dmmRecord.Model });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmManufacturer", Value = dmmRecord.Supplier });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = dmmRecord.CertificateNumber });
         // As in the other calibration reports, the certification date is printed as a
         // current-culture short date.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = dmmRecord.LastCertificationDate.ToShortDateString() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // DMM DC Voltage accuracy data
         var headerName = new List<string>() { "" };
         var valueData = new List<string>() { "" };
         // Same pattern as the micrometer reference table: one blank cell, then one caption and
         // value pair for each single string property.
         foreach (var property in multiMeterData.DCVoltageAccuracyData.Properties)
         {
            var singleProperty = property as CalibrationToolSingleStringProperty;
            if (singleProperty != null)
            {
               headerName.Add(singleProperty.PropertyNameKey);
               valueData.Add(singleProperty.NewValue);
            }
         }

         // change the Output value to DC voltage accuracy for compatibility
         if (headerName.Count > 2)
         {
            // Index 1 is the first property caption, right after the blank cell. The rename needs
            // at least two string properties. Example: captions blank, A, B become blank,
            // DcVoltageAccuracy, B. With only one property, its caption stays as it is.
            headerName[1] = "Aquarius:DcVoltageAccuracy";
         }

         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText() { Keys = headerName.ToArray() });
         // Only header text is renamed, so header and value row still have the same number of
         // cells.
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth() { Values = valueData.ToArray() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // resistor box data
         var boxRecord = resistorBoxData.ResistorBoxMainData.GetResistorBoxRecord();
         // Serial, certificate and date come from the caller's ResistorBoxData. None of these
         // lines reads the record.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ResistorAdapterBoxSnr", Value = boxRecord.SerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = boxRecord.CertificateNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = boxRecord.LastCertificationDate.ToShortDateString() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The resistor box values are shown in a single row under a blank first column.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "", "Aquarius:CertificedValueAt10kOhm", "Aquarius:ExpUncertaintyResistorMOhm", "Aquarius:TemperatureCoefficientPPMC" }
         });
         // The row mirrors the header: a blank first cell, then certified value, uncertainty and
         // temperature coefficient as stored strings.
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth()
         {
            Values = new[] { "", boxRecord.CertifiedValue, boxRecord.UncertaintyResistor, boxRecord.TemperatureCoefficient }
         });

         // results
         if (aquariusRecord.sequence_calibration_parameters == null ||
             aquariusRecord.sequence_calibration_parameters.Length < 3 ||
             aquariusRecord.sequence_calibration_parameters[0].measured_values.Length < 10 ||
             aquariusRecord.sequence_calibration_parameters[1].measured_values.Length < 10 ||
             aquariusRecord.sequence_calibration_parameters[2].measured_values.Length < 10)
         {
            // Fewer than three sets, or fewer than ten values in any of the first three, ends the
            // report after the equipment sections with no results title. Sets after the third are
            // never read.
            return formattedResult;
         }

         // From here on, the first ten values of sets 0 to 2 are known to exist, so the loop below
         // cannot index past them.
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Results" });

         // The group headers read 2000, 0, -2000 from left to right. The row below fills them from
         // parameter sets 2, 1 and 0, so the set order in the record is the reverse of the column
         // order.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigTextWide
         {
            Keys = new[] { "2000", "", "0", "", "-2000", "" }
         });

         // The second header row gives each set a DMM and sensor column pair, repeated three times
         // under the group labels above.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigTextWide
         {
            Keys = new[] { "Aquarius:ValueMeasuredByDmmMV", "Aquarius:ValueMeasuredBySensorUA", "Aquarius:ValueMeasuredByDmmMV", "Aquarius:ValueMeasuredBySensorUA", "Aquarius:ValueMeasuredByDmmMV", "Aquarius:ValueMeasuredBySensorUA" }
         });

         // Only the first 10 values of each set are shown. Any values beyond 10 are left out of
         // the report.
         for (var setPoint = 0; setPoint < 10; setPoint++)
         {
            // The three sets do not depend on setPoint and are fetched again on every pass. Set 0
            // fills the rightmost pair, under -2000.
            var m2000Data = aquariusRecord.sequence_calibration_parameters[0];
            var zeroData = aquariusRecord.sequence_calibration_parameters[1];
            var p2000Data = aquariusRecord.sequence_calibration_parameters[2];

            // Each set contributes a pair of columns: the DMM reading, then the sensor current.
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { p2000Data.measured_values[setPoint].dmm_value.ToString(), p2000Data.measured_values[setPoint].sensor_i_value.ToString(),
                                zeroData.measured_values[setPoint].dmm_value.ToString(), zeroData.measured_values[setPoint].sensor_i_value.ToString(),
                                m2000Data.measured_values[setPoint].dmm_value.ToString(), m2000Data.measured_values[setPoint].sensor_i_value.ToString() }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// Builds the same report as GetCalibrateDSensFormattedResult, using the same record type and
      /// layout.
      /// </summary>
      public static FormattedResult GetDirectConnectCalibrateDSensFormattedResult(string fullPath, string titratorSerialNumber, MultiMeterData multiMeterData, ResistorBoxData resistorBoxData)
      {
         // Reads the same record type as the standard D-Sens report, so either method can show a
         // file written for either path.
         var aquariusRecord = (LarsPolarizedDSensCalibrationRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DeviceInformation" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = aquariusRecord.sensor.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDate", Value = string.Format("{0} {1}", aquariusRecord.begin_date_time.ToShortDateString(), aquariusRecord.begin_date_time.ToString("HH:mm")) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = aquariusRecord.dsens_sw });

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:TestEquipment" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSerialNumber", Value = titratorSerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSoftware", Value = aquariusRecord.titrator_sw });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         var dmmRecord = multiMeterData.DigitalMultiMeterData.GetMultiMeterRecord();
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmSnr", Value = dmmRecord.SerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmModel", Value = dmmRecord.Model });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmManufacturer", Value = dmmRecord.Supplier });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = dmmRecord.CertificateNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = dmmRecord.LastCertificationDate.ToShortDateString() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // DMM DC Voltage accuracy data
         var headerName = new List<string>() { "" };
         var valueData = new List<string>() { "" };
         foreach (var property in multiMeterData.DCVoltageAccuracyData.Properties)
         {
            var singleProperty = property as CalibrationToolSingleStringProperty;
            if (singleProperty != null)
            {
               headerName.Add(singleProperty.PropertyNameKey);
               valueData.Add(singleProperty.NewValue);
            }
         }

         // change the Output value to DC voltage accuracy for compatibility
         if (headerName.Count > 2)
         {
            // Same caption rename as the standard variant, with the same minimum of two string
            // properties.
            headerName[1] = "Aquarius:DcVoltageAccuracy";
         }

         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText() { Keys = headerName.ToArray() });
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth() { Values = valueData.ToArray() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // resistor box data
         var boxRecord = resistorBoxData.ResistorBoxMainData.GetResistorBoxRecord();
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ResistorAdapterBoxSnr", Value = boxRecord.SerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = boxRecord.CertificateNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = boxRecord.LastCertificationDate.ToShortDateString() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
         {
            Keys = new[] { "", "Aquarius:CertificedValueAt10kOhm", "Aquarius:ExpUncertaintyResistorMOhm", "Aquarius:TemperatureCoefficientPPMC" }
         });
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth()
         {
            Values = new[] { "", boxRecord.CertifiedValue, boxRecord.UncertaintyResistor, boxRecord.TemperatureCoefficient }
         });

         // results
         if (aquariusRecord.sequence_calibration_parameters == null ||
             aquariusRecord.sequence_calibration_parameters.Length < 3 ||
             aquariusRecord.sequence_calibration_parameters[0].measured_values.Length < 10 ||
             aquariusRecord.sequence_calibration_parameters[1].measured_values.Length < 10 ||
             aquariusRecord.sequence_calibration_parameters[2].measured_values.Length < 10)
         {
            // Same guard as the standard variant: at least three sets, each with ten measured
            // values.
            return formattedResult;
         }

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Results" });

         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigTextWide
         {
            Keys = new[] { "2000", "", "0", "", "-2000", "" }
         });

         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigTextWide
         {
            Keys = new[] { "Aquarius:ValueMeasuredByDmmMV", "Aquarius:ValueMeasuredBySensorUA", "Aquarius:ValueMeasuredByDmmMV", "Aquarius:ValueMeasuredBySensorUA", "Aquarius:ValueMeasuredByDmmMV", "Aquarius:ValueMeasuredBySensorUA" }
         });

         // Same 10-row limit and the same reversed set order as in the standard D-Sens report.
         for (var setPoint = 0; setPoint < 10; setPoint++)
         {
            // Set 0 fills the rightmost column pair and set 2 the leftmost, exactly as in the
            // standard variant.
            var m2000Data = aquariusRecord.sequence_calibration_parameters[0];
            var zeroData = aquariusRecord.sequence_calibration_parameters[1];
            var p2000Data = aquariusRecord.sequence_calibration_parameters[2];

            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { p2000Data.measured_values[setPoint].dmm_value.ToString(), p2000Data.measured_values[setPoint].sensor_i_value.ToString(),
                                zeroData.measured_values[setPoint].dmm_value.ToString(), zeroData.measured_values[setPoint].sensor_i_value.ToString(),
                                m2000Data.measured_values[setPoint].dmm_value.ToString(), m2000Data.measured_values[setPoint].sensor_i_value.ToString() }
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// Burette calibration report. testType controls two things: whether the reference burette
      /// block is added, and which volume label and weight caption the results section uses.
      /// balanceData is always read, while buretteData is read only for the three reference test
      /// types.
      /// </summary>
      public static FormattedResult GetCalibrateBuretteFormattedResult(
         AquariusTest testType,
         string fullPath,
         string titratorSerialNumber,
         BalanceData balanceData,
         BuretteData buretteData)
      {
         var aquariusRecord = (LarsBuretteCalibrationRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DeviceInformation" });
         // Serial and nominal volume with its unit come from the record's burette member, so the
         // device described is the burette under calibration.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = aquariusRecord.burette.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Volume", Value = GetMergedValueAndUnitString(aquariusRecord.burette.volume, aquariusRecord.burette.volume_unit) });
         // The test date is begin_date_time as a current-culture short date plus a 24-hour time.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDate", Value = string.Format("{0} {1}", aquariusRecord.begin_date_time.ToShortDateString(), aquariusRecord.begin_date_time.ToString("HH:mm")) });

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:TestEquipment" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSerialNumber", Value = titratorSerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSoftware", Value = aquariusRecord.titrator_sw });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The D-Drive used for the calibration is listed as test equipment, separate from the
         // burette under test.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DDriveSnr", Value = aquariusRecord.ddrive.snr });
         // The serial comes from the ddrive member, and the software version from the top-level
         // ddrive_sw field.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DDriveSw", Value = aquariusRecord.ddrive_sw });

         // The balance record is fetched once and reused for model, certificate and date.
         var balanceRecord = balanceData.GetBalanceRecord();

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // The serial number comes from the balance data object itself, while model and
         // certificate come from its record.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:BalanceSnr", Value = balanceData.SerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:BalanceModel", Value = balanceRecord.BalanceModel });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = balanceRecord.CertificateNumber });
         // As elsewhere, ToShortDateString makes this date follow the current culture.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = balanceRecord.LastCertificationDate.ToShortDateString() });

         // The reference-burette block (certificate and volume table) is only added for the three
         // reference calibrations. Ordinary burette calibrations skip straight to the results.
         if (testType == AquariusTest.CalibrateReferenceBurette10Percent ||
             testType == AquariusTest.CalibrateReferenceBurette50Percent ||
             testType == AquariusTest.CalibrateReferenceBurette100Percent)
         {
            // Both lookups run only inside this branch, so an ordinary burette calibration never
            // touches the reference burette data or the certificate list.
            var buretteRecord = buretteData.ReferenceBuretteData.GetReferenceBuretteRecord();
            var volumeCertificateRecords = buretteData.BuretteCertificateDataList.GetBuretteCertificateRecords();

            // empty line
            formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

            // An empty-valued KeyOnly parameter acts as a subheading for the certificate lines
            // below it.
            formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ReferenceBurette", Value = "" });
            formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CertificateNumber", Value = buretteRecord.CertificateNumber });
            formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:LastCalibrationDate", Value = buretteRecord.LastCertificationDate.ToShortDateString() });

            // empty line
            formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

            // burette certificate
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
            {
               Keys = new[] { "Aquarius:PartialVolumePercent", "Aquarius:NominalValueML", "Aquarius:CalibratedVolumeML", "Aquarius:UncertaintyUL" }
            });

            // One row per certificate record, in the order returned. MeasuredValue fills the
            // calibrated volume column. An empty list leaves only the header.
            foreach (var volumeCertificate in volumeCertificateRecords)
            {
               formattedResult.AppendTableRow(new TableRowFixedEqualWidth
               {
                  Values = new[] { volumeCertificate.PartialVolume, volumeCertificate.NominalValue, volumeCertificate.MeasuredValue, volumeCertificate.Uncertainty }
               });
            }
         }

         // Reads sequence_main_result[0] without a length check. A record with no main result
         // throws here, after all the equipment sections have already been appended.
         AddBuretteResultSectionToFormattedResult(formattedResult, testType, aquariusRecord.sequence_main_result[0].test_point);

         return formattedResult;
      }

      /// <summary>
      /// Coulometer generator calibration report: device information and titrator data from the
      /// record, multimeter serial and model from the caller, the multimeter accuracy table, then a
      /// ten-row current table when all five generator results are complete.
      /// </summary>
      public static FormattedResult GetCalibrateGeneratorInterfaceFormattedResult(
         string fullPath,
         string titratorSerialNumber,
         MultiMeterData multiMeterData)
      {
         var aquariusRecord = (LarsCoulGeneratorCalibrationRecord)PdkDbUtility.LoadPdkDb(fullPath).resources[0];
         var formattedResult = GetInitializedFormattedResultForRecord(aquariusRecord);

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DeviceInformation" });
         // Both the device serial and the software version come from the coul_board member.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:CoulometerBoardSerialNumber", Value = aquariusRecord.coul_board.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TestDate", Value = string.Format("{0} {1}", aquariusRecord.begin_date_time.ToShortDateString(), aquariusRecord.begin_date_time.ToString("HH:mm")) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = aquariusRecord.coul_board.sw_version });

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:TestEquipment" });
         // The titrator serial number comes from the record. The titratorSerialNumber argument is
         // not used in this report.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSerialNumber", Value = aquariusRecord.titrator.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TitratorSoftware", Value = aquariusRecord.titrator.sw_version });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // Only the multimeter serial and model are listed. This report has no certificate number
         // or calibration date lines, unlike the D-Sens report.
         var dmmRecord = multiMeterData.DigitalMultiMeterData.GetMultiMeterRecord();
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmSnr", Value = dmmRecord.SerialNumber });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DmmModel", Value = dmmRecord.Model });

         // DMM DC Voltage accuracy data
         var headerName = new List<string>();
         // Neither list starts with a blank cell and no caption is renamed, so the first property
         // caption is the first column of this table.
         var valueData = new List<string>();
         foreach (var property in multiMeterData.DCVoltageAccuracyData.Properties)
         {
            var singleProperty = property as CalibrationToolSingleStringProperty;
            if (singleProperty != null)
            {
               headerName.Add(singleProperty.PropertyNameKey);
               valueData.Add(singleProperty.NewValue);
            }
         }
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText() { Keys = headerName.ToArray() });
         // With no string properties, both the header and the row are empty arrays.
         formattedResult.AppendTableRow(new TableRowFixedEqualWidth() { Values = valueData.ToArray() });

         // empty line
         formattedResult.AppendParameter(new Record.Parameter() { Key = "" });

         // results
         if (aquariusRecord.sequence_main_result == null ||
             aquariusRecord.sequence_main_result.Length < 5 ||
             aquariusRecord.sequence_main_result[0].measured_values.Length < 10 ||
             aquariusRecord.sequence_main_result[1].measured_values.Length < 10 ||
             aquariusRecord.sequence_main_result[2].measured_values.Length < 10 ||
             aquariusRecord.sequence_main_result[3].measured_values.Length < 10 ||
             aquariusRecord.sequence_main_result[4].measured_values.Length < 10)
         {
            // Five results with ten values each are needed. Any shortfall leaves the report
            // without a results title or table. Results after the fifth and values after the tenth
            // are not shown.
            return formattedResult;
         }

         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Results" });

         // The header columns are the set currents 0 to 400 mA, one per generator result in index
         // order. sequence_main_result[0] fills the "0" column.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigTextWide
         {
            Keys = new[] { "Aquarius:SetCurrentMA", "0", "100", "200", "300", "400" }
         });

         // The blank first caption sits above the row-number column. The five DMM captions line up
         // with the five set currents above.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigTextWide
         {
            Keys = new[] { "", "Aquarius:ValueMeasuredDmmMA", "Aquarius:ValueMeasuredDmmMA", "Aquarius:ValueMeasuredDmmMA", "Aquarius:ValueMeasuredDmmMA", "Aquarius:ValueMeasuredDmmMA" }
         });

         // Row setPoint reads value setPoint from each of the five results. Example: the third
         // row, setPoint 2, shows measured_values[2] of results 0 to 4 under 0, 100, 200, 300 and
         // 400.
         for (var setPoint = 0; setPoint < 10; setPoint++)
         {
            // A new list per row gives each row exactly six cells: the row number and five
            // currents.
            var currentData = new List<string>();
            // Column one is a 1-based row number. The measured currents follow, one per generator.
            currentData.Add(string.Format("{0}", (setPoint + 1)));

            for (var generator = 0; generator < 5; generator++)
            {
               // string.Format with "{0}" formats the current using the current culture, so the
               // decimal separator follows the machine's settings.
               currentData.Add(string.Format("{0}", aquariusRecord.sequence_main_result[generator].measured_values[setPoint].measured_generator_current));
            }

            formattedResult.AppendTableRow(new TableRowFixedEqualWidth()
            {
               Values = currentData.ToArray()
            });
         }

         return formattedResult;
      }

      /// <summary>
      /// Appends the results part of a burette calibration: a title, a volume label, a two-column
      /// header and one row per test point. results must not be null, because its Length is read.
      /// </summary>
      private static void AddBuretteResultSectionToFormattedResult(
         FormattedResult formattedResult,
         AquariusTest testType,
         LarsBuretteCalibrationTestPoint[] results)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Results" });

         // The volume title stays empty for any test type outside the six burette calibrations,
         // which still yields a titled but empty parameter line.
         string titleResultVolume = string.Empty;
         // Each percentage covers both the series and the reference variant of the same volume.
         switch (testType)
         {
            case AquariusTest.CalibrateBurette10Percent:
            case AquariusTest.CalibrateReferenceBurette10Percent:
               titleResultVolume = "10%";
               break;

            case AquariusTest.CalibrateBurette50Percent:
            case AquariusTest.CalibrateReferenceBurette50Percent:
               titleResultVolume = "50%";
               break;

            case AquariusTest.CalibrateBurette100Percent:
            case AquariusTest.CalibrateReferenceBurette100Percent:
               titleResultVolume = "100%";
               break;
         }

         // The percentage text is used as the key of a KeyOnly parameter with no value. Example:
         // CalibrateBurette50Percent gives the key "50%".
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = titleResultVolume });

         // The weight column header depends on whether a series or a reference burette was
         // calibrated. For other test types it stays empty.
         string valueSeriesG = string.Empty;

         // The same six test types as above, grouped by kind of burette instead of by volume.
         switch (testType)
         {
            case AquariusTest.CalibrateBurette10Percent:
            case AquariusTest.CalibrateBurette50Percent:
            case AquariusTest.CalibrateBurette100Percent:
               valueSeriesG = "Aquarius:SeriesBuretteG";
               break;

            case AquariusTest.CalibrateReferenceBurette10Percent:
            case AquariusTest.CalibrateReferenceBurette50Percent:
            case AquariusTest.CalibrateReferenceBurette100Percent:
               valueSeriesG = "Aquarius:RefBuretteG";
               break;
         }

         // The first caption is blank, above the row-number column. The second is the weight
         // caption chosen above, which may be empty.
         formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText()
         {
            Keys = new[] { "", valueSeriesG }
         });

         // One row per test point, numbered from 1, showing the weighed value. An empty array
         // produces only the header.
         for (int i = 0; i < results.Length; i++)
         {
            // Example: three test points give rows "1", "2" and "3". Each weight is printed with
            // ToString in the current culture.
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
            {
               Values = new[] { string.Format("{0}", i + 1), results[i].weight.ToString() }
            });
         }
      }

      /// <summary>
      /// Appends the Micrometer section: connection, serial number and info.
      /// </summary>
      private static void AddMicrometerData(FormattedResult formattedResult, LarsMicrometer micrometer)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Micrometer" });
         // Only the connection is translated. Serial and info are written as stored.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Connection", Value = EnumToTranslatableKey.GetKey(micrometer.connection) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = micrometer.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Info", Value = micrometer.info });
      }

      /// <summary>
      /// Appends the D-Drive section: actor bus, connection, chip id and serial number.
      /// </summary>
      private static void AddDDriveData(FormattedResult formattedResult, LarsDDrive ddrive)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:DDrive" });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ActorBus", Value = ddrive.actor_bus });
         // Actor bus comes before the connection here. Only the connection is translated, while
         // actor bus, chip id and serial are raw strings.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Connection", Value = EnumToTranslatableKey.GetKey(ddrive.connection) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ChipId", Value = ddrive.chip_id });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = ddrive.snr });
      }

      /// <summary>
      /// Appends the Burette section. The reference flag and the port count are shown in raw
      /// ToString form.
      /// </summary>
      private static void AddBuretteData(FormattedResult formattedResult, LarsBurette burette)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Burette" });
         // Connection leads this section and is the only translated line. The volume is shown with
         // its own unit field.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Connection", Value = EnumToTranslatableKey.GetKey(burette.connection) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ChipId", Value = burette.chip_id });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = burette.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ReferenceBurette", Value = burette.reference_burette.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Volume", Value = GetMergedValueAndUnitString(burette.volume, burette.volume_unit) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:NumberOfPorts", Value = burette.number_of_ports.ToString() });
      }

      /// <summary>
      /// Appends the Sensor section. The sensor type is passed through without the empty-text
      /// fallback used in the sensor input table.
      /// </summary>
      private static void AddSensorData(FormattedResult formattedResult, LarsSensor sensor)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Sensor" });
         // All four sensor lines are KeyOnly, so the sensor input name and type appear exactly as
         // stored.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SensorInput", Value = sensor.sensor_input });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ChipId", Value = sensor.chip_id });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = sensor.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SensorType", Value = sensor.sensor_typ });
      }

      /// <summary>
      /// Appends the DVM section: connection, serial number, model and info.
      /// </summary>
      private static void AddDvmData(FormattedResult formattedResult, LarsDvm dvm)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Dvm" });
         // Connection is translated. Serial, model and info follow as stored text.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Connection", Value = EnumToTranslatableKey.GetKey(dvm.connection) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = dvm.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Model", Value = dvm.model });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:Info", Value = dvm.info });
      }

      /// <summary>
      /// Appends the coulometer board section, including board serial number, board revision and
      /// software version.
      /// </summary>
      private static void AddCoulBoardData(FormattedResult formattedResult, LarsCoulBoard coul_board)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:CoulometerBoard" });
         // snr and board_snr are separate fields, and both are listed. The generator calibration
         // report uses snr as the coulometer board serial.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Connection", Value = EnumToTranslatableKey.GetKey(coul_board.connection) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ChipId", Value = coul_board.chip_id });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ActorBus", Value = coul_board.actor_bus });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = coul_board.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:BoardSerialNumber", Value = coul_board.board_snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:BoardRevisionNumber", Value = coul_board.board_rev });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = coul_board.sw_version });
      }

      /// <summary>
      /// Appends the Titrator section: serial number, type info and software version.
      /// </summary>
      private static void AddTitratorData(FormattedResult formattedResult, LarsTitrator titrator)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Titrator" });
         // All three titrator values are stored strings, written without translation.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = titrator.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TypeInfo", Value = titrator.type_info });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SoftwareVersion", Value = titrator.sw_version });
      }

      /// <summary>
      /// Appends the service tool section: chip id, connection, serial number and type info.
      /// </summary>
      private static void AddServiceToolData(FormattedResult formattedResult, LarsServiceTool service_tool)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:ServiceTool" });
         // Chip id comes before the connection in this section, unlike most of the other equipment
         // sections, where the connection comes first.
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:ChipId", Value = service_tool.chip_id });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Connection", Value = EnumToTranslatableKey.GetKey(service_tool.connection) });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:SerialNumber", Value = service_tool.snr });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:TypeInfo", Value = service_tool.type_info });
      }

      /// <summary>
      /// Appends the backlight results in the order 100 %, 50 %, 0 %.
      /// </summary>
      private static void AddBacklightTestData(FormattedResult formattedResult, LarsBacklightTestRecord backlight)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:Backlight" });
         // Each brightness level is an enum result turned into a translation key.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Backlight100Percent", Value = EnumToTranslatableKey.GetKey(backlight.backlight_100) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Backlight50Percent", Value = EnumToTranslatableKey.GetKey(backlight.backlight_50) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Backlight0Percent", Value = EnumToTranslatableKey.GetKey(backlight.backlight_0) });
      }

      /// <summary>
      /// Appends the status light results for red, green and blue.
      /// </summary>
      private static void AddStatusLightTestData(FormattedResult formattedResult, LarsStatuslightTestRecord statusLight)
      {
         formattedResult.AppendTitle(new Title() { Key = "Aquarius:StatusLight" });
         // Each colour is an enum result turned into a translation key, listed in the order red,
         // green, blue.
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Red", Value = EnumToTranslatableKey.GetKey(statusLight.red) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Green", Value = EnumToTranslatableKey.GetKey(statusLight.green) });
         formattedResult.AppendParameter(new TranslatableParameter { Key = "Aquarius:Blue", Value = EnumToTranslatableKey.GetKey(statusLight.blue) });
      }

      /// <summary>
      /// Appends eight values under the given title key in a fixed order: the dac_adj offset and
      /// gain pairs, then adc offset and gain for ch0 and ch1. Each value is printed with ToString
      /// and no unit.
      /// </summary>
      private static void AddPolarizedSensorAdjustmentData(FormattedResult formattedResult, string titleKey, PolarizedDSensAdjustmentValues adjustmentValues)
      {
         formattedResult.AppendTitle(new Title() { Key = titleKey });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DacAdjOffsetIpol", Value = adjustmentValues.dac_adj_offset_ipol.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DacAdjGainIpolV", Value = adjustmentValues.dac_adj_gain_ipol_v.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DacAdjOffsetUpol", Value = adjustmentValues.dac_adj_offset_upol.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:DacAdjGainUpolV", Value = adjustmentValues.dac_adj_gain_upol_v.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:AdcOffsetCh0", Value = adjustmentValues.adc_offset_ch0.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:AdcGainCh0", Value = adjustmentValues.adc_gain_ch0.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:AdcOffsetCh1", Value = adjustmentValues.adc_offset_ch1.ToString() });
         formattedResult.AppendParameter(new TranslatableParameterKeyOnly { Key = "Aquarius:AdcGainCh1", Value = adjustmentValues.adc_gain_ch1.ToString() });
      }

      #region Helper methods

      /// <summary>
      /// Joins a value and its unit name with one space, for example 12.5 and a millimetre unit
      /// give "12.5 " plus the unit's display name. The number uses the current culture's
      /// formatting through string concatenation.
      /// </summary>
      public static string GetMergedValueAndUnitString(double value, PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.ECommonUnit unit)
      {
         // Concatenation calls the value's ToString with the current culture. Example: 12.5 under
         // a German culture gives "12,5 " followed by the unit name.
         return value + " " + GetEnumStringName(unit);
      }

      /// <summary>
      /// The decfloat overload uses the same concatenation, so the number's text comes from
      /// decfloat's own ToString.
      /// </summary>
      public static string GetMergedValueAndUnitString(decfloat value, ECommonUnit unit)
      {
         return value + " " + GetEnumStringName(unit);
      }

      /// <summary>
      /// The int overload has no fractional part, so the number's text has no decimal separator.
      /// </summary>
      public static string GetMergedValueAndUnitString(int value, ECommonUnit unit)
      {
         return value + " " + GetEnumStringName(unit);
      }

      /// <summary>
      /// Uses the enum's display name. If conversion throws, the plain enum member name is used. A
      /// non-string return would fail the cast, and that exception is also caught.
      /// </summary>
      public static string GetEnumStringName(Enum enumValue)
      {
         // A new converter per call, so no converter state is shared between calls.
         var converter = new EnumToDisplayAttributeConverter();
         try
         {
            // Invariant culture, so the name does not depend on the user's locale.
            return (string)converter.Convert(enumValue, enumValue.GetType(), "Name", global::System.Globalization.CultureInfo.InvariantCulture);
         }
         catch
         {
            // Catches any exception, including the cast failure. The fallback is the member name,
            // for example "eStatus_Passed" for that status value.
            return enumValue.ToString();
         }
      }

      /// <summary>
      /// Builds customer report tables from a stored result file. Test types without a case return
      /// an empty list. The table title is "&lt;id&gt; &lt;serial&gt;", which
      /// GetReportTableWithNaResult splits again later.
      /// </summary>
      public static List<ICustomerReportItem> GetTablesForReport(AquariusTest testType, string resultFullPath, IModuleData moduleData, IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         // Each case adds the tables returned by its builder, in the order that builder creates
         // them.
         var tables = new List<ICustomerReportItem>(); ;
         // Only measured tests have cases. Checklist tests go through the overload that takes
         // ISingleModuleChecklist, and types such as RinseBurette, PistonHomePositionAdjustment
         // and TerminalV2 fall through to an empty list.
         switch (testType)
         {
            case AquariusTest.Usb:
               {
                  tables.AddRange(GetReportTablesForUsbTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.EthernetInterface:
               {
                  tables.AddRange(GetReportTablesForEthernetTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.ActorBus:
               {
                  tables.AddRange(GetReportTablesForActorBusTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.SensorInput:
               {
                  tables.AddRange(GetReportTablesForSensorInputTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.InternalStirrer:
               {
                  tables.AddRange(GetReportTablesForStirrerTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.SensorCable:
            case AquariusTest.SensorCableAdditional:
               {
                  // testType is passed on because the cable builder picks a different default
                  // first row for the additional variant.
                  tables.AddRange(GetReportTablesForSensorCableTest(resultFullPath, moduleData, testType));
               }
               break;
            case AquariusTest.MovePiston:
               {
                  tables.AddRange(GetReportTablesForMovePistonTest(resultFullPath, moduleData));
               }
               break;
            // DDriveRfid and BuretteRfid read the same record type but write to different tables:
            // rows 3 and 4 of the D-Drive check, or row 1 of the burette check.
            case AquariusTest.DDriveRfid:
               {
                  tables.AddRange(GetReportTablesForDDriveRfidTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.PistonForce:
               {
                  // Only the PistonForce, PistonStroke and SensorFunctional builders take the tool
                  // list, which they use for their equipment tables.
                  tables.AddRange(GetReportTablesForPistonForceTest(resultFullPath, moduleData, functionalTestToolDataList));
               }
               break;
            case AquariusTest.PistonStroke:
               {
                  tables.AddRange(GetReportTablesForPistonStrokeTest(resultFullPath, moduleData, functionalTestToolDataList));
               }
               break;
            case AquariusTest.SensorCommunication:
               {
                  tables.AddRange(GetReportTablesForSensorCommunicationTest(resultFullPath, moduleData));
               }
               break;
            case AquariusTest.SensorFunctional:
               {
                  tables.AddRange(GetReportTablesForSensorFunctionalTest(resultFullPath, moduleData, functionalTestToolDataList));
               }
               break;
            case AquariusTest.BuretteRfid:
               {
                  tables.AddRange(GetReportTablesForBuretteRfidTest(resultFullPath, moduleData));
               }
               break;
         }
         // An unmatched test type arrives here with an empty list, never null.
         return tables;

      }

      /// <summary>
      /// Splits USB results over two tables whose titles use the module serial: the terminal table
      /// for the USB-C port, and the main board interface table for all other ports.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForUsbTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsUsbRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         // Both tables are always added, even if a port list fills only one of them.
         var evaTerminalTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaTerminalTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaTerminalTests"));
         // Both tables are created before the loop, so a table that gets no rows is still returned
         // with its title and columns.
         var evaMainBoardInterfaceTestsTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaMainBoardInterfaceTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaMainBoardInterfaceTests"));

         // Results are written in record order. Two results with the same port name both write
         // rows with the same numbers.
         for (var i = 0; i < result.sequence_main_result.Length; i++)
         {
            var res = result.sequence_main_result[i];
            // The port name is compared exactly and is case-sensitive. Only the literal "USB-C"
            // counts as the terminal's port; every other name is routed to the main board table.
            bool isOtg = res.usb_port == "USB-C";
            // Row numbers pair up per port. The USB-C port goes to the terminal table at rows 4
            // and 5. USB1 goes to the main board table at rows 1 and 2. Any other port name goes
            // to rows 3 and 4 of that table. These numbers match the placeholder rows in
            // GetEvaTerminalTestsNaTable and GetEvaMainBoardInterfaceTestsNaTable, so a real
            // result lands on the same row number as the placeholder it replaces.
            int idx = (isOtg ? 4 : (res.usb_port == "USB1" ? 1 : 3));

            // Each port writes two rows: detection at idx and communication at idx + 1. For USB1
            // that gives rows 1 and 2.
            TableBuilder.addDataRowToTable((Table)(isOtg ? evaTerminalTable : evaMainBoardInterfaceTestsTable), idx.ToString(), "", string.Format("{0}: {1}", res.usb_port, AquariusText.UsbDeviceSuccessfullyDetected), GetEnumStringName(res.detection));
            // The communication row is idx + 1. For the USB-C port that is row 5, the last
            // terminal placeholder row. For another port name it is row 4.
            TableBuilder.addDataRowToTable((Table)(isOtg ? evaTerminalTable : evaMainBoardInterfaceTestsTable), (idx + 1).ToString(), "", string.Format("{0}: {1}", res.usb_port, AquariusText.UsbDeviceFunctionsWithoutErrors), GetEnumStringName(res.communication));
         }

         // The terminal table comes before the main board table in the returned list.
         tables.Add(evaTerminalTable);
         tables.Add(evaMainBoardInterfaceTestsTable);

         return tables;

      }

      /// <summary>
      /// Only overall_status is read from the Ethernet record, and it becomes the result of row 5.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForEthernetTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsEthernetRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         // A new main board table that holds only row 5. The USB and actor bus builders create
         // their own tables with the same title.
         var evaMainBoardInterfaceTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaMainBoardInterfaceTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaMainBoardInterfaceTests"));
         // Row 5 matches the Ethernet placeholder row in GetEvaMainBoardInterfaceTestsNaTable.
         TableBuilder.addDataRowToTable((Table)evaMainBoardInterfaceTable, "5", "", AquariusText.EthernetCommunicationFunctionsWithoutError, GetEnumStringName(result.overall_status));

         tables.Add(evaMainBoardInterfaceTable);
         return tables;
      }

      /// <summary>
      /// Writes only row 6 of the main board table, from the first actor bus result's detection.
      /// The chip id, serial and type shown in the formatted view are not used here.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForActorBusTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsActorBusComRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var evaMainBoardInterfaceTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaMainBoardInterfaceTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaMainBoardInterfaceTests"));
         // Only the first actor bus result is reported. This throws if the sequence is empty.
         TableBuilder.addDataRowToTable((Table)evaMainBoardInterfaceTable, "6", "", AquariusText.ActorBusSuccessfullyDetected, GetEnumStringName(result.sequence_main_result[0].detection));

         tables.Add(evaMainBoardInterfaceTable);
         return tables;
      }

      private static List<ICustomerReportItem> GetReportTablesForSensorInputTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();
         var result = (LarsSensorInputComRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var evaDeviceBoardInterfaceTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaDeviceBoardInterfaceTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaDeviceBoardInterfaceTests"));
         // The board table is added before its rows are written, so it stays first in the list,
         // ahead of the tester tables created in the loop.
         tables.Add(evaDeviceBoardInterfaceTable);

         for (var i = 0; i < result.sequence_main_result.Length; i++)
         {
            var res = result.sequence_main_result[i];
            // The "DB/" prefix is removed so row labels read like the placeholder rows ("SENS1:
            // ...").
            string row = res.sensor_input.Replace("DB/", "");

            // Each sensor input takes two consecutive row numbers: the first result uses rows 1
            // and 2, the second uses rows 3 and 4, and so on. This follows the order of
            // sequence_main_result, not the input name. It matches the SENS1/SENS2 placeholder
            // rows only while results are stored in input order.
            int idx = i * 2 + 1;
            TableBuilder.addDataRowToTable((Table)evaDeviceBoardInterfaceTable, idx.ToString(), "", string.Format("{0}: {1}", row, AquariusText.SensorSuccessfullyDetected), GetEnumStringName(res.detection));
            TableBuilder.addDataRowToTable((Table)evaDeviceBoardInterfaceTable, (idx + 1).ToString(), "", string.Format("{0}: {1}", row, AquariusText.SensorSignalIntegrityTestSuccessful), GetEnumStringName(res.signal_check));

            // A separate tester table is added for every sensor result, titled with that result's
            // serial number. Two results therefore add two tester tables after the shared board
            // table.
            var sensorInterfaceTesterTable = TableBuilder.createTable(string.Format("{0} {1}", "SensorInterfaceTester", res.snr), "", "", "");
            // The tester table rows have empty row numbers and empty second cells, so they read as
            // label and value pairs.
            TableBuilder.addDataRowToTable((Table)sensorInterfaceTesterTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.SensorInterfaceTester);
            TableBuilder.addDataRowToTable((Table)sensorInterfaceTesterTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), res.snr);
            tables.Add(sensorInterfaceTesterTable);
         }

         return tables;
      }

      /// <summary>
      /// Only the three speed results are reported. The solvent and direction values shown in the
      /// formatted view are not part of the customer table.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForStirrerTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsIntStirrerRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         // Rows 1 to 3 hold the three stirring speeds, matching the placeholder rows.
         var evaInternalStirrerTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaInternalStirrerTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaInternalStirrerTests"));
         TableBuilder.addDataRowToTable((Table)evaInternalStirrerTable, "1", "", AquariusText.StirringSpeedOnePercentFunctionsProperly, GetEnumStringName(result.speed_1));
         TableBuilder.addDataRowToTable((Table)evaInternalStirrerTable, "2", "", AquariusText.StirringSpeedThirtyPercentFunctionsProperly, GetEnumStringName(result.speed_30));
         TableBuilder.addDataRowToTable((Table)evaInternalStirrerTable, "3", "", AquariusText.StirringSpeedOneHundredPercentFunctionsProperly, GetEnumStringName(result.speed_100));

         tables.Add(evaInternalStirrerTable);
         return tables;
      }

      /// <summary>
      /// Builds the sensor cable table with one detection and signal pair, and a tester table
      /// titled with the cable result's serial.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForSensorCableTest(string resultFullPath, IModuleData moduleData, AquariusTest testType)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsSensorCableFunctionalTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var evaSensorCableTestsTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaSensorCableTests", moduleData.SerialNumber), "", GetReportTableColumns("EvaSensorCableTests"));

         // sensorInput starts as the raw stored name and is replaced only when a number is found
         // after "Sensor".
         string sensorInput = result.sensor_input;
         // The input number is the text after the first "Sensor" in sensor_input. For example,
         // "DB/Sensor2" gives "2". If "Sensor" is missing, the number is empty, the parse below
         // fails, and the default row and the raw input name are kept.
         var idx = sensorInput.IndexOf("Sensor", StringComparison.Ordinal);
         // Substring keeps everything after the match. Example: "DB/Sensor12" gives "12", and a
         // name ending in "Sensor" gives an empty string.
         var sensorInputNumber = idx < 0 ? "" : sensorInput.Substring(idx + "Sensor".Length);

         // Default first row when the input number can't be parsed. The additional cable test
         // starts at row 3 and the standard one at row 1, so the two pairs don't overlap.
         var tableRow = testType == AquariusTest.SensorCableAdditional ? 3 : 1;

         int sensorInputNumberInt;
         // Only a purely numeric suffix is accepted. "2" parses, but "2a" or an empty string
         // leaves both the label and the default row unchanged.
         if (int.TryParse(sensorInputNumber, out sensorInputNumberInt))
         {
            // The label is rebuilt in the "DB/SENS<n>" form that the placeholder table in
            // GetEvaSensorCableTestsNaTable uses.
            sensorInput = string.Format("DB/SENS{0}", sensorInputNumberInt);
            // The unary plus has no effect: the parsed input number itself becomes the first row.
            // Input 2 gives rows 2 and 3.
            tableRow = +sensorInputNumberInt;
         }
         // Communication status goes on tableRow and signal check on the next row, the same
         // pairing used by the placeholder rows.
         TableBuilder.addDataRowToTable((Table)evaSensorCableTestsTable, tableRow.ToString(), "", string.Format("{0}: {1}", sensorInput, AquariusText.SensorSuccessfullyDetected), GetEnumStringName(result.communication_status));
         TableBuilder.addDataRowToTable((Table)evaSensorCableTestsTable, (tableRow + 1).ToString(), "", string.Format("{0}: {1}", sensorInput, AquariusText.SensorSignalIntegrityTestSuccessful), GetEnumStringName(result.signal_check_status));
         tables.Add(evaSensorCableTestsTable);

         // The tester table title uses result.snr from the record, not the module serial used for
         // the cable table.
         var sensorInterfaceTesterTable = TableBuilder.createTable(string.Format("{0} {1}", "SensorInterfaceTester", result.snr), "", "", "");
         TableBuilder.addDataRowToTable((Table)sensorInterfaceTesterTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.SensorInterfaceTester);
         TableBuilder.addDataRowToTable((Table)sensorInterfaceTesterTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), result.snr);
         tables.Add(sensorInterfaceTesterTable);

         return tables;
      }

      private static List<ICustomerReportItem> GetReportTablesForMovePistonTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsDDrivePusherPositionMovementRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         // Only row 1 is written here. The other D-Drive check rows come from other builders or
         // from the placeholder table.
         var evaDDriveCheckTable = TableBuilder.createTable(string.Format("{0} {1}", "DDriveCheck", moduleData.SerialNumber), "", GetReportTableColumns("DDriveCheck"));

         // Row 1 of the D-Drive check comes from the overall status of the move piston test.
         TableBuilder.addDataRowToTable((Table)evaDDriveCheckTable, "1", "", AquariusText.BuretteDriveSuccessfullyDetected, GetEnumStringName(result.overall_status));

         tables.Add(evaDDriveCheckTable);
         return tables;
      }

      /// <summary>
      /// Reports the burette RFID record into the D-Drive check, as rows 3 and 4.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForDDriveRfidTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsDDriveBuretteRfidTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var evaDDriveCheckTable = TableBuilder.createTable(string.Format("{0} {1}", "DDriveCheck", moduleData.SerialNumber), "", GetReportTableColumns("DDriveCheck"));
         // Both rows take the same overall status. One record result is reported for the lock
         // mechanism and for RFID detection.
         TableBuilder.addDataRowToTable((Table)evaDDriveCheckTable, "3", "", AquariusText.BuretteLockMechanismWorks, GetEnumStringName(result.overall_status));
         TableBuilder.addDataRowToTable((Table)evaDDriveCheckTable, "4", "", AquariusText.RfidReaderSuccessfullyDetectsBurette, GetEnumStringName(result.overall_status));

         tables.Add(evaDDriveCheckTable);
         return tables;
      }

      /// <summary>
      /// Two tables: row 5 of the D-Drive check from the overall status, then a force tool
      /// equipment table.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForPistonForceTest(string resultFullPath, IModuleData moduleData, IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsDDrivePistonForceTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var evaDDriveCheckTable = TableBuilder.createTable(string.Format("{0} {1}", "DDriveCheck", moduleData.SerialNumber), "", GetReportTableColumns("DDriveCheck"));
         TableBuilder.addDataRowToTable((Table)evaDDriveCheckTable, "5", "", AquariusText.PistonForceTestSuccessful, GetEnumStringName(result.overall_status));

         tables.Add(evaDDriveCheckTable);

         // Without tool data, the serial number is left empty. The table is still added, with a
         // title that ends in a space.
         string forceTestTool = string.Empty;
         if (functionalTestToolDataList != null)
         {
            // Only PistonForceTool is read from the tool record.
            forceTestTool = functionalTestToolDataList.GetFunctionalTestToolDataInputRecord().PistonForceTool;
         }

         // Title "ForceTestTool <serial>". The serial row below repeats the same value.
         var forceTestToolTable = TableBuilder.createTable(string.Format("{0} {1}", "ForceTestTool", forceTestTool), "", "", "");
         TableBuilder.addDataRowToTable((Table)forceTestToolTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.ForceTestTool);
         TableBuilder.addDataRowToTable((Table)forceTestToolTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), forceTestTool);
         tables.Add(forceTestToolTable);

         return tables;
      }

      /// <summary>
      /// A stroke table with one row per stored result, then a micrometer equipment table.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForPistonStrokeTest(string resultFullPath, IModuleData moduleData, IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsDDrivePistonStrokeTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var evaDDrivePistonStrokeTable = TableBuilder.createTable(string.Format("{0} {1}", "DDrivePistonStroke", moduleData.SerialNumber), "", GetReportTableColumns("DDrivePistonStroke"));
         // Maps each stored result title to its report text. A title other than these two exact
         // strings throws KeyNotFoundException on lookup.
         var stampMapping = new Dictionary<string, string>() { { "Position 100%", AquariusText.PistonStrokeTest100Percent }, { "Position 0%", AquariusText.PistonStrokeTest0Percent } };
         // Example: results titled "Position 100%" then "Position 0%" give row 1 with the 100 %
         // text and row 2 with the 0 % text. In the reverse storage order, the row numbers swap
         // with them.
         for (var i = 0; i < result.sequence_main_result.Length; i++)
         {
            var res = result.sequence_main_result[i];
            // Every row shows the overall test status, not a per-row status. The column order here
            // is lower limit then upper limit, which follows the report table columns and differs
            // from the order in GetPistonStrokeTestFormattedResult.
            TableBuilder.addDataRowToTable((Table)evaDDrivePistonStrokeTable,
               string.Format("{0}", i + 1), stampMapping[res.title], GetMergedValueAndUnitString(res.position, res.position_unit),
               GetMergedValueAndUnitString(res.lower_limit, res.lower_limit_unit), GetMergedValueAndUnitString(res.upper_limit, res.upper_limit_unit),
               GetEnumStringName(result.overall_status));
         }
         tables.Add(evaDDrivePistonStrokeTable);

         // As with the force tool, both values stay empty when no tool list is supplied, but the
         // micrometer table is still added.
         string micrometer = string.Empty;
         string name = string.Empty;
         if (functionalTestToolDataList != null)
         {
            // The tool record is fetched once, and both micrometer values are read from it.
            var record = functionalTestToolDataList.GetFunctionalTestToolDataInputRecord();
            micrometer = record.Micrometer;
            name = record.MicrometerName;
         }

         // Title "Micrometer <serial>". With no tool list, the serial part is empty.
         var micrometerTable = TableBuilder.createTable(string.Format("{0} {1}", "Micrometer", micrometer), "", "", "");
         TableBuilder.addDataRowToTable((Table)micrometerTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.Micrometer);
         TableBuilder.addDataRowToTable((Table)micrometerTable, "", "", string.Format("{0}:", AquariusText.Name), name);
         TableBuilder.addDataRowToTable((Table)micrometerTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), micrometer);
         tables.Add(micrometerTable);

         return tables;
      }

      /// <summary>
      /// Reports the detection and data integrity statuses. No equipment table is added for this
      /// test.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForSensorCommunicationTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsDSensCommunicationTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         // Detection goes in row 1 and data integrity in row 2, matching the placeholder table.
         var dSensSensorCommunicationTestTable = TableBuilder.createTable(string.Format("{0} {1}", "DSensSensorCommunicationTest", moduleData.SerialNumber), "", GetReportTableColumns("DSensSensorCommunicationTest"));
         TableBuilder.addDataRowToTable((Table)dSensSensorCommunicationTestTable, "1", "", AquariusText.SensorSuccessfullyDetected, GetEnumStringName(result.detection_status));
         TableBuilder.addDataRowToTable((Table)dSensSensorCommunicationTestTable, "2", "", AquariusText.SensorDataIntegrityTestSuccessful, GetEnumStringName(result.data_integrity_status));

         tables.Add(dSensSensorCommunicationTestTable);

         return tables;
      }

      /// <summary>
      /// Four status rows from the record, then a digital multimeter equipment table.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForSensorFunctionalTest(string resultFullPath, IModuleData moduleData, IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsPolarizedDSensFunctionalTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var dSensPolarizedSensorFunctionalTestTable = TableBuilder.createTable(string.Format("{0} {1}", "DSensPolarizedSensorFunctionalTest", moduleData.SerialNumber), "", GetReportTableColumns("DSensPolarizedSensorFunctionalTest"));
         // Rows 1 to 4 cover the Upol polarization gain and offset, then the measurement gain and
         // offset.
         TableBuilder.addDataRowToTable((Table)dSensPolarizedSensorFunctionalTestTable, "1", "", AquariusText.UpolPolarizationGainFunctionsProperly, GetEnumStringName(result.dvm_value_upol_diff_status));
         TableBuilder.addDataRowToTable((Table)dSensPolarizedSensorFunctionalTestTable, "2", "", AquariusText.UpolPolarizationOffsetFunctionsProperly, GetEnumStringName(result.dvm_value_upol_zero_status));
         TableBuilder.addDataRowToTable((Table)dSensPolarizedSensorFunctionalTestTable, "3", "", AquariusText.UpolMeasurementGainFunctionsProperly, GetEnumStringName(result.adc_value_upol_diff_status));
         TableBuilder.addDataRowToTable((Table)dSensPolarizedSensorFunctionalTestTable, "4", "", AquariusText.UpolMeasurementOffsetFunctionsProperly, GetEnumStringName(result.adc_value_upol_zero_status));

         tables.Add(dSensPolarizedSensorFunctionalTestTable);

         // With no tool list, the multimeter table is still added with empty name and serial
         // number.
         string digitMulti = string.Empty;
         string name = string.Empty;

         if (functionalTestToolDataList != null)
         {
            var record = functionalTestToolDataList.GetFunctionalTestToolDataInputRecord();
            digitMulti = record.DigitalMultimeter;
            name = record.DigitalMultimeterName;
         }

         // The title and the serial row both use DigitalMultimeter. The name row uses
         // DigitalMultimeterName.
         var dmTable = TableBuilder.createTable(string.Format("{0} {1}", "DigitalMultimeter", digitMulti), "", "", "");
         TableBuilder.addDataRowToTable((Table)dmTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.DigitalMultimeter);
         TableBuilder.addDataRowToTable((Table)dmTable, "", "", string.Format("{0}:", AquariusText.Name), name);
         TableBuilder.addDataRowToTable((Table)dmTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), digitMulti);
         tables.Add(dmTable);

         return tables;
      }

      /// <summary>
      /// Reads the same record type as the D-Drive RFID builder, but writes to the burette check
      /// table.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForBuretteRfidTest(string resultFullPath, IModuleData moduleData)
      {
         var tables = new List<ICustomerReportItem>();

         var result = (LarsDDriveBuretteRfidTestRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0];

         var dBuretteCheckTable = TableBuilder.createTable(string.Format("{0} {1}", "DBuretteCheck", moduleData.SerialNumber), "", GetReportTableColumns("DBuretteCheck"));
         // Row 1 of the burette check comes from the overall RFID test status. Rows 2 and 3 come
         // from the checklist.
         TableBuilder.addDataRowToTable((Table)dBuretteCheckTable, "1", "", AquariusText.BuretteSuccessfullyDetected, GetEnumStringName(result.overall_status));

         tables.Add(dBuretteCheckTable);
         return tables;
      }

      /// <summary>
      /// Checklist-based tests. Test types other than these four return an empty list.
      /// </summary>
      public static List<ICustomerReportItem> GetTablesForReport(AquariusTest testType, ISingleModuleChecklist checklistList)
      {
         var tables = new List<ICustomerReportItem>();

         // Types not listed here return an empty list, and the checklist is not read for them.
         switch (testType)
         {
            case AquariusTest.Terminal:
               {
                  tables.AddRange(GetReportTablesForTerminalTest(checklistList));
               }
               break;

            case AquariusTest.DDriveFunctionalTest:
               {
                  tables.AddRange(GetReportTablesForDDriveFunctionalTest(checklistList));
               }
               break;

            case AquariusTest.BuretteFunctionalTest:
               {
                  tables.AddRange(GetReportTablesForBuretteFunctionalTest(checklistList));
               }
               break;

            case AquariusTest.DPump:
               {
                  tables.AddRange(GetReportTablesForDPumpTest(checklistList));
               }
               break;
         }

         return tables;
      }

      /// <summary>
      /// Fills rows 1 to 3 of the terminal table from checklist items. The two lookups share the
      /// same keys: one gives the row text and the other the row number. A key added to only one of
      /// them makes the row lookup throw KeyNotFoundException.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForTerminalTest(ISingleModuleChecklist checklist)
      {
         var tables = new List<ICustomerReportItem>();

         var retLookup = new Dictionary<string, string>()
                                 {
                                    {"TouchFunctionalityWorks", AquariusText.TouchFunctionalityWorksProperly},
                                    {"DisplayWorksWithoutErrors", AquariusText.DisplayWorksWithoutErrors},
                                    {"StatusLightWorks", AquariusText.StatusLightFunctionsProperly}
                                 };
         var retRowLookup = new Dictionary<string, string>()
                                 {
                                    { "TouchFunctionalityWorks", "1"},
                                    { "DisplayWorksWithoutErrors", "2"},
                                    { "StatusLightWorks", "3"}
                                 };

         // The title uses the checklist's module serial and has the same id as the terminal table
         // written by the USB builder.
         var evaTerminalTestsTable = TableBuilder.createTable(string.Format("{0} {1}", "EvaTerminalTests", checklist.ModuleData.SerialNumber), "", GetReportTableColumns("EvaTerminalTests"));
         // Contains is an ordinal, case-sensitive match, so an identifier that embeds
         // "TouchFunctionalityWorks" matches, while a lower-case spelling of the same words does
         // not.
         foreach (IChecklistItem item in checklist.Checklist)
         {
            // A checklist item matches a key when its identifier contains the key as a substring,
            // using the first match in dictionary order. Items with no match are skipped, so no
            // row is written for them.
            var key = retLookup.Keys.FirstOrDefault(x => item.Identifier.Contains(x));
            if (key != null)
            {
               // The first checked option gives the result. With nothing checked, N/A is shown.
               var chosenOption = item.Options.FirstOrDefault(option => option.IsChecked);
               // The row number comes from the second lookup, so rows 1 to 3 line up with the
               // terminal placeholder rows.
               TableBuilder.addDataRowToTable((Table)evaTerminalTestsTable, retRowLookup[key], "", retLookup[key], chosenOption == null ? Text.NA : chosenOption.Name);
            }
         }

         tables.Add(evaTerminalTestsTable);

         return tables;
      }

      /// <summary>
      /// Same pattern as the terminal checklist with a single key. Only items whose identifier
      /// contains NoExcessiveNoise produce a row.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForDDriveFunctionalTest(ISingleModuleChecklist checklist)
      {
         var tables = new List<ICustomerReportItem>();

         var retLookup = new Dictionary<string, string>()
                                 {
                                    {"NoExcessiveNoise", AquariusText.NoExcessiveNoise}
                                 };
         var retRowLookup = new Dictionary<string, string>()
                                 {
                                    { "NoExcessiveNoise", "2"}
                                 };

         var dDriveCheck = TableBuilder.createTable(string.Format("{0} {1}", "DDriveCheck", checklist.ModuleData.SerialNumber), "", GetReportTableColumns("DDriveCheck"));
         foreach (IChecklistItem item in checklist.Checklist)
         {
            var key = retLookup.Keys.FirstOrDefault(x => item.Identifier.Contains(x));
            if (key != null)
            {
               // The option's Name string is written as the result. No mapping to Passed or Failed
               // happens in this method.
               var chosenOption = item.Options.FirstOrDefault(option => option.IsChecked);
               // Row 2 of the D-Drive check. Rows 1, 3, 4 and 5 come from the measured tests.
               TableBuilder.addDataRowToTable((Table)dDriveCheck, retRowLookup[key], "", retLookup[key], chosenOption == null ? Text.NA : chosenOption.Name);
            }
         }

         tables.Add(dDriveCheck);

         return tables;
      }

      /// <summary>
      /// Two keys, for rows 2 and 3. An item that matches neither is skipped.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForBuretteFunctionalTest(ISingleModuleChecklist checklist)
      {
         var tables = new List<ICustomerReportItem>();

         var retLookup = new Dictionary<string, string>()
                                 {
                                    {"LeakageTestSuccessful", AquariusText.LeakageTestSuccessfulRowTitle},
                                    {"ValveTestSuccessful", AquariusText.ValveTestSuccessfulRowTitle}
                                 };
         var retRowLookup = new Dictionary<string, string>()
                                 {
                                    {"LeakageTestSuccessful", "2"},
                                    {"ValveTestSuccessful", "3"}
                                 };

         var dBuretteCheck = TableBuilder.createTable(string.Format("{0} {1}", "DBuretteCheck", checklist.ModuleData.SerialNumber), "", GetReportTableColumns("DBuretteCheck"));
         foreach (IChecklistItem item in checklist.Checklist)
         {
            var key = retLookup.Keys.FirstOrDefault(x => item.Identifier.Contains(x));
            if (key != null)
            {
               var chosenOption = item.Options.FirstOrDefault(option => option.IsChecked);
               // Rows 2 and 3 of the burette check. Row 1 comes from the RFID test.
               TableBuilder.addDataRowToTable((Table)dBuretteCheck, retRowLookup[key], "", retLookup[key], chosenOption == null ? Text.NA : chosenOption.Name);
            }
         }

         tables.Add(dBuretteCheck);

         return tables;
      }

      /// <summary>
      /// A single key gives row 2 of the pump check. Row 1 lives in the separate table built by
      /// CreateTableForDPumpDetection.
      /// </summary>
      private static List<ICustomerReportItem> GetReportTablesForDPumpTest(ISingleModuleChecklist checklist)
      {
         var tables = new List<ICustomerReportItem>();

         var retLookup = new Dictionary<string, string>()
                                 {
                                    {"FillAndDrainTestSuccessful", AquariusText.FillAndDrainTestSuccessful}
                                 };
         var retRowLookup = new Dictionary<string, string>()
                                 {
                                    {"FillAndDrainTestSuccessful", "2"}
                                 };

         // Title "DPumpCheck <serial>", the same form that CreateTableForDPumpDetection uses.
         var dPumpCheck = TableBuilder.createTable(string.Format("{0} {1}", "DPumpCheck", checklist.ModuleData.SerialNumber), "", GetReportTableColumns("DPumpCheck"));
         foreach (IChecklistItem item in checklist.Checklist)
         {
            var key = retLookup.Keys.FirstOrDefault(x => item.Identifier.Contains(x));
            if (key != null)
            {
               var chosenOption = item.Options.FirstOrDefault(option => option.IsChecked);
               // Row 2 of the pump check. Row 1 comes from CreateTableForDPumpDetection.
               TableBuilder.addDataRowToTable((Table)dPumpCheck, retRowLookup[key], "", retLookup[key], chosenOption == null ? Text.NA : chosenOption.Name);
            }
         }

         tables.Add(dPumpCheck);

         return tables;
      }

      /// <summary>
      /// Equipment tables for tests whose tools are not already listed by GetTablesForReport.
      /// </summary>
      public static List<ICustomerReportItem> GetTestEquipmentTablesForReport(AquariusTest testType, IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         // With no tool data, no equipment tables are returned for any test type.
         if (functionalTestToolDataList == null)
         {
            return tables;
         }

         // Only three test types get extra equipment tables here. PistonStroke and
         // SensorFunctional also get an equipment table from GetTablesForReport, so each of them
         // ends up with two.
         switch (testType)
         {
            case AquariusTest.PistonStroke:
               {
                  tables.AddRange(GetTestEquipmentTableForMicrometerAdapter(functionalTestToolDataList));
               }
               break;
            case AquariusTest.PistonHomePositionAdjustment:
               {
                  tables.AddRange(GetTestEquipmentTableForHomePositionTool(functionalTestToolDataList));
               }
               break;
            case AquariusTest.SensorFunctional:
               {
                  tables.AddRange(GetTestEquipmentTableForResistorAdapterBox(functionalTestToolDataList));
               }
               break;
         }

         return tables;
      }

      private static List<ICustomerReportItem> GetTestEquipmentTableForMicrometerAdapter(IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         // Already checked by the caller, but this keeps the method usable on its own and returns
         // an empty list for null.
         if (functionalTestToolDataList != null)
         {
            var record = functionalTestToolDataList.GetFunctionalTestToolDataInputRecord();
            // The table title ends with the adapter serial number, and the same number is repeated
            // in the serial row.
            var micrometerAdapterTable = TableBuilder.createTable(string.Format("{0} {1}", "MicrometerAdapter", record.MicrometerAdapter), "", "", "");
            TableBuilder.addDataRowToTable((Table)micrometerAdapterTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.MicrometerAdapter);
            TableBuilder.addDataRowToTable((Table)micrometerAdapterTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), record.MicrometerAdapter);
            tables.Add(micrometerAdapterTable);
         }

         return tables;
      }

      /// <summary>
      /// Same structure as the micrometer adapter table. The title and the serial row both use
      /// HomePositionAdjustmentTool.
      /// </summary>
      private static List<ICustomerReportItem> GetTestEquipmentTableForHomePositionTool(IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         if (functionalTestToolDataList != null)
         {
            var record = functionalTestToolDataList.GetFunctionalTestToolDataInputRecord();
            var adjustmentToolTable = TableBuilder.createTable(string.Format("{0} {1}", "HomePositionTool", record.HomePositionAdjustmentTool), "", "", "");
            TableBuilder.addDataRowToTable((Table)adjustmentToolTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.HomePositionTool);
            TableBuilder.addDataRowToTable((Table)adjustmentToolTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), record.HomePositionAdjustmentTool);
            tables.Add(adjustmentToolTable);
         }

         return tables;
      }

      /// <summary>
      /// Same structure as the other equipment tables. The title and the serial row both use
      /// ResistorAdapterBox.
      /// </summary>
      private static List<ICustomerReportItem> GetTestEquipmentTableForResistorAdapterBox(IFunctionalTestToolsDataList functionalTestToolDataList)
      {
         var tables = new List<ICustomerReportItem>();

         if (functionalTestToolDataList != null)
         {
            var record = functionalTestToolDataList.GetFunctionalTestToolDataInputRecord();
            var resistorAdapterBoxTable = TableBuilder.createTable(string.Format("{0} {1}", "ResistorAdapterBox", record.ResistorAdapterBox), "", "", "");
            // The equipment type text is fixed to the 10 kOhm resistor adapter box.
            TableBuilder.addDataRowToTable((Table)resistorAdapterBoxTable, "", "", string.Format("{0}:", AquariusText.TestEquipmentType), AquariusText.ResistorAdapterBox10kOhm);
            TableBuilder.addDataRowToTable((Table)resistorAdapterBoxTable, "", "", string.Format("{0}:", AquariusText.SerialNumber), record.ResistorAdapterBox);
            tables.Add(resistorAdapterBoxTable);
         }

         return tables;
      }

      /// <summary>
      /// Builds a pump check table that holds only row 1, titled with the pump module's serial. The
      /// result is a fixed Passed or Failed text rather than an enum display name.
      /// </summary>
      public static ICustomerReportItem CreateTableForDPumpDetection(IModuleData dPump, bool isDetected)
      {
         var dPumpTable = TableBuilder.createTable(string.Format("{0} {1}", "DPumpCheck", dPump.SerialNumber), "", GetReportTableColumns("DPumpCheck"));
         // Row 1 of the pump check, from the detection flag only: true gives Passed, false gives
         // Failed.
         TableBuilder.addDataRowToTable((Table)dPumpTable, "1", "", AquariusText.SolventPumpSuccessfullyDetected, isDetected ? AquariusText.Passed : AquariusText.Failed);

         return dPumpTable;
      }

      #region Table definitions

      /// <summary>
      /// Column captions per table id. An unknown id returns an empty list rather than null, so
      /// callers still get a table with no column captions.
      /// </summary>
      public static List<string> GetReportTableColumns(string tableId)
      {
         // The switch is an exact, case-sensitive string match on the id used in table titles. A
         // misspelled id falls through to the empty list.
         switch (tableId)
         {
            case "EvaTerminalTests":
               {
                  return new List<string>()
                                      {
                                          AquariusText.TerminalTests,
                                          AquariusText.Result
                                      };
               }
            case "EvaMainBoardInterfaceTests":
               {
                  return new List<string>()
                                      {
                                          AquariusText.MainBoardInterfaceTests,
                                          AquariusText.Result
                                      };
               }
            case "EvaDeviceBoardInterfaceTests":
               {
                  return new List<string>()
                                      {
                                          AquariusText.DeviceBoardInterfaceTests,
                                          AquariusText.Result
                                      };
               }
            case "EvaInternalStirrerTests":
               {
                  return new List<string>()
                                      {
                                          AquariusText.InternalStirrerTests,
                                          AquariusText.Result
                                      };
               }
            case "EvaSensorCableTests":
               {
                  return new List<string>()
                                      {
                                          AquariusText.SensorCableTests,
                                          AquariusText.Result
                                      };
               }
            // The three check tables share the same two captions.
            case "DDriveCheck":
            case "DBuretteCheck":
            case "DPumpCheck":
               {
                  return new List<string>()
                                      {
                                          AquariusText.Check,
                                          AquariusText.Result
                                      };
               }
            // The piston stroke table has no leading test-name column. Rows carry the label as a
            // separate value instead.
            case "DDrivePistonStroke":
               {
                  return new List<string>()
                                      {
                                         AquariusText.Result,
                                         AquariusText.LowerLimit,
                                         AquariusText.UpperLimit,
                                         AquariusText.Status
                                      };
               }
            case "DSensSensorCommunicationTest":
               {
                  return new List<string>()
                                      {
                                          AquariusText.SensorCommunicationTest,
                                          AquariusText.Result,
                                      };
               }
            case "DSensPolarizedSensorFunctionalTest":
               {
                  return new List<string>()
                                      {
                                          AquariusText.PolarizedSensorFunctionalTest,
                                          AquariusText.Result,
                                      };
               }
         }

         return new List<string>();
      }

      /// <summary>
      /// Builds a table with every row set to N/A for a test without results. The input is a table
      /// title in the "&lt;id&gt; &lt;serial&gt;" form that the builders above create. Unknown ids
      /// return null, and DPumpCheck has no placeholder, so it also returns null.
      /// </summary>
      public static Table GetReportTableWithNaResult(string tableIdWithSerialNumber)
      {
         // Only the id part picks the builder, and the full title is passed on unchanged. Example:
         // "DDriveCheck 1234" picks GetDDriveCheckNaTable, and the result is titled "DDriveCheck
         // 1234".
         switch (GetTableId(tableIdWithSerialNumber))
         {
            case "EvaTerminalTests":
               {
                  return GetEvaTerminalTestsNaTable(tableIdWithSerialNumber);
               }
            case "EvaMainBoardInterfaceTests":
               {
                  return GetEvaMainBoardInterfaceTestsNaTable(tableIdWithSerialNumber);
               }
            case "EvaDeviceBoardInterfaceTests":
               {
                  return GetEvaDeviceBoardInterfaceTestsNaTable(tableIdWithSerialNumber);
               }
            case "EvaInternalStirrerTests":
               {
                  return GetEvaInternalStirrerTestsNaTable(tableIdWithSerialNumber);
               }
            case "EvaSensorCableTests":
               {
                  return GetEvaSensorCableTestsNaTable(tableIdWithSerialNumber);
               }
            case "DDriveCheck":
               {
                  return GetDDriveCheckNaTable(tableIdWithSerialNumber);
               }
            case "DDrivePistonStroke":
               {
                  return GetDDrivePistonStrokeNaTable(tableIdWithSerialNumber);
               }
            case "DSensSensorCommunicationTest":
               {
                  return GetDSensSensorCommunicationTestNaTable(tableIdWithSerialNumber);
               }
            case "DSensPolarizedSensorFunctionalTest":
               {
                  return GetDSensPolarizedSensorFunctionalTestNaTable(tableIdWithSerialNumber);
               }
            case "DBuretteCheck":
               {
                  return GetBuretteCheckNaTable(tableIdWithSerialNumber);
               }
         }
         // Callers receive null for ids without a placeholder table and must handle it.
         return null;
      }

      /// <summary>
      /// Only the first element of the split is used, so a serial that contains spaces does not
      /// change the id. A null title throws on Split.
      /// </summary>
      private static string GetTableId(string tableIdWithSerialNumber)
      {
         // The id is the text before the first space. "DDriveCheck 1234" gives "DDriveCheck". With
         // no space, the whole string is the id. Split always returns at least one element, so the
         // fallback only applies in theory.
         var deviceIds = tableIdWithSerialNumber.Split(' ');
         return deviceIds.Length > 0 ? deviceIds[0] : string.Empty;
      }

      private static Table GetEvaTerminalTestsNaTable(string tableIdWithSerialNumber)
      {
         // Row numbers and texts here must match what GetReportTablesForTerminalTest and
         // GetReportTablesForUsbTest write, so that a placeholder and a real result fill the same
         // row.
         var evaTerminalTests = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         TableBuilder.addDataRowToTable((Table)evaTerminalTests, "1", "", AquariusText.TouchFunctionalityWorksProperly, Text.NA);
         TableBuilder.addDataRowToTable((Table)evaTerminalTests, "2", "", AquariusText.DisplayWorksWithoutErrors, Text.NA);
         TableBuilder.addDataRowToTable((Table)evaTerminalTests, "3", "", AquariusText.StatusLightFunctionsProperly, Text.NA);
         // The label must match the USB builder's text exactly: port name, colon, space, then the
         // detection text.
         TableBuilder.addDataRowToTable((Table)evaTerminalTests, "4", "", string.Format("USB-C: {0}", AquariusText.UsbDeviceSuccessfullyDetected), Text.NA);
         TableBuilder.addDataRowToTable((Table)evaTerminalTests, "5", "", string.Format("USB-C: {0}", AquariusText.UsbDeviceFunctionsWithoutErrors), Text.NA);

         return (Table)evaTerminalTests;
      }

      private static Table GetEvaMainBoardInterfaceTestsNaTable(string tableIdWithSerialNumber)
      {
         var mainBoard = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         // USB1 takes rows 1 and 2, USB2 rows 3 and 4, Ethernet row 5 and actor bus row 6,
         // matching the numbers used by the USB, Ethernet and actor bus report builders.
         TableBuilder.addDataRowToTable((Table)mainBoard, "1", "", string.Format("USB1: {0}", AquariusText.UsbDeviceSuccessfullyDetected), Text.NA);
         TableBuilder.addDataRowToTable((Table)mainBoard, "2", "", string.Format("USB1: {0}", AquariusText.UsbDeviceFunctionsWithoutErrors), Text.NA);
         TableBuilder.addDataRowToTable((Table)mainBoard, "3", "", string.Format("USB2: {0}", AquariusText.UsbDeviceSuccessfullyDetected), Text.NA);
         TableBuilder.addDataRowToTable((Table)mainBoard, "4", "", string.Format("USB2: {0}", AquariusText.UsbDeviceFunctionsWithoutErrors), Text.NA);
         TableBuilder.addDataRowToTable((Table)mainBoard, "5", "", AquariusText.EthernetCommunicationFunctionsWithoutError, Text.NA);
         TableBuilder.addDataRowToTable((Table)mainBoard, "6", "", AquariusText.ActorBusSuccessfullyDetected, Text.NA);

         return (Table)mainBoard;
      }

      private static Table GetEvaDeviceBoardInterfaceTestsNaTable(string tableIdWithSerialNumber)
      {
         var deviceBoard = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         // Only two sensor inputs are listed. A third input in real results would use rows 5 and
         // 6, which have no placeholder.
         TableBuilder.addDataRowToTable((Table)deviceBoard, "1", "", string.Format("SENS1: {0}", AquariusText.SensorSuccessfullyDetected), Text.NA);
         TableBuilder.addDataRowToTable((Table)deviceBoard, "2", "", string.Format("SENS1: {0}", AquariusText.SensorSignalIntegrityTestSuccessful), Text.NA);
         TableBuilder.addDataRowToTable((Table)deviceBoard, "3", "", string.Format("SENS2: {0}", AquariusText.SensorSuccessfullyDetected), Text.NA);
         TableBuilder.addDataRowToTable((Table)deviceBoard, "4", "", string.Format("SENS2: {0}", AquariusText.SensorSignalIntegrityTestSuccessful), Text.NA);

         return (Table)deviceBoard;
      }

      private static Table GetEvaInternalStirrerTestsNaTable(string tableIdWithSerialNumber)
      {
         // Columns come from the same id lookup as the real table, so placeholder and real table
         // share captions. Rows 1 to 3 match the stirrer builder's speed rows.
         var internalStirrer = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         TableBuilder.addDataRowToTable((Table)internalStirrer, "1", "", AquariusText.StirringSpeedOnePercentFunctionsProperly, Text.NA);
         TableBuilder.addDataRowToTable((Table)internalStirrer, "2", "", AquariusText.StirringSpeedThirtyPercentFunctionsProperly, Text.NA);
         TableBuilder.addDataRowToTable((Table)internalStirrer, "3", "", AquariusText.StirringSpeedOneHundredPercentFunctionsProperly, Text.NA);

         return (Table)internalStirrer;
      }

      private static Table GetEvaSensorCableTestsNaTable(string tableIdWithSerialNumber)
      {
         var sensorCableTable = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         // Only SENS1 at rows 1 and 2 is listed, although real cable results can start at row 3 or
         // at the input number.
         TableBuilder.addDataRowToTable((Table)sensorCableTable, "1", "", string.Format("DB/SENS1: {0}", AquariusText.SensorSuccessfullyDetected), Text.NA);
         TableBuilder.addDataRowToTable((Table)sensorCableTable, "2", "", string.Format("DB/SENS1: {0}", AquariusText.SensorSignalIntegrityTestSuccessful), Text.NA);

         return (Table)sensorCableTable;
      }

      private static Table GetDDriveCheckNaTable(string tableIdWithSerialNumber)
      {
         var dDriveCheckTable = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         // Rows 1 to 5 collect results from the move piston (1), the functional checklist (2), the
         // RFID test (3 and 4) and the piston force test (5).
         TableBuilder.addDataRowToTable((Table)dDriveCheckTable, "1", "", AquariusText.BuretteDriveSuccessfullyDetected, Text.NA);
         TableBuilder.addDataRowToTable((Table)dDriveCheckTable, "2", "", AquariusText.NoExcessiveNoise, Text.NA);
         TableBuilder.addDataRowToTable((Table)dDriveCheckTable, "3", "", AquariusText.BuretteLockMechanismWorks, Text.NA);
         TableBuilder.addDataRowToTable((Table)dDriveCheckTable, "4", "", AquariusText.RfidReaderSuccessfullyDetectsBurette, Text.NA);
         TableBuilder.addDataRowToTable((Table)dDriveCheckTable, "5", "", AquariusText.PistonForceTestSuccessful, Text.NA);

         return (Table)dDriveCheckTable;
      }

      private static Table GetDDrivePistonStrokeNaTable(string tableIdWithSerialNumber)
      {
         var dDrivePistonStrokeTable = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         // The second column holds the position label and the four value columns are N/A. This
         // follows the six-value row shape of GetReportTablesForPistonStrokeTest.
         TableBuilder.addDataRowToTable((Table)dDrivePistonStrokeTable, "1", AquariusText.PistonStrokeTest100Percent, Text.NA, Text.NA, Text.NA, Text.NA);
         TableBuilder.addDataRowToTable((Table)dDrivePistonStrokeTable, "2", AquariusText.PistonStrokeTest0Percent, Text.NA, Text.NA, Text.NA, Text.NA);

         return (Table)dDrivePistonStrokeTable;
      }

      /// <summary>
      /// Rows 1 and 2 match the detection and data integrity rows written by
      /// GetReportTablesForSensorCommunicationTest.
      /// </summary>
      private static Table GetDSensSensorCommunicationTestNaTable(string tableIdWithSerialNumber)
      {
         var sensorCommunicationTest = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         TableBuilder.addDataRowToTable((Table)sensorCommunicationTest, "1", "", AquariusText.SensorSuccessfullyDetected, Text.NA);
         TableBuilder.addDataRowToTable((Table)sensorCommunicationTest, "2", "", AquariusText.SensorDataIntegrityTestSuccessful, Text.NA);

         return (Table)sensorCommunicationTest;
      }

      /// <summary>
      /// Rows 1 to 4 match the four status rows that GetReportTablesForSensorFunctionalTest writes,
      /// with the same texts in the same order.
      /// </summary>
      private static Table GetDSensPolarizedSensorFunctionalTestNaTable(string tableIdWithSerialNumber)
      {
         var sensorPolarizedFunctionalTest = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         TableBuilder.addDataRowToTable((Table)sensorPolarizedFunctionalTest, "1", "", AquariusText.UpolPolarizationGainFunctionsProperly, Text.NA);
         TableBuilder.addDataRowToTable((Table)sensorPolarizedFunctionalTest, "2", "", AquariusText.UpolPolarizationOffsetFunctionsProperly, Text.NA);
         TableBuilder.addDataRowToTable((Table)sensorPolarizedFunctionalTest, "3", "", AquariusText.UpolMeasurementGainFunctionsProperly, Text.NA);
         TableBuilder.addDataRowToTable((Table)sensorPolarizedFunctionalTest, "4", "", AquariusText.UpolMeasurementOffsetFunctionsProperly, Text.NA);

         return (Table)sensorPolarizedFunctionalTest;
      }

      private static Table GetBuretteCheckNaTable(string tableIdWithSerialNumber)
      {
         var buretteCheckTable = TableBuilder.createTable(tableIdWithSerialNumber, "", GetReportTableColumns(GetTableId(tableIdWithSerialNumber)));
         // Row 1 comes from the burette RFID test, rows 2 and 3 from the functional checklist.
         TableBuilder.addDataRowToTable((Table)buretteCheckTable, "1", "", AquariusText.BuretteSuccessfullyDetected, Text.NA);
         TableBuilder.addDataRowToTable((Table)buretteCheckTable, "2", "", AquariusText.LeakageTestSuccessfulRowTitle, Text.NA);
         TableBuilder.addDataRowToTable((Table)buretteCheckTable, "3", "", AquariusText.ValveTestSuccessfulRowTitle, Text.NA);

         return (Table)buretteCheckTable;
      }

      #endregion

      #endregion
   }
}
