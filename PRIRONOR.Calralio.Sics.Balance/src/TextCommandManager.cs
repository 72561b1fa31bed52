/*
 * Runs text commands on the balance through the shared client, either one at a time or as a list.
 * For a list, each string becomes its own TextCommand and runs in order. Syntax and
 * response-parsing failures are counted and skipped, while any other exception is logged and
 * rethrown, which ends the run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class TextCommandManager : ITextCommandManager, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        Logging.ILogger logger = new Logging.Logger();

        public TextCommandManager(ISicsClient sicsClient)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
        }

        public async Task<int> LoadCommandListAsync(List<string> commandList, CancellationToken cancellationToken)
        {
            if (commandList == null)
            {
                throw new ArgumentNullException(nameof(commandList));
            }


            // Example: with three commands where the second raises SyntaxErrorException, the third
            // still runs and the method returns 1.
            int errorCounter = 0;
            foreach (var s in commandList)
            {
                try
                {
                    var command = new TextCommand(_sicsClient, s);
                    // skipLgDefaultAnswer is passed as true only on this list path; the
                    // single-command path leaves it unset.
                    await command.ExecuteAsync(cancellationToken, skipLgDefaultAnswer:true);
                }
                catch (SyntaxErrorException)
                {
                    errorCounter++;
                }

                catch (ResponseParsingException)
                {
                    errorCounter++;
                }

                catch(Exception exception)
                {
                    // Commands already sent stay executed, and the error count gathered so far is
                    // not returned when this rethrows.
                    logger.Error(exception);
                    throw;
                }
            }
            return errorCounter;
        }

        public async Task LoadSingleCommandAsync(string singleCommand, CancellationToken cancellationToken)
        {
            if (singleCommand == null)
            {
                throw new ArgumentNullException(nameof(singleCommand));
            }

            var command = new TextCommand(_sicsClient, singleCommand);
            await command.ExecuteAsync(CancellationToken.None);
        }
    }
}
