/*
 * Reads "I14" list entries from a device client by index, starting at 0 and stopping at the first
 * index whose read throws, and returns one string list per index. GetAllBalanceInfo takes a lock
 * shared by all instances. It has CollectAllI14Data clear and refill the static list through
 * GetParameterListAsync, then copies the list before releasing the lock.
 */
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Ana
{
    public class I14Reader
    {
        
        /// <summary>
        /// Static, so every instance shares and clears the same list; calls take turns using it and
        /// each caller receives its own copy of the result.
        /// </summary>
        private static readonly List<List<string>> _allI14Data = new List<List<string>>();

        /// <summary>
        /// An initial and maximum count of 1 lets only one caller at a time, across all instances,
        /// clear and refill the shared list.
        /// </summary>
        private static readonly SemaphoreSlim _allI14DataLock = new SemaphoreSlim(1, 1);

        public async Task<List<List<string>>> GetAllBalanceInfo(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            await _allI14DataLock.WaitAsync();
            try
            {
                await CollectAllI14Data(sicsClient, cancellationToken);
                // Copying the outer list means the next call's Clear cannot empty a result already
                // returned; each inner list is created new per index and is never cleared
                // afterwards.
                return new List<List<string>>(_allI14Data);
            }
            finally
            {
                _allI14DataLock.Release();
            }
        }

        private async Task CollectAllI14Data(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            var isIndexOk = true;
            var index = 0;
            _allI14Data.Clear();

            // Any exception ends the loop, including cancellation, so the result holds the entries
            // read so far; e.g. if indices 0 to 4 succeed and 5 throws, five lists are returned.
            while (isIndexOk)
            {
                try
                {
                    List<string> testI14 = await GetParameterListAsync(index, sicsClient, cancellationToken);

                    _allI14Data.Add(testI14);
                    index++;
                }
                catch (Exception)
                {
                    isIndexOk = false;
                }
            }
        }

        private async Task<List<string>> GetParameterListAsync(int argument,
            ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            List<string> listString = new List<string>();
            var command = new ListReadCommand(sicsClient,
                 data =>
                 {
                     // Only rows of exactly four fields are accepted, and the fourth field (index
                     // 3) is the one kept.
                     if (data.Count != 4)
                         throw new ResponseParsingException();

                     listString.Add(data[3]);
                 }, "I14", null);
            await command.AddArgument(argument).ExecuteAsync(cancellationToken, true, false);
            return listString;
        }
    }
}
