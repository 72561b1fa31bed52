/*
 * Decides in three stages whether the connected balance supports this feature, and provides one
 * command that runs it with a long timeout. CheckSupportAsync reads the node's board identifier
 * over the SICS client, then checks the terminal software version, then sends a second query. It
 * returns at the first stage that fails and returns Unsupported on any exception. FormatAsync
 * sends the second query's command with argument 1.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    public abstract class AlibiMemory : IAlibiMemory, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        private readonly IModularBalance _balance;
        /// <summary>
        /// Lowest accepted board identifier, compared by character code: with 'C' as minimum, a
        /// reported 'D' passes and a 'B' fails.
        /// </summary>
        private readonly char _minimumPcbIndex;

        protected AlibiMemory(ISicsClient sicsClient, IModularBalance balance, char minimumPcbIndex)
        {
            _sicsClient = sicsClient;
            _minimumPcbIndex = minimumPcbIndex;
            _balance = balance;
        }

        public async Task<AlibiMemorySupport> CheckSupportAsync(CancellationToken cancellationToken)
        {
            var supported = false;
            try
            {
                await new ListReadCommand(_sicsClient, delegate (IReadOnlyList<string> data)
                {
                    // Only a five-field reply with "1" and "CR" in fields 1 and 2 and a single
                    // character in field 4 is read; any other reply leaves supported false and
                    // gives NodeNotSupported.
                    if (data.Count == 5 && data[1] == "1" && data[2] == "CR" && data[4].Length == 1)
                    {
                        var pcbID = data[4].ToCharArray()[0];
                        supported = pcbID >= _minimumPcbIndex;
                    }
                }, "XM1025").ExecuteAsync(cancellationToken);
                if (!supported) return AlibiMemorySupport.NodeNotSupported;
                // Reset so the version stage starts from false instead of keeping the board
                // result.
                supported = false;
                var softwareVersion = await _balance.GetTerminalSoftwareVersionAsync(cancellationToken);
                var versions = softwareVersion.Split('.');
                if (int.Parse(versions[0]) > 2)
                {
                    supported = true;
                }
                else if (int.Parse(versions[0]) == 2)
                {
                    if (int.Parse(versions[1]) > 0)
                    {
                        supported = true;
                    }
                    else if (int.Parse(versions[1]) == 0)
                    {
                        if (int.Parse(versions[2]) > 203)
                        {
                            supported = true;
                        }
                        else if (int.Parse(versions[2]) == 203)
                        {
                            if (int.Parse(versions[3]) > 36)
                            {
                                supported = true;
                            }
                        }
                    }
                }

                if (!supported) return AlibiMemorySupport.Unsupported;

                await new ListReadCommand(_sicsClient, delegate (IReadOnlyList<string> data)
                {
                    if (data.Count >= 1 && data[0] == "A")
                    {
                        supported = true;
                    }
                }, "XP0704").ExecuteAsync(cancellationToken);
                if (!supported) return AlibiMemorySupport.Unsupported;
            }
            catch (System.Exception)
            {
                return AlibiMemorySupport.Unsupported;
            }

            return AlibiMemorySupport.Supported;
        }

        public Task FormatAsync(CancellationToken cancellationToken)
        {
            var command = new StatusCommand(_sicsClient, "XP0704");
            command.AddArgument(1);
            // 1,800,000 ms is 30 minutes.
            command.TimeoutMs = 1800000;
            return command.ExecuteAsync(cancellationToken);
        }
    }
}
