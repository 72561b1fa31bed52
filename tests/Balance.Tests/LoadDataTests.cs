/*
 * Loads analog PCBA commands from a file into the balance through LoadPcbaDataActivity, then
 * checks what reaches the command manager and the records. OpenFile writes a temp file and makes
 * Decrypt return XML whose key is the given id, while the balance reports the id P1. It activates
 * the activity, sets the file name and proceeds once. LoadCommandListAsync copies each command
 * list it receives into _sent. Each test instance gets its own temp file, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.LoadData;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// Loading the analog PCBA data from an encrypted portal file into the balance.
    /// </summary>
    public sealed class LoadDataTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        private readonly RecordSpy _records = new RecordSpy();
        private readonly List<string> _sent = new List<string>();

        public void Dispose() => File.Delete(_file);

        private async Task<LoadPcbaDataActivity> OpenFile(string pcbaIdInFile)
        {
            // Decrypt ignores its argument and returns the same XML on every call, so the content
            // written here only has to exist.
            File.WriteAllText(_file, "ENCRYPTED\n");
            // The parameters hold two lines separated by a newline, and the first test expects
            // them as two separate commands.
            var arm = Fake<IArmService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["Decrypt"] = a => "<data><context>AnalogPcba</context><key>" + pcbaIdInFile + "</key><parameters>XA1001 1\nXA1002 2</parameters></data>",
            });
            var commands = Fake<ITextCommandManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["LoadCommandListAsync"] = a => { _sent.AddRange((List<string>)a[0]); return Task.FromResult(0); },
            });
            var balance = Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>> { ["GetAnalogPcbacId"] = a => Task.FromResult("P1") });
            var activity = new LoadPcbaDataActivity(arm, commands, balance, _records,
                Fake<IBalanceModeManager>.Create(new Dictionary<string, Func<object[], object>>()), Fake<ICore>.Create(new Dictionary<string, Func<object[], object>>()));
            // ActivatedAsync runs before FileName is set, and the single Proceed afterwards hands
            // the file to the activity.
            await activity.ActivatedAsync();
            activity.FileName = _file;
            activity.Proceed();
            return activity;
        }

        [Fact]
        public async Task CommandsOfTheFileAreLoadedIntoTheBalanceAndRecorded()
        {
            var activity = await OpenFile("P1");

            // Two more proceeds after the one in OpenFile bring a file whose id matches to
            // FileLoadedToDevice.
            activity.Proceed();
            activity.Proceed();

            Assert.Equal(LoadPcbaDataState.FileLoadedToDevice, activity.State);
            Assert.Equal(new[] { "XA1001 1", "XA1002 2" }, _sent);
            Assert.Equal(1, _records.Finished);
        }

        [Fact]
        public async Task FileOfAnotherPcbaAsksForConfirmation()
        {
            var activity = await OpenFile("P2");

            // The id P2 differs from the balance's P1, so the activity stops to ask for
            // confirmation and nothing is sent.
            Assert.Equal(LoadPcbaDataState.AwaitingWrongIdConfirmation, activity.State);
            Assert.Empty(_sent);
        }
    }
}
