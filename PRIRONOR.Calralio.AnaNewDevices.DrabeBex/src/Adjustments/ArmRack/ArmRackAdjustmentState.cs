/*
 * Lists the states of the arm and rack adjustment: tower, arm and rack moves with running and
 * failed variants, XY adjustment start, save and reset, beaker-position checks with their
 * wait-result states, rack mounting and removal, and device moves.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack
{
    /// <summary>
    /// Every value is explicit and ReadyState is 8, so default(ArmRackAdjustmentState) is
    /// MovingTowerARunningState, not ReadyState; the wait-result states 29 and 30 sit apart from
    /// their check states 18 and 20.
    /// </summary>
    public enum ArmRackAdjustmentState
    {
        MovingTowerARunningState = 0,
        MovingTowerBRunningState = 1,
        MovingArmARunningState = 2,
        MovingArmBRunningState = 3,
        MovingTowerAFailedState = 4,
        MovingTowerBFailedState = 5,
        MovingArmAFailedState = 6,
        MovingArmBFailedState = 7,
        ReadyState = 8,
        MovingRackFailedState = 9,
        MovingRackRunningState = 10,
        MovingRackDoneState = 11,
        RemoveRackState = 12,
        ResetMechanicsState = 13,
        StartXyAdjustmentFailedState = 14,
        StartXyAdjustmentState = 15,
        SaveXyAdjustmentState = 16,
        SaveXyAdjustmentFailedState = 17,
        CheckOppositeBeakerPosition = 18,
        CheckOppositeBeakerPositionFailedState = 19,
        CheckLastBeakerPosition = 20,
        CheckLastBeakerPositionFailedState = 21,
        DoAdjustStepState = 22,
        MountRackState = 23,
        ResetXyAdjustmentSate = 24,
        ResetXyAdjustmentFailedSate = 25,
        MoveDeviceState = 26,
        MoveDeviceFailedSate = 27,
        TestAdjustmentState = 28,
        CheckLastBeakerPositionWaitResultState = 29,
        CheckOppositeBeakerPositionWaitResultState = 30,        
    }
}
