/*
 * Base preparation activity that fixes its displayed name to the localized preparation title and
 * passes the preparation lists and record service on to the shared base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
    using Record;
    using Properties;

    public abstract class PreparationBaseActivity : AnaNewDevicesPreparationBaseActivity
    {
        public override string Name => AquariusText.PreparationTitle;

        public PreparationBaseActivity(IPreparationList preparationList, IPreparationFileList preparationFileList, IRecordService recordService)
            : base(preparationList, preparationFileList, recordService)
        {
        }
    }
}
