using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity
{
    /// <summary>
    /// Whether the balance's level changed since it was last levelled.
    /// </summary>
    public enum LevelChange
    {
        Unchanged,
        Changed
    }

    /// <summary>
    /// The balance's answer to "LEVEL".
    /// </summary>
    public class Level
    {
        public Level(LevelChange change)
        {
            Change = change;
        }

        public LevelChange Change { get; }
    }

    /// <summary>
    /// The commands and identifiers the sensitivity adjustments of the laboratory balances send.
    /// </summary>
    public static class Sics
    {
        /// <summary>
        /// The built-in weight the internal calibration ("INTERNAL_CAL_VALUE id") uses.
        /// </summary>
        public const int INTERNAL_SENSITIVITY_WEIGHT_ID = 1;

        /// <summary>
        /// The calibration with the external weight.
        /// </summary>
        public const string SENSITIVITY_CALIBRATION = "SENSITIVITY_CALIBRATION";

        /// <summary>
        /// The time, read from the balance in seconds, that a calibration of an approved balance may
        /// take; returned in milliseconds.
        /// </summary>
        public static async Task<int> GetLegalRequestTimeout(ISicsClient sicsClient)
        {
            int seconds = await new SingleIntReadCommand(sicsClient, "LEGAL_REQUEST_TIMEOUT").ExecuteAsync(CancellationToken.None);
            return seconds * 1000;
        }

        /// <summary>
        /// Asks the balance for its level ("LEVEL": 0 unchanged, any other value changed) every half
        /// second until the answer satisfies the condition.
        /// </summary>
        public static async Task Execute(this ISicsClient sicsClient, string requestCode, Func<Level, bool> until, CancellationToken cancellationToken)
        {
            while (true)
            {
                var level = await new SingleReadCommand<Level>(sicsClient,
                    data => new Level(SingleFieldIsZero(data) ? LevelChange.Unchanged : LevelChange.Changed), requestCode)
                    .ExecuteAsync(cancellationToken);
                if (until(level))
                {
                    return;
                }

                await Task.Delay(500, cancellationToken);
            }
        }

        private static bool SingleFieldIsZero(System.Collections.Generic.IReadOnlyList<string> data)
        {
            if (data.Count != 2)
            {
                throw new ResponseParsingException();
            }

            return data[1] == "0";
        }
    }
}
