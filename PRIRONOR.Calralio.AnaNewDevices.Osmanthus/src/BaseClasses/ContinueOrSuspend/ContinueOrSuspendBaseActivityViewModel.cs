/*
 * View model base for the continue-or-suspend step: it wraps a ContinueOrSuspendBaseActivity and
 * only overrides the instruction text shown to the user with the localized
 * ContinueOrSuspendInstruction resource.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend
{
    public abstract class ContinueOrSuspendBaseActivityViewModel : AnaNewDevicesDefineNextStepsBaseActivityViewModel
    {
        #region Properties
        public override string DefineNextStepsInstruction => OsmanthusText.ContinueOrSuspendInstruction;
        #endregion

        #region Constructor
        public ContinueOrSuspendBaseActivityViewModel(ContinueOrSuspendBaseActivity activity) : base(activity){}
        #endregion
    }
}
