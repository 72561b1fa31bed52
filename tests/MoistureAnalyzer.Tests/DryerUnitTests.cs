/*
 * Drives the dryer-unit activities against the program's instrument: temperature test, cool-down,
 * and reference resistor adjustment. Each test sets the instrument's temperatures, heater limit
 * and cooling step before connecting. Long-running activities are started with StartAsync. Where a
 * run stops for confirmation, the test keeps its task, polls Program.Until for the waiting state,
 * confirms with Proceed or the screen's ProceedCommand, and only then awaits the task. Results are
 * checked on the activity, on the instrument's heater target and received lines, and on the last
 * record written under the activity's full type name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.CoolDownDryerUnit;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureTest;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class DryerUnitTests
    {
        [Fact]
        public async Task TemperatureTest_HeatsTheDryerUnitToBothTargets_PassesAndSwitchesTheHeaterOff()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var test = await program.ActivateAsync<TemperatureTestActivity>();

                // StartAsync returns after both targets have been heated and read.
                await test.StartAsync();

                // There is one reading per target, in order: 60 and then 230.
                Assert.Equal(new decimal?[] { 60m, 230m }, test.Readings);
                // A null heater target means the heater was switched off after the test.
                Assert.Null(program.Instrument.HeaterTargetCelsius);
                // The exact command line must be among the lines the instrument received.
                Assert.Contains("XM0028 1 230 0", program.Instrument.ReceivedLines);
                await test.Finish();
                Assert.Equal(ExecutorResult.Passed, test.Result);
                var record = program.Records.Last(typeof(TemperatureTestActivity).FullName);
                Assert.Contains("MoistureAnalyzer:TemperatureTestResult", record);
            }
        }

        [Fact]
        public async Task TemperatureTest_WornHeaterMissesTheUpperTarget_FailsAfterTheHeatingTimeAndSwitchesTheHeaterOff()
        {
            using (var program = new Program())
            {
                // The heater cannot go above 150, so the 230 target is never reached; this is set
                // before connecting.
                program.Instrument.HeaterMaximumCelsius = 150m;
                await program.ConnectAsync();
                var test = await program.ActivateAsync<TemperatureTestActivity>();
                // The timeout is shortened after activation and before StartAsync, so the failing
                // run waits only about two seconds.
                test.HeatingTimeout = TimeSpan.FromSeconds(2);

                await test.StartAsync();
                await test.Finish();

                // The second reading is the temperature the heater had reached when the timeout
                // ran out, 150.
                Assert.Equal(150m, test.Readings[1]);
                Assert.Equal(ExecutorResult.Failed, test.Result);
                // The heater is switched off after a failed run as well.
                Assert.Null(program.Instrument.HeaterTargetCelsius);
            }
        }

        [Fact]
        public async Task CoolDown_WaitsUntilTheHeatingUnitIsDownToAmbient_ThenTheTechnicianConfirms()
        {
            using (var program = new Program())
            {
                program.Instrument.DryerUnitCelsius = 120m;
                // Starting from 120 with a cooling step of 40, the final reading asserted after
                // StartAsync is 40.
                program.Instrument.CoolingStepCelsius = 40m;
                await program.ConnectAsync();
                var coolDown = await program.ActivateAsync<CoolDownDryerUnitActivity>();

                await coolDown.StartAsync();

                Assert.Equal(40m, coolDown.CurrentTemperature);
                // StartAsync does not finish the activity; it stays Started until the technician
                // answers.
                Assert.Equal(ChecklistActivityState.Started, coolDown.State);
                // The first option is the confirming answer, and it gives a passed result.
                coolDown.Checklist.Single().Options.First().IsChecked = true;
                await coolDown.Finish();
                Assert.Equal(ExecutorResult.Passed, coolDown.Result);
            }
        }

        [Fact]
        public async Task ReferenceResistor_ReadingWithinTolerance_IsConfirmedAndRecordedWithItsDeviation()
        {
            using (var program = new Program())
            {
                // A reading of 130.55 is within tolerance of the reference, while 130.7 in the
                // later tests is not.
                program.Instrument.ContactsCelsius = 130.55m;
                await program.ConnectAsync();
                var adjustment = await program.ActivateAsync<ReferenceResistorAdjustmentActivity>();
                // A newly activated adjustment is in the Start state.
                Assert.Equal(ResistorAdjustmentState.Start, adjustment.State);

                // The task is kept rather than awaited, because the run waits at
                // ReferenceResistorCalibrationDone until Proceed is called.
                var run = adjustment.StartAsync();
                await Program.Until(() => adjustment.State == ResistorAdjustmentState.ReferenceResistorCalibrationDone);
                adjustment.Proceed();
                await run;

                Assert.Equal(ResistorAdjustmentState.Finished, adjustment.State);
                Assert.Equal(ExecutorResult.Success, adjustment.Result);
                // The 130.55 reading deviates from the reference by 0.1.
                Assert.Equal(0.1m, adjustment.Difference);
                var record = program.Records.Last(typeof(ReferenceResistorAdjustmentActivity).FullName);
                // The reading is recorded with four decimals, so 130.55 appears as 130.5500.
                Assert.Contains(record, text => text != null && text.StartsWith("130.5500"));
            }
        }

        [Fact]
        public async Task ReferenceResistor_ConfirmedToTheEnd_CompletesOnce()
        {
            using (var program = new Program())
            {
                program.Instrument.ContactsCelsius = 130.55m;
                await program.ConnectAsync();
                var adjustment = await program.ActivateAsync<ReferenceResistorAdjustmentActivity>();
                var completions = 0;
                // Counts every Completed event raised over the whole run.
                adjustment.Completed += (sender, e) => completions++;

                var run = adjustment.StartAsync();
                await Program.Until(() => adjustment.State == ResistorAdjustmentState.ReferenceResistorCalibrationDone);
                adjustment.Proceed();
                await run;

                Assert.Equal(ResistorAdjustmentState.Finished, adjustment.State);
                // Completed is raised exactly once for the confirmed run.
                Assert.Equal(1, completions);
            }
        }

        /// <summary>
        /// Run from its screen: Start starts the check; a deviating resistor is confirmed into the adjustment, the
        /// adjusted analyzer reads the resistor within tolerance, then (the kit mounted) the ambient temperature.
        /// </summary>
        [Fact]
        public async Task ReferenceResistor_DeviatingResistorAdjustedFromItsScreen_EndsWithTheAmbientTemperatureAndItsRecord()
        {
            using (var program = new Program())
            {
                program.Instrument.ContactsCelsius = 130.7m;
                await program.ConnectAsync();
                var adjustment = await program.ActivateAsync<ReferenceResistorAdjustmentActivity>();
                // As the shell's view model locator finds it.
                var screen = (ReferenceResistorAdjustmentActivityViewModel)program.Core.RetrieveInstance<IViewModel>(
                    typeof(ReferenceResistorAdjustmentActivity).FullName + "ViewModel", "activity", adjustment);

                // The first Proceed starts the check, and with a reading of 130.7 it stops at
                // ReferenceResistorCalibrationFailed.
                screen.ProceedCommand.Execute();
                await Program.Until(() => adjustment.ErrorState == ErrorState.ReferenceResistorCalibrationFailed);
                // Proceed stays enabled on that error, and executing it carries the run on into
                // the adjustment.
                Assert.True(screen.ProceedCommand.CanExecute());
                // Each step sets the reading the instrument reports next, executes Proceed, and
                // waits for the state that step must reach: 130.7 before adjusting, 130.5 once
                // adjusted, then 23.1 as the ambient temperature.
                foreach (var (contacts, next) in new[]
                {
                    (130.7m, ResistorAdjustmentState.AwaitingTemperatureResistorAdjustment),
                    (130.5m, ResistorAdjustmentState.TemperatureResistorAdjustmentDone),
                    (130.5m, ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment),
                    (23.1m, ResistorAdjustmentState.AmbientTemperatureAdjustmentDone),
                    (23.1m, ResistorAdjustmentState.Finished)
                })
                {
                    program.Instrument.ContactsCelsius = contacts;
                    screen.ProceedCommand.Execute();
                    await Program.Until(() => adjustment.State == next);
                }

                // The result is already set by the time the Finished state is reached.
                Assert.Equal(ExecutorResult.Success, adjustment.Result);
                // The record can appear after Finished, so the test polls for it, reading Texts
                // under its own lock because the list may be added to meanwhile.
                await Program.Until(() =>
                {
                    lock (program.Records.Texts)
                    {
                        return program.Records.Texts.Any(texts => texts[0] == typeof(ReferenceResistorAdjustmentActivity).FullName);
                    }
                });
                var record = program.Records.Last(typeof(ReferenceResistorAdjustmentActivity).FullName);
                // The last reading, 23.1, is recorded with four decimals.
                Assert.Contains(record, text => text != null && text.StartsWith("23.1000"));
            }
        }

        /// <summary>
        /// The unit must be at ambient temperature and the resistor mounted; a reading off the reference by more than
        /// the tolerance fails the check.
        /// </summary>
        [Fact]
        public async Task ReferenceResistor_HotUnitMissingOrDeviatingResistor_StopsWithThatError()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var adjustment = await program.ActivateAsync<ReferenceResistorAdjustmentActivity>();

                // Each case trips one check: a dryer unit at 80 is not at ambient, 250 at the
                // contacts counts as no resistor, and 130.7 is out of tolerance.
                foreach (var (dryerUnit, contacts, error) in new[]
                {
                    (80m, 130.45m, ErrorState.DryerUnitNotAmbientTemperature),
                    (22.5m, 250m, ErrorState.NoReferenceResistor),
                    (22.5m, 130.7m, ErrorState.ReferenceResistorCalibrationFailed)
                })
                {
                    program.Instrument.DryerUnitCelsius = dryerUnit;
                    program.Instrument.CoolingStepCelsius = 0m;
                    program.Instrument.ContactsCelsius = contacts;
                    // The same activity is reused across cases; each run is started, waited on
                    // until its error appears, then ended with Reset.
                    var run = adjustment.StartAsync();
                    await Program.Until(() => adjustment.ErrorState == error);
                    // Reset ends the stopped run and returns the activity to Start, so the next
                    // case can start it again.
                    adjustment.Reset();
                    await run;
                    Assert.Equal(ResistorAdjustmentState.Start, adjustment.State);
                }

                // None of the failed runs writes a record.
                Assert.DoesNotContain(program.Records.Texts, texts => texts[0] == typeof(ReferenceResistorAdjustmentActivity).FullName);
            }
        }
    }
}
