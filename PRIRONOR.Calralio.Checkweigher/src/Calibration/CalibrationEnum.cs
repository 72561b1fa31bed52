/*
 * States of the calibration activity, covering preparing and transferring an order and then
 * checking for and transferring results, plus its online or manual mode.
 */
namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    public enum CalibrationActivityState
    {
        Initializing,
        NoOrder,
        OrderExpired,
        OrderReady,
        OrderTransferring,
        OrderTransferred,
        OrderTransferFailed,
        CheckingForResults,
        NoResultsAvailable,
        ResultsTransferred,
        ResultTransferFailed,
		Finished
	}

    public enum CalibrationActivityMode
    {
        Online,
        Manual
    }
}
