using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

using Prism.Commands;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    /// <summary>
    /// Checklist test that produces a result file the user can open.
    /// </summary>
    public interface ICalibrationChecklistTest : IChecklistTest
    {
        /// <summary>
        /// Gets and sets the result file full path.
        /// </summary>
        string ResultFileFullPath { get; set; }

        /// <summary>
        /// The command to open the result file.
        /// </summary>
        DelegateCommand OpenResultFileCommand { get; }
    }
}
