/*
 * The test runs the internal A-B-A repeatability activity through its states by polling State and
 * answering each prompt in turn. It then compares the XP2300 lines sent to the instrument with the
 * recorded measurements. Finally it checks that the record service and the customer report
 * received the result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.Internal;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class McCertificateTests
    {
        /// <summary>
        /// The certificate's internal A-B-A test: the pan zeroed, the built-in weight lowered and raised by the balance for
        /// each reading, which the user takes over at once; the pass is recorded and written to the customer report.
        /// </summary>
        [Fact]
        public async Task InternalRepeatabilityAba_LowersAndRaisesTheBuiltInWeightForEachReadingAndReportsThePass()
        {
            using (var program = new Program())
            {
                // The record processor is added before connecting so that it captures the records
                // the finished activity writes.
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var files = program.Device.GetInstance<ICustomerReportFileHandler>();
                // The report file has to exist before the activity writes its section to it.
                files.CreateFile(TypeOfReport.MassComparatorCertificate);
                var activity = await program.StartActivityAsync<McCertificateInternalRepeatabilityAbaTestActivity>();
                // Two tests keep the run short.
                activity.RepeatTestSettings.NumberOfTestsRequested = 2;
                // The task is not awaited yet: the test keeps driving the prompts while it runs,
                // and awaits it after Finish.
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                await Program.Until(() => activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation);
                activity.ConfirmPanEmpty();

                await Program.Until(() =>
                {
                    if (activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest)
                    {
                        try
                        {
                            // The state can change between the check and the call, so an
                            // InvalidOperationException is ignored and the next poll tries again.
                            activity.TakeWeight();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }

                    return activity.State == RepeatabilityState.ReadyToFinish;
                }, 20);

                Assert.Equal(ExecutorResult.Ok, activity.Result);
                var moves = program.Instrument.ReceivedLines.Where(line => line.StartsWith("XP2300 ", StringComparison.Ordinal)).ToArray();
                // Each measurement with a type other than None matches exactly one "XP2300 1" line
                // sent to the instrument.
                Assert.Equal(activity.RepeatTestResult.ReadOnlyTestMeasurements.Count(m => ((BaseClasses.Repeatability.ABA.RepeatabilityAbaTestMeasurement)m).Type != MeasurementType.None),
                    moves.Count(line => line == "XP2300 1"));
                activity.Finish();
                await run;
                // After Finish, the last XP2300 line sent is "XP2300 0".
                Assert.Equal("XP2300 0", program.Instrument.ReceivedLines.Last(line => line.StartsWith("XP2300 ", StringComparison.Ordinal)));
                // A record counts as the activity's own when its first text is the activity's full
                // type name.
                await Program.Until(() => records.Texts.Any(texts => texts[0] == typeof(McCertificateInternalRepeatabilityAbaTestActivity).FullName));
                // The section is looked up under the content index by the name of the mass
                // comparator test, and its value holds the result as text.
                var section = files.GetActCustomerReport().getChild(CustomerReport.Contentindex).getChildById(MassComparatorTest.McInternalRepeatabilityAba.ToString());
                Assert.Equal(ExecutorResult.Ok.ToString(), section.getValue());
            }
        }
    }
}
