/*
 * Runs the firmware updater's boot monitor steps against a Balance reached through a PtyBalance
 * pseudo-terminal. The firmware is a temporary file that each test writes: an S0 header built from
 * a hardware identification, then the fixed Records. xUnit makes a new instance per test, so every
 * test has its own balance, port, file and updater. Dispose releases the updater before the port,
 * then deletes the file. The tests check that matching hardware ends with the records in program
 * memory and the balance out of the boot monitor, and that other hardware fails with memory
 * unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Sics.FirmwareUpdater;
using SicsBalance;
using Xunit;

namespace PRIRONOR.Calralio.Sics.Tests
{
    /// <summary>
    /// The boot monitor steps of the firmware update over the stand-in's serial port.
    /// </summary>
    public sealed class FirmwareUpdateTests : IDisposable
    {
        /// <summary>
        /// Only these records, not the header, are expected in the balance's program memory after a
        /// successful update.
        /// </summary>
        private static readonly string[] Records =
        {
            "S1130000000102030405060708090A0B0C0D0E0F74",
            "S9030000FC"
        };

        private readonly Balance _balance = new Balance();
        private readonly PtyBalance _port;
        private readonly string _file = Path.GetTempFileName();
        private readonly Updater _updater;

        public FirmwareUpdateTests()
        {
            _port = new PtyBalance(_balance);
            // The balance is put in its boot monitor before the updater is built, so the updater's
            // first exchange meets the boot monitor.
            _balance.StartBootMonitor();
            _updater = new Updater { InterfaceName = _port.SlaveName, Firmware = new Firmware(_file) };
        }

        public void Dispose()
        {
            // The updater is disposed before the port it talks through.
            _updater.Dispose();
            _port.Dispose();
            File.Delete(_file);
        }

        [Fact]
        public async Task FirmwareForThisHardwareIsProgrammedAndTheBalanceRestarts()
        {
            File.WriteAllLines(_file, new[] { Header("HW-4711") }.Concat(Records));

            await _updater.EnterUpdateModeAsync(CancellationToken.None);
            await _updater.UpdateAsync(CancellationToken.None);

            Assert.Equal("HW-4711", _updater.Identification);
            Assert.Equal(FirmwareUpdaterState.UpdateCompleted, _updater.State);
            Assert.Equal(100, _updater.ProgressPercent);
            Assert.Equal(Records, _balance.ProgramMemory);
            // After a successful update the balance is left at 57600 baud.
            Assert.Equal(57600, _balance.BaudRate);
            Assert.False(_balance.InBootMonitor);
        }

        [Fact]
        public async Task FirmwareForOtherHardwareIsRefusedBeforeTheMemoryIsTouched()
        {
            File.WriteAllLines(_file, new[] { Header("HW-9999") }.Concat(Records));
            // A record placed in memory beforehand, so the final assertion can show that the
            // refused update changed nothing.
            _balance.ProgramMemory.Add("S5030001FB");

            await _updater.EnterUpdateModeAsync(CancellationToken.None);
            await Assert.ThrowsAsync<InvalidOperationException>(() => _updater.UpdateAsync(CancellationToken.None));

            Assert.Equal(FirmwareUpdaterState.UpdateFailed, _updater.State);
            Assert.Equal(new[] { "S5030001FB" }, _balance.ProgramMemory);
        }

        /// <summary>
        /// An S0 record whose text is the hardware identification.
        /// </summary>
        private static string Header(string hardwareId)
        {
            // The count byte is the identification's length plus 3: two zero address bytes and the
            // checksum. For "HW-4711", 7 characters give 10, written "0A".
            var bytes = new byte[] { (byte)(hardwareId.Length + 3), 0, 0 }.Concat(hardwareId.Select(c => (byte)c)).ToList();
            // The checksum is the ones' complement of the byte sum; the sum is an int, and the
            // cast keeps only the low 8 bits of its complement.
            bytes.Add((byte)~bytes.Sum(b => b));
            return "S0" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        private sealed class Updater : FirmwareUpdaterBase
        {
            /// <summary>
            /// The base is given null for both constructor arguments; the tests set only
            /// InterfaceName and Firmware.
            /// </summary>
            public Updater()
                : base(null, null)
            {
            }
        }

        private sealed class Firmware : IFirmware
        {
            public Firmware(string file)
            {
                File = file;
            }

            public string Name => "Test firmware";
            public string Remarks => string.Empty;
            public string Version => "2.31.0";
            public DateTime ReleaseDate => DateTime.Today;
            public string File { get; }
            public string SubFile1 => null;
        }
    }
}
