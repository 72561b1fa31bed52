/*
 * Describes the draft shield as a single door opening to a hook, with no selectable opening width.
 * Reading the width always returns 100 percent without contacting the device. Setting the width
 * throws InvalidOperationException, so any caller that sets a width must expect that exception.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP_Micro
{
    public class DraftShieldDoors : Sics.Balance.DraftShieldDoors, ISharedExtension
    {
        public DraftShieldDoors(ISicsClient sicsClient) : base(sicsClient) { }

        public override DraftShieldDoorArrangement DraftShieldDoorArrangement { get { return DraftShieldDoorArrangement.OneDoorOpenHook; } }

        public override OpeningWidthOptions OpeningWidthOptions { get { return OpeningWidthOptions.NoOption; } }

        public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken)
        {
            return Task.FromResult<int>(100);
        }

        public override Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken)
        {
            throw new System.InvalidOperationException("Operation not supported");
        }
    }
}
