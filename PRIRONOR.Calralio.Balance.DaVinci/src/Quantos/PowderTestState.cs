/*
 * States of a powder test, from data entry through dosing to finish, with separate states for
 * zeroing, head type, dosage, vial, unit and door problems.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public enum PowderTestState
    {
        EnterPowderTestData = 0,
        /// <summary>
        /// Only the first value is fixed; the rest count up, so Finished is 18.
        /// </summary>
        IdleState,
        InPreparationState,
        DosingState,
        ErrorState,
        ReadyToFinish,
        SetZeroErrorState,
        InZeroingState,
        MotorMoving,
        RfIdDataReading,
        SwitchingMode,
        TestHeadDataAndMoveState,
        InWrongHeadTypeState,
        InNoDosagesAvailableState,
        InDosagesLess10State,
        NoVialFoundState,
        WrongUnitState,
        DoorProblemsState,
        Finished,
        // Other names the code uses for these values.
        BalanceModeNotReady
    }
}
