/*
 * Names started, running and failed states for outer and inner barcode and smart-sample reader
 * tests, plus ready and reset.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    /// <summary>
    /// ReadyState is 12, so the default value 0 is BarcodeOuterTestStartedState.
    /// </summary>
    public enum BarcodeRfIdTestState
    {
        BarcodeOuterTestStartedState = 0,
        BarcodeInnerTestStartedState,
        SmartSampleOuterTestStartedState,
        SmartSampleInnerTestStartedState,
        BarcodeOuterTestRunningState,
        BarcodeInnerTestRunningState,
        SmartSampleOuterTestRunningState,
        SmartSampleInnerTestRunningState,
        BarcodeOuterTestFailedState,
        BarcodeInnerTestFailedState,
        SmartSampleOuterTestFailedState,
        SmartSampleInnerTestFailedState,
        ReadyState,
        ResetMechanicsState
    }
}
