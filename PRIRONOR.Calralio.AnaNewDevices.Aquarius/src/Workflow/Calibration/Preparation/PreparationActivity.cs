/*
 * Preparation step for calibration. It passes the calibration preparation list, the preparation
 * file list and the record service to the shared preparation base activity, and it names itself
 * with the preparation title.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation {
    public class PreparationActivity : AnaNewDevicesPreparationBaseActivity {
        public override string Name {
            get { return AquariusText.PreparationTitle; }
        }

        public PreparationActivity(ICalibrationPreparationList preparationList, ICalibrationPreparationFileList preparationFileList, IRecordService recordService) : base(preparationList, preparationFileList, recordService) {
        }
    }
}
