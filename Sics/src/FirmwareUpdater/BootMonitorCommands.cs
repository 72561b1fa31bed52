using System;

namespace PRIRONOR.Calralio.Sics.FirmwareUpdater
{
    /// <summary>
    /// "XP3101": the hardware identification the firmware must be built for, e.g.
    /// "XP3101 A "HW-4711"".
    /// </summary>
    public class HardwareIdentificationCommand : SicsCommand
    {
        public HardwareIdentificationCommand(ISicsClient sicsClient)
            : base(sicsClient, "XP3101")
        {
        }

        public string HardwareId { get; private set; }

        protected override State OnNewResponse(Response response)
        {
            if (response.Data.Count != 2 || response.Data[0] != "A")
            {
                throw new CommandFailedException(response, "The hardware identification could not be read.");
            }

            HardwareId = response.Data[1];
            return State.Completed;
        }
    }

    /// <summary>
    /// "XP3102": erases the program memory of the boot monitor's device; "B" lines report
    /// progress, "A" the end.
    /// </summary>
    public class MemoryEraseCommand : StatusCommand
    {
        public MemoryEraseCommand(ISicsClient sicsClient)
            : base(sicsClient, "XP3102")
        {
            TimeoutMs = 60000;
        }
    }

    /// <summary>
    /// "XP3103 n": programs the n records of an S-record file. The device asks for each record
    /// with "XP3103 B i" (i records stored so far), and each record is sent as its own line
    /// within the command; "XP3103 A" ends it.
    /// </summary>
    public class MemoryProgrammingCommand : StatusCommand
    {
        private readonly SRecordFile _file;
        private readonly Action _progressChanged;
        private int _sent;

        public MemoryProgrammingCommand(ISicsClient sicsClient, SRecordFile file, Action progressChanged)
            : base(sicsClient, "XP3103")
        {
            _file = file ?? throw new ArgumentNullException(nameof(file));
            _progressChanged = progressChanged;
            AddArgument(file.Records.Count);
        }

        public int ProgressPercent => _file.Records.Count == 0 ? 100 : _sent * 100 / _file.Records.Count;

        protected override State OnNewResponse(Response response)
        {
            var state = base.OnNewResponse(response);
            if (state == State.IsRunning)
            {
                if (_sent >= _file.Records.Count)
                {
                    throw new CommandFailedException(response, "The device asks for more records than the file holds.");
                }

                var processor = SicsProcessor as ISicsProcessor
                    ?? throw new InvalidOperationException("Programming needs a processor that can send within a command.");
                processor.SendEmbeddedLineAsync(this, _file.Records[_sent]).GetAwaiter().GetResult();
                _sent++;
            }
            else
            {
                _sent = _file.Records.Count;
            }

            _progressChanged?.Invoke();
            return state;
        }
    }
}
