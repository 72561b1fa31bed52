/*
 * Tigris draft-shield doors with a fixed XY arrangement and percentage opening widths, read and
 * written through the SICS "M37" command on the client given to the constructor.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class DraftShieldDoors : Sics.Balance.DraftShieldDoors, ISharedExtension
    {
        private readonly Sics.ISicsClient _sicsClient;

        public DraftShieldDoors(Sics.ISicsClient sicsClient)
            : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public override DraftShieldDoorArrangement DraftShieldDoorArrangement
        {
            get { return DraftShieldDoorArrangement.XY; }
        }

        public override OpeningWidthOptions OpeningWidthOptions
        {
            get { return OpeningWidthOptions.Percentage; }
        }

        public override async Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken)
        {
            // Returns the single integer the balance replies with as the current opening width.
            return await new Sics.SingleIntReadCommand(_sicsClient, "M37", null).ExecuteAsync(cancellationToken);
        }

        public override async Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken)
        {
            // Sends the percent value unchanged; no range check is made here.
            await new Sics.StatusCommand(_sicsClient, "M37", null)
                .AddArgument(percent)
                .ExecuteAsync(cancellationToken);
        }
    }
}
