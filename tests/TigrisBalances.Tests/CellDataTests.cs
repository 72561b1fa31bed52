/*
 * Tests the load cell data, PCBA data and factory language activities against the test instrument
 * of Program. Each test seeds the instrument, calls ConnectAsync, starts one activity with
 * StartAsync, and polls with Program.Until until the activity reaches a state. It then checks the
 * activity's values, the lines the instrument received and the records written. Each Program is
 * disposed by its using block, so no instrument state carries over between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData;
using PRIRONOR.Calralio.Balance.Inspection;
using LoadPcbaDataActivity = PRIRONOR.Calralio.Balance.LoadData.LoadPcbaDataActivity;
using LoadPcbaDataState = PRIRONOR.Calralio.Balance.LoadData.LoadPcbaDataState;
using Xunit;
using CompactLoadCellData = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadCellData.LoadCellDataActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// Covers both the load cell activity of the XP line and the compact one of the AX/MX/UMX line,
    /// imported here as CompactLoadCellData.
    /// </summary>
    public class LoadCellDataTests
    {
        [Fact]
        public async Task LoadCellData_ReadsTheBalancesLoadCellDataAndCellIdBeforeAFileIsChosen()
        {
            using (var program = new Program("XP205"))
            {
                program.Instrument.ServiceData["XP0305"] = "\"C7654321\"";
                await program.ConnectAsync();

                var activity = await program.StartAsync<LoadCellData.LoadCellDataActivity>();
                // Startup reads run asynchronously, so assertions made before Idle could see
                // values not yet read.
                await Program.Until(() => activity.State == LoadCellDataState.Idle);

                Assert.Equal("C7654321", activity.ActCellId);
                // "XP0314" must already have been sent during startup, before any OpenFile call.
                Assert.Contains("XP0314", program.Instrument.ReceivedLines);
            }
        }

        /// <summary>
        /// A balance whose load cell data are rewritten for it ("LO." cluster, "XP0238" known): a file with "XP0255" lines is
        /// rewritten, a file opened after it without them keeps its commands.
        /// </summary>
        [Fact]
        public async Task LoadCellData_AFileWithoutXP0255LinesOpenedAfterOneWithThem_KeepsItsCommands()
        {
            using (var program = new Program("XP205"))
            {
                // Seeds the two answers the summary names, "LO.1" for "XP0314" and "0" for
                // "XP0238", so this balance takes the rewriting path.
                program.Instrument.ServiceData["XP0314"] = "\"LO.1\"";
                program.Instrument.ServiceData["XP0238"] = "0";
                await program.ConnectAsync();
                var activity = await program.StartAsync<LoadCellData.LoadCellDataActivity>();
                await Program.Until(() => activity.State == LoadCellDataState.Idle);
                // The same temporary path is reused for both files, and the finally block deletes
                // it even when an assertion fails.
                string file = Path.GetTempFileName();
                try
                {
                    // OpenFile reads Base64 of UTF-8 text with one command per line. Because this
                    // file has an "XP0255" line, its two lines come back as the single command
                    // "XP0238 1 9".
                    File.WriteAllText(file, Convert.ToBase64String(Encoding.UTF8.GetBytes("XP0222 5 7\nXP0255 2 9")));
                    activity.OpenFile(file);
                    Assert.Equal(new[] { "XP0238 1 9" }, activity.CommandList);

                    // The second file has no "XP0255" line, so nothing from the first open may
                    // still apply and both commands must come back unchanged.
                    File.WriteAllText(file, Convert.ToBase64String(Encoding.UTF8.GetBytes("XP0222 5 7\nXP0222 6 8")));
                    activity.OpenFile(file);
                    Assert.Equal(new[] { "XP0222 5 7", "XP0222 6 8" }, activity.CommandList);
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public async Task CompactLoadCellData_SwitchesTheBalanceOnToMode0WithoutARestartAndReadsItsSerialNumber()
        {
            using (var program = new Program("AX26"))
            {
                await program.ConnectAsync();

                var activity = await program.StartAsync<CompactLoadCellData>();
                // The compact activity ends its startup in WaitingForUserInteraction, not in Idle
                // as the XP activity does.
                await Program.Until(() => activity.State == LoadCellDataState.WaitingForUserInteraction);

                Assert.Equal(Program.SerialNumber, activity.ActSerialNumber);
                // "XP0600 0" must have been sent, yet ServiceMode stays false because this balance
                // did not start in service mode.
                Assert.Contains("XP0600 0", program.Instrument.ReceivedLines);
                Assert.False(program.Instrument.ServiceMode);
            }
        }

        [Fact]
        public async Task CompactLoadCellData_InServiceMode_RestartsTheBalanceIntoMode0AndReadsItsSerialNumber()
        {
            using (var program = new Program("UMX2"))
            {
                // The balance starts in service mode, so reaching mode 0 takes the restart path.
                // ServiceMode is false afterwards.
                program.Instrument.ServiceMode = true;
                await program.ConnectAsync();

                var activity = await program.StartAsync<CompactLoadCellData>();
                await Program.Until(() => activity.State == LoadCellDataState.WaitingForUserInteraction);

                Assert.Equal(Program.SerialNumber, activity.ActSerialNumber);
                Assert.False(program.Instrument.ServiceMode);
            }
        }
    }

    public class LoadPcbaDataTests
    {
        [Fact]
        public async Task LoadPcbaData_ReadsTheAnalogBoardsIdBeforeAFileIsChosen()
        {
            using (var program = new Program("XP205"))
            {
                program.Instrument.ServiceData["XP0362"] = "\"P1111111\"";
                await program.ConnectAsync();

                var activity = await program.StartAsync<LoadPcbaDataActivity>();
                await Program.Until(() => activity.State == LoadPcbaDataState.AwaitingFileName, 30);

                Assert.Equal("P1111111", activity.ActPcbaId);
            }
        }
    }

    public class FactoryLanguageTests
    {
        [Fact]
        public async Task FactoryLanguage_OffersTheBalancesLanguagesAndWritesTheChosenOneWithARecord()
        {
            using (var program = new Program("XP205"))
            {
                // Seeding language 2 makes the activity preselect the entry with Id 2.
                program.Instrument.FactoryLanguage = 2;
                await program.ConnectAsync();

                var activity = await program.StartAsync<FactoryLanguageActivity>();
                Assert.Equal(new[] { 0, 1, 2 }, activity.SupportedLanguages.Select(language => language.Id));
                Assert.Equal(2, activity.SelectedLanguage.Id);
                // Picks the entry by name. The instrument ends at 1, so "Deutsch" carries Id 1 in
                // the list 0, 1, 2.
                activity.SelectedLanguage = activity.SupportedLanguages.Single(language => language.Name == "Deutsch");
                await activity.Finish();

                Assert.Equal(FactoryLanguageState.Finished, activity.State);
                Assert.Equal(1, program.Instrument.FactoryLanguage);
                // Single() requires that Finish wrote exactly one record, and of this activity's
                // type.
                Assert.Equal(typeof(FactoryLanguageActivity).FullName, program.Records.Types.Single());
            }
        }
    }
}
