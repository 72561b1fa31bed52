/*
 * Drives SevenDirect activities end to end through Program, whose Instrument property exposes the
 * instrument's inputs, files and properties to the test. Each test makes its own Program and
 * writes tool files with ToolFiles. It sets input gains or offsets before ConnectAsync, starts one
 * activity, steps it with Proceed or Finish, and checks its state, its result and what the
 * instrument then holds. After ToolFiles.Select picks a file, one Proceed sends the tool files and
 * runs the instrument method, and ToolFiles.WaitForMethod waits for that method to end.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhMvInputAdjustment;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data.ServiceDate;
using SevenDirectInstrument = ProtobufInstrument.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.ConductivityAdjustment;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.ExecutorTester;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestResistivity;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InterfaceTest;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityTempInput;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhTempNtc30kOhm;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.HomeActivity;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public async Task Connect_LoadsTheSevenDirectAndTheHomeScreenShowsTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("SevenDirect", program.Core.Context.DeviceInfo.Name);
                var home = (HomeActivity)program.Executor.CurrentActivity;
                // The home screen fills in its instrument info after connecting, so the test waits
                // up to 10 s for IsUpdated before reading the model type.
                Assert.True(SpinWait.SpinUntil(() => home.IsUpdated, 10000));
                Assert.Equal(Program.Model, home.InstrumentInfo.Type);
                Assert.True(home.ModelDesignationIsOk);
            }
        }
        }

    public class InputTests
    {
        [Fact]
        public async Task PhMvInputTest_PushesTheVoltmeterFileRunsTheMethodAndRecordsThePass()
        {
            using (var program = new Program())
            {
                // The tool file has to exist before the activity starts; without one it opens in
                // MissingFileError, as Test_ToolFileMissing shows.
                ToolFiles.WriteVoltmeter();
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhMvInputActivity>();
                Assert.Equal(AnaSevenExecutorState.SelectConfigFileState, activity.AnaSevenExecutorState);

                ToolFiles.Select(activity, ToolFiles.Voltmeter);
                // This Proceed sends the selected voltmeter file to the instrument and starts the
                // method.
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);
                // After the method the activity waits in MethodFinishedState; this second Proceed
                // moves it on to FinishedState.
                await activity.Proceed();

                Assert.Equal(AnaSevenExecutorState.FinishedState, activity.AnaSevenExecutorState);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // The instrument keeps the sent file under its own name in the KImport file
                // system.
                Assert.Contains(ToolFiles.Voltmeter, program.Instrument.Files[Evteto.EFilesystem.KImport].Keys);
                // Finishing also logs a service event in the store for the program's serial
                // number.
                Assert.Contains(program.Store.ServiceEvents, e => e.SerialNumber == Program.SerialNumber);
            }
        }

        [Fact]
        public async Task PhMvInputTest_InputOffByMoreThanItsTolerance_Fails()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                // An offset of 0.5 on the mV input shifts every reading by that amount.
                program.Instrument.Inputs["mV"].Offset = 0.5m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhMvInputActivity>();

                ToolFiles.Select(activity, ToolFiles.Voltmeter);
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                // A failed method leaves the activity in MethodFinishedState with its result
                // already set, before any further Proceed.
                Assert.Equal(AnaSevenExecutorState.MethodFinishedState, activity.AnaSevenExecutorState);
                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        [Fact]
        public async Task PhTempNtcTest_MeasuresTheResistorsTheKitCertifies()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (30.0m, 1.0974m));
                program.Instrument.Inputs["NTC"].Gain = 0.004m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhTempNtc30kOhmActivity>();

                ToolFiles.Select(activity, ToolFiles.MeterKit);
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                // 0.4 % off is within the NTC input's 0.5 %.
                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }

        [Fact]
        public async Task Test_ToolFileMissing_CannotStart_DeviceWithoutResult_IsCancelled()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhMvInputActivity>();
                // No tool file was written, so the activity stops at the file check and lists the
                // one file it needs; cancelling it ends the activity before the next one starts.
                Assert.Equal(AnaSevenExecutorState.MissingFileError, activity.AnaSevenExecutorState);
                Assert.Single(activity.MissingConfigFileList);
                await program.Executor.CancelAsync();

                // The kit certifies no NTC resistor, so the instrument has nothing to measure.
                ToolFiles.WriteMeterKit();
                var ntcTest = await program.StartAsync<PhTempNtc30kOhmActivity>();
                ToolFiles.Select(ntcTest, ToolFiles.MeterKit);
                await ntcTest.Proceed();
                ToolFiles.WaitForMethod(ntcTest);

                // The method is cancelled on the instrument, and the activity reports Canceled
                // rather than Failed.
                Assert.Equal(AnaSevenExecutorState.MethodCancelledState, ntcTest.AnaSevenExecutorState);
                Assert.Equal(ExecutorResult.Canceled, ntcTest.Result);
            }
        }

        [Fact]
        public async Task InputsTest_PushesBothToolFilesAndJudgesEveryInput()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((30.0m, 1.0974m));
                // An offset of 0.01 turns the certified 1.0974 into 1.1074, and 0.01 / 1.0974 is
                // about 0.91 %.
                program.Instrument.Inputs["PT1000"].Offset = 0.01m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<InputsTestResistivityActivity>();

                ToolFiles.Select(activity, ToolFiles.Voltmeter);
                // The second tool file is set both by name and by full path under ConfigDataPath,
                // the folder where the test equipment activity also creates its kit files.
                activity.FileName2 = ToolFiles.MeterKit;
                activity.FullFileName2 = Path.Combine(CommonBaseConstants.ConfigDataPath, ToolFiles.MeterKit);
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                // The Pt1000 input reads 1.1074 kOhm for 1.0974 kOhm, more than its 0.2 % off.
                Assert.Equal(ExecutorResult.Failed, activity.Result);
                // Both tool files reach the instrument, so KImport holds two entries.
                Assert.Equal(2, program.Instrument.Files[Evteto.EFilesystem.KImport].Count);
            }
        }

        [Fact]
        public async Task ConductivityTempInputTest_AsksForBothKitsAndMeasuresTheMeterKitsNtcResistors()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (30.0m, 1.0974m));
                ToolFiles.WriteConductivityKit(100m, 1000m);
                await program.ConnectAsync();
                var activity = await program.StartAsync<ConductivityTempInputActivity>();
                // This activity asks for two tool files, counted before either one is chosen.
                Assert.Equal(2, activity.AmountOfToolFiles);

                ToolFiles.Select(activity, ToolFiles.MeterKit);
                activity.FileName2 = ToolFiles.ConductivityKit;
                activity.FullFileName2 = Path.Combine(CommonBaseConstants.ConfigDataPath, ToolFiles.ConductivityKit);
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(2, program.Instrument.Files[Evteto.EFilesystem.KImport].Count);
            }
        }

        [Fact]
        public async Task ExecutorTester_RunsTheMethodTheDeveloperPicksWithoutToolFiles()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ExecutorTesterActivity>();
                Assert.Equal(AnaSevenExecutorState.SelectConfigFileState, activity.AnaSevenExecutorState);

                // The executor tester runs whichever method is set here and needs no tool file, so
                // nothing is sent to KImport.
                activity.SelectedSevenDirectMethod = SevenDirectMethods.SpHSDCalmV;
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Empty(program.Instrument.Files[Evteto.EFilesystem.KImport]);
            }
        }

        [Fact]
        public async Task InterfaceTest_AnInterfaceItemFailsOnTheInstrument_Fails()
        {
            using (var program = new Program())
            {
                // The instrument reports this one interface item as failing, and that alone fails
                // the activity.
                program.Instrument.FailingInterfaceItems.Add("eInterfaceItem_USB");
                await program.ConnectAsync();
                var activity = await program.StartAsync<InterfaceTestActivity>();

                // No tool file is chosen, so the first Proceed starts the method at once.
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }
    }

    public class AdjustmentTests
    {
        [Fact]
        public async Task PhMvInputAdjustment_CorrectsTheInputsCalibration()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                // Both a gain error and an offset error are set on the mV input; a passing
                // adjustment brings both back to 0.
                program.Instrument.Inputs["mV"].Gain = 0.01m;
                program.Instrument.Inputs["mV"].Offset = 0.3m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhMvInputAdjustmentActivity>();

                ToolFiles.Select(activity, ToolFiles.Voltmeter);
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal((0m, 0m), (program.Instrument.Inputs["mV"].Gain, program.Instrument.Inputs["mV"].Offset));
            }
        }

        [Fact]
        public async Task ConductivityAdjustment_CorrectsTheConductivityAndTemperatureInputs()
        {
            using (var program = new Program())
            {
                // The instrument holds the kits' certificates from an earlier transfer.
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (4.528m, 1.2899m));
                ToolFiles.WriteConductivityKit(100m, 1000m, 100000m);
                // With the kit files already in KImport, the test selects no file and starts the
                // adjustment with the first Proceed.
                program.Instrument.Files[Evteto.EFilesystem.KImport][ToolFiles.MeterKit] = ToolFiles.Read(ToolFiles.MeterKit);
                program.Instrument.Files[Evteto.EFilesystem.KImport][ToolFiles.ConductivityKit] = ToolFiles.Read(ToolFiles.ConductivityKit);
                // A conductivity gain of -0.02 and an NTC offset of 0.2 must both be corrected to
                // 0.
                program.Instrument.Inputs["Conductivity"].Gain = -0.02m;
                program.Instrument.Inputs["NTC"].Offset = 0.2m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<ConductivityAdjustmentActivity>();

                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal((0m, 0m), (program.Instrument.Inputs["Conductivity"].Gain, program.Instrument.Inputs["NTC"].Offset));
            }
        }

        [Fact]
        public async Task PhMvInputAdjustment_GainErrorBeyondReach_FailsAndLeavesTheInput()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                // A gain of 0.2 is more than the adjustment can correct; it fails and the input
                // keeps 0.2, so nothing is written on failure.
                program.Instrument.Inputs["mV"].Gain = 0.2m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhMvInputAdjustmentActivity>();

                ToolFiles.Select(activity, ToolFiles.Voltmeter);
                await activity.Proceed();
                ToolFiles.WaitForMethod(activity);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Equal(0.2m, program.Instrument.Inputs["mV"].Gain);
            }
        }
    }

    public class DataTests
    {
        [Fact]
        public async Task ServiceDate_WritesTheChosenNextDateAndTodayAsLastDateToTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();
                // The activity reads both service dates from the instrument before it reaches
                // ReadyState, so the test waits up to 10 s.
                Assert.True(SpinWait.SpinUntil(() => activity.State == ServiceDateActivityState.ReadyState, 10000));
                Assert.Equal(new DateTime(2020, 1, 1), activity.LastServiceDate.Date);

                // Finish writes this date as the next service date and today as the last one.
                var next = DateTime.Today.AddDays(200);
                activity.NextServiceDate = next;
                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(next, program.Instrument.Properties[SevenDirectInstrument.NextServiceDateProperty].ValueDatetime.ToDateTime().Date);
                Assert.Equal(DateTime.Today, program.Instrument.Properties[SevenDirectInstrument.LastServiceDateProperty].ValueDatetime.ToDateTime().Date);
                // A next service date of today is refused with ServiceDateException.
                Assert.Throws<ServiceDateException>(() => activity.NextServiceDate = DateTime.Today);
            }
        }

        [Fact]
        public async Task TestEquipmentData_CreatesTheMeterKitFileTheTestsLookForAndLoadsItBack()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<TestEquipmentDataManagementActivity>();
                // CreateNew followed by Proceed opens an empty certificate for the kit type set
                // next.
                activity.ActivityFunction = TestEquipmentManagmentDataFunction.CreateNew;
                activity.Proceed();
                activity.TestEquipmentType = TestEquipmentType.MeterCalibrationKit;
                activity.CertificateData.CertificateDates.LastServiceDate = new DateTime(2024, 5, 17);
                activity.CertificateData.StringInfo[0].NewValue = "Cal Lab";
                activity.CertificateData.StringInfo[1].NewValue = "51302410";
                activity.CertificateData.StringInfo[2].NewValue = "SN77";
                // The certificate number is part of the file name: a path separator is refused.
                activity.CertificateData.StringInfo[3].NewValue = "C/1";
                Assert.True(activity.CertificateData.HasErrors);
                activity.CertificateData.StringInfo[3].NewValue = "C1";
                Assert.False(activity.CertificateData.HasErrors);
                // With no errors left, this Proceed writes the file and finishes the activity.
                activity.Proceed();

                Assert.Equal(TestEquipmentDataManagementActivityState.Finished, activity.State);
                // The file name joins SN77 from index 2, the kit type, 51302410 from index 1 and
                // the last service date in year_month_day order.
                var file = Path.Combine(CommonBaseConstants.ConfigDataPath, "SN77_Servicetool_calibkit_meter_51302410_2024_05_17.xml");
                Assert.True(File.Exists(file));

                var loaded = await program.StartAsync<TestEquipmentDataManagementActivity>();
                loaded.ActivityFunction = TestEquipmentManagmentDataFunction.Edit;
                // Edit with a file name loads that file back and takes the equipment type from it.
                loaded.DialogFileName = file;
                loaded.Proceed();
                Assert.Equal(TestEquipmentType.MeterCalibrationKit, loaded.TestEquipmentType);
                // No resistor value was entered above, so the value read back is one the created
                // kit file already carried, written with four decimals.
                Assert.Equal("94.9800", loaded.TemperatureResistorData.TestEquipmentInfo.First().CertifiedValue);
            }
        }
    }
}
