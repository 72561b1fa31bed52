/*
 * A per-module calibration checklist test that adds a command to open the result storage location,
 * enabled only while a result file path is set.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public class CalibrationChecklistTest : ChecklistTestBase, ICalibrationChecklistTest
    {
        public DelegateCommand OpenResultFileCommand { get; }

        private string _resultFileFullPath = string.Empty;
        public string ResultFileFullPath
        {
            get
            {
                return _resultFileFullPath;
            }
            set
            {
                // Raising CanExecuteChanged on a real change lets bound buttons enable or disable
                // as the path is set or cleared.
                if (value != _resultFileFullPath)
                {
                    _resultFileFullPath = value;
                    OpenResultFileCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public CalibrationChecklistTest(ITestList testList, IChecklistItems manualChecklist, IAquariusBaseModuleManager moduleManager, IModuleData moduleData, int moduleNumber = 1, bool isExpanded = false)
            : base(testList, manualChecklist, moduleManager, moduleData, moduleNumber, isExpanded)
        {
            OpenResultFileCommand = new DelegateCommand(OpenResultFile, CanOpenResultFile);
        }

        public bool CanOpenResultFile()
        {
            // Only the empty string disables the command; a null path compares unequal and counts
            // as set.
            return ResultFileFullPath != string.Empty;
        }

        public virtual void OpenResultFile()
        {
            try
            {
                // Opens the calibration export storage path constant, not the stored result file
                // path; any exception from starting the process is discarded.
                System.Diagnostics.Process.Start(AquariusConstants.CalibrationExportStoragePath);
            }
            catch
            {
                // Ignored
            }
        }
    }
}
