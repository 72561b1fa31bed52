using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Balance.MarcoPolo.Inspection;
using PRIRONOR.Calralio.Balance.MarcoPolo.LoadMinWeigh;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class SerialNumberTests
    {
        [Fact]
        public async Task SerialNumber_WritesTheNumberDsmKnowsAndRecordsOldAndNew()
        {
            using (var program = new Program())
            {
                // Service mode is set before connecting. The balance's number is then replaced
                // after connecting.
                program.Instrument.ServiceMode = true;
                await program.ConnectAsync();
                // A new main board: the balance no longer holds its number.
                program.Instrument.SerialNumber = "B000000001";

                // Although the balance now holds "B000000001", the activity proposes
                // Program.SerialNumber. Finish writes that number back to the instrument.
                var activity = await program.StartActivityAsync<SerialNumberActivity>();
                Assert.Equal(Program.SerialNumber, activity.MainSerialNumber);
                await activity.Finish();

                Assert.Equal(SerialNumberState.Finished, activity.State);
                Assert.Equal(Program.SerialNumber, program.Instrument.SerialNumber);
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(SerialNumberActivity).FullName));
                // The record keeps both numbers: "B000000001" as the old one and
                // Program.SerialNumber as the new one.
                Assert.Equal("B000000001", program.Records.Value(typeof(SerialNumberActivity).FullName, "Balance:OldBalanceSerialNumber"));
                Assert.Equal(Program.SerialNumber, program.Records.Value(typeof(SerialNumberActivity).FullName, "Balance:NewBalanceSerialNumber"));
            }
        }

        [Fact]
        public async Task SerialNumber_EmptyNumberIsNotWritten()
        {
            using (var program = new Program())
            {
                program.Instrument.ServiceMode = true;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<SerialNumberActivity>();

                // A number of only whitespace is refused at Finish with InvalidSerialNumber. No
                // line starting with "XP0304" reaches the instrument.
                activity.MainSerialNumber = " ";
                await activity.Finish();

                Assert.Equal(SerialNumberState.Error, activity.State);
                Assert.Equal(BaseClasses.Inspection.ErrorState.InvalidSerialNumber, activity.ErrorState);
                Assert.DoesNotContain(program.Instrument.ReceivedLines, line => line.StartsWith("XP0304"));
            }
        }
    }

    public class LoadMinWeighTests
    {
        /// <summary>
        /// A balance whose terminal software ("MP_Plus_LPC1857") is of that version, with a MinWeigh method.
        /// </summary>
        private static Program MinWeighBalance(string terminalVersion)
        {
            var program = new Program();
            // The balance row reuses Program.SerialNumber and Program.Tdnr. Only the terminal
            // row's version differs between the two tests.
            program.Instrument.Modules.Add(new[] { "Balance", "ML204T", "Balance", "2.30.1", Program.SerialNumber, Program.Tdnr });
            program.Instrument.Modules.Add(new[] { "MP_Plus_LPC1857", "MP", "Terminal", terminalVersion, "T1", "9.9.9.9.9" });
            // The activity reads these fields back. "USP" becomes MethodName, "2s, 0.10%" gives
            // ExpansionFactor.TwoS and a tolerance of 0.10, and "0.82" becomes SmallestNetWeight.
            program.Instrument.MinWeigh[0] = "USP";
            program.Instrument.MinWeigh[1] = "2s, 0.10%";
            program.Instrument.MinWeigh[2] = "0.82";
            return program;
        }

        [Fact]
        public async Task LoadMinWeigh_ShowsTheBalancesMethodAndLoadsTheEditedDataIntoIt()
        {
            using (var program = MinWeighBalance("3.40"))
            {
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<LoadMinWeighActivity>();
                Assert.Equal(LoadMinWeighState.EnterMinWeighValues, activity.State);
                Assert.Equal("USP", activity.MethodName);
                Assert.Equal(ExpansionFactor.TwoS, activity.SelectedExpansionFactor);
                Assert.Equal(0.10m, activity.WeighingTolerance);
                Assert.Equal(0.82m, activity.SmallestNetWeight);

                activity.WeighingTolerance = 0.25m;
                activity.SmallestNetWeight = 1.5m;
                activity.NextMinWeighTestDate = new DateTime(2099, 3, 31);
                // The first Proceed writes the edits to the instrument: field 2 becomes "1.5" and
                // field 3 the date as "31 3 2099". Field 1 ends with ", 0.25%", and the method
                // stays "USP".
                await activity.Proceed();
                Assert.Equal(LoadMinWeighState.ReadyToFinish, activity.State);
                Assert.Equal(new[] { "USP", "1.5", "31 3 2099" }, new[] { program.Instrument.MinWeigh[0], program.Instrument.MinWeigh[2], program.Instrument.MinWeigh[3] });
                Assert.EndsWith(", 0.25%", program.Instrument.MinWeigh[1]);

                // The second Proceed finishes the activity. The record is polled for, and its
                // MethodName must be "USP".
                await activity.Proceed();
                Assert.Equal(LoadMinWeighState.Finished, activity.State);
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(LoadMinWeighActivity).FullName));
                Assert.Equal("USP", program.Records.Value(typeof(LoadMinWeighActivity).FullName, "Balance:MethodName"));
            }
        }

        [Fact]
        public async Task LoadMinWeigh_OldTerminalSoftwareCannotTakeIt_ValuesOutsideTheLimitsAreRefused()
        {
            using (var program = MinWeighBalance("3.10"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<LoadMinWeighActivity>();

                // With terminal version "3.10" the activity stops in HandleWrongSoftwareVersion.
                // The setters still enforce their limits: a 0.125 tolerance, a 21-character method
                // name and yesterday's date each throw ArgumentException.
                Assert.Equal(LoadMinWeighState.HandleWrongSoftwareVersion, activity.State);
                Assert.Throws<ArgumentException>(() => activity.WeighingTolerance = 0.125m);
                Assert.Throws<ArgumentException>(() => activity.MethodName = new string('M', 21));
                Assert.Throws<ArgumentException>(() => activity.NextMinWeighTestDate = DateTime.Today.AddDays(-1));
            }
        }
    }
}
