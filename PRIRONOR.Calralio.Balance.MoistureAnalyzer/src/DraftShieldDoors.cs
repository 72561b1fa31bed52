/*
 * Describes both draft shield doors as manually operated, with no opening width support. Reading
 * the width always yields 0, and setting it completes at once without contacting the device.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

public class DraftShieldDoors : Sics.Balance.DraftShieldDoors
{
    public DraftShieldDoors(ISicsClient sicsClient) : base(sicsClient)
    {
    }

    public override DraftShieldDoorArrangement DraftShieldDoorArrangement =>
        DraftShieldDoorArrangement.LeftDoorManuallyOperatedRightDoorManuallyOperated;

    public override OpeningWidthOptions OpeningWidthOptions => OpeningWidthOptions.None;
    public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken) => Task.FromResult(0);
    /// <summary>
    /// The percent argument is ignored.
    /// </summary>
    public override Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken) => Task.FromResult(0);
}
