/*
 * Lists the partial volumes of ten, fifty and one hundred percent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public enum PartialVolume
    {
        TenPercent,

        FiftyPercent,

        OneHundredPrecent
    }
}
