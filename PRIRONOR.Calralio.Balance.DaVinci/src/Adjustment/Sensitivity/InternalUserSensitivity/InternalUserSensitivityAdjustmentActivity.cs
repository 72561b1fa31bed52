/*
 * Extends the internal-user sensitivity adjustment activity so that, once activation has run, it
 * records whether the balance reports an approved model, for use by code that reads IsApproved.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;



#nullable disable

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity;

public class InternalUserSensitivityAdjustmentActivity : Calralio.Balance.Adjustment
    .Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivity
{
    /// <summary>
    /// False until activation completes, and set only after the base activation has finished, so it
    /// reflects the balance state at that moment.
    /// </summary>
    public bool IsApproved;

    public InternalUserSensitivityAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager,
        IIntUserSensitivityAdjustment userSensitivityAdjustment, ITestSpecificationProvider testSpecificationProvider,
        IRecordService recordService, ICore core) : base(balance, balanceModeManager,
        userSensitivityAdjustment, testSpecificationProvider,
        recordService, core)
    {
    }


    protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
    { 
        // Base activation runs first so that the approval query follows the standard setup.
        await base.OnActivatedAsync(cancellationToken);
        IsApproved = await _balance.IsApprovedModel(CancellationToken.None);
    }
}
