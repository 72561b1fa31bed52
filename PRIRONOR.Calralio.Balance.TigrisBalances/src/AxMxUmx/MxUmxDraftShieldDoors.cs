/*
 * Models draft shield doors with a fixed front arrangement and no double-front option, whose
 * opening width always reads as 100 percent and cannot be changed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    public class MxUmxDraftShieldDoors : global::PRIRONOR.Calralio.Sics.Balance.DraftShieldDoors, ISharedExtension
    {
        public MxUmxDraftShieldDoors(ISicsClient sicsClient) : base(sicsClient)
        {
        }

        public override DraftShieldDoorArrangement DraftShieldDoorArrangement =>
            DraftShieldDoorArrangement.Front;

        public override OpeningWidthOptions OpeningWidthOptions => OpeningWidthOptions.NoDoubleFront;

        public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken) =>
            Task.FromResult(100);

        /// <summary>
        /// Every call throws InvalidOperationException whatever the percent, since the width stays
        /// fixed at 100.
        /// </summary>
        public override Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken)
        {
            throw new InvalidOperationException("Operation not supported");
        }
    }
}
