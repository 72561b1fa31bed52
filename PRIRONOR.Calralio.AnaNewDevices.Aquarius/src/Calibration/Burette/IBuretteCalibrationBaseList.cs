/*
 * Burette calibration test list that reports which AquariusTest values are its 10, 50 and 100
 * percent steps. AquariusTest defines three such sets: standard, reference and ISO.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public interface IBuretteCalibrationBaseList : ITestList, IUniqueExtension
    {
        AquariusTest TenPercentTestType { get; }
        AquariusTest FiftyPercentTestType { get; }
        AquariusTest OneHundredPercentTestType { get; }
    }
}
