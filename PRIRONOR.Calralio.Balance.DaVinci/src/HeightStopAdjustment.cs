using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.HeightStop;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Responsible for moving the lift to certain extrema in order to adjust the height stop
    /// </summary>
    public class HeightStopAdjustment : IHeightStopAdjustment, ISharedExtension
    {
        /// <summary>
        /// Amount of time it takes the lift to stabilize after moving
        /// </summary>
        private const int StabilizationTime = 500;

        /// <summary>
        /// Client object that provides the interface for sending commands to the instrument
        /// </summary>
        private readonly ISicsClient _sicsClient;

        /// <param name="sicsClient">Client object that provides the interface for sending commands to the instrument</param>
        public HeightStopAdjustment(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Moves the lift fully upwards in preparation for measuring the upper height stop position
        /// </summary>
        public Task<double> GetUpperPositionAsync(CancellationToken cancellationToken)
        {
            return GetPositionAsync(cancellationToken, 1);
        }

        /// <summary>
        /// Moves the lift fully downwards in preparation for measuring the lower height stop position
        /// </summary>
        public Task<double> GetLowerPositionAsync(CancellationToken cancellationToken)
        {
            return GetPositionAsync(cancellationToken, -1);
        }

        /// <summary>
        /// Position 1 drives the lift to its top limit and -1 to its bottom limit; the finally
        /// block always sends 0 afterwards, even when the move, delay or read throws.
        /// </summary>
        private async Task<double> GetPositionAsync(CancellationToken cancellationToken, int position)
        {
            try
            {
                var positionLiftCommand = new StatusCommand(_sicsClient, "XP2404");
                positionLiftCommand.AddArgument(11); // LIFT_CONTROL
                positionLiftCommand.AddArgument(0); // GO_TO_POSITION
                positionLiftCommand.AddArgument(position);
                await positionLiftCommand.ExecuteAsync(cancellationToken, true, false);

                // Wait a bit for the lift to settle.
                await Task.Delay(StabilizationTime, cancellationToken);

                // The read is only meaningful after the lift has settled, so it must stay after
                // the delay.
                var readPositionCommand = new SingleReadCommand<double>(_sicsClient, ProcessResponse, "XP2401");
                readPositionCommand.AddArgument(1); // GET_POSITION_ANALOG;
                return await readPositionCommand.ExecuteAsync(cancellationToken, true);
            }
            finally
            {
                // make sure to reset the lift
                var resetLiftCommand = new StatusCommand(_sicsClient, "XP2404");
                resetLiftCommand.AddArgument(11); // LIFT_CONTROL
                resetLiftCommand.AddArgument(0); // GO_TO_POSITION
                resetLiftCommand.AddArgument(0);
                // CancellationToken.None is used so the reset still runs after cancellation; the
                // caller's token would already be cancelled and abort the move back to neutral.
                await resetLiftCommand.ExecuteAsync(CancellationToken.None, true, false);
            }
        }

        /// <summary>
        /// Verifies that the response has the correct number of items and correcly converts them into meaningful values
        /// </summary>
        /// <param name="data">Value recieved from the instrument</param>
        /// <returns>Double measurement of the position of the lift</returns>
        private double ProcessResponse(IReadOnlyList<string> data)
        {
            // A valid reply has exactly three items and only the third holds the position; any
            // other count is rejected before parsing.
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }
            try
            {
                // Invariant culture keeps a decimal point such as "12.5" from being misread on
                // machines whose culture uses a comma separator.
                return Double.Parse(data[2], CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // Format and overflow errors are wrapped so callers only need to handle
                // ResponseParsingException.
                throw new ResponseParsingException("Response parsing failed", e);
            }
        }
    }
}
