/*
 * Gives the Micro balance fixed draft shield door behaviour: no door arrangement, no opening width
 * options, an opening that always reads 100 percent, and a width change that is refused.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Micro
{
    /// <inheritdoc cref="IDraftShieldDoors" />
    public class DraftShieldDoors : PRIRONOR.Calralio.Sics.Balance.DraftShieldDoors, ISharedExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DraftShieldDoors"/> class.
        /// </summary>
        /// <param name="sicsClient">SICS client to connect</param>
        public DraftShieldDoors(ISicsClient sicsClient) : base(sicsClient)
        {
        }

        /// <inheritdoc />
        public override DraftShieldDoorArrangement DraftShieldDoorArrangement => DraftShieldDoorArrangement.NotApplicable;

        /// <inheritdoc />
        public override OpeningWidthOptions OpeningWidthOptions => OpeningWidthOptions.None;

        /// <inheritdoc />
        public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken)
        {
            // Completes at once without contacting the balance; the token is not checked.
            return Task.FromResult(100);
        }

        /// <inheritdoc />
        public override Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken)
        {
            // Throws before any task exists, so the exception reaches the caller at the call
            // itself rather than on await.
            throw new System.InvalidOperationException("Operation not supported");
        }

    }
}
