/*
 * States of a lifting-lever test, including removing and mounting a cover and checking two lever
 * positions.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.LiftingLever
{
    public enum LiftingLeverState
    {
        Ready,
        Running,
        Error,
        RemoveCover,
        MountCover,
        TestLiftingLeverWeighingPos,
        TestLiftingLeverPipettingPos,
        ReadyToFinish,
    }
}
