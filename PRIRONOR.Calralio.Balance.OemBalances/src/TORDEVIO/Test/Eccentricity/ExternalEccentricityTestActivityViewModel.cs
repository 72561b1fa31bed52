/*
 * View model for the TORDEVIO external eccentricity test; it reuses the base view model and hides
 * the SOP procedures link.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Test.Eccentricity
{
    public class ExternalEccentricityTestActivityViewModel : EccentricityBaseTestActivityViewModel
    {
        /// <summary>
        /// Always false, so the view never shows the SOP test procedures link for this test.
        /// </summary>
        public override bool SopTestProceduresLinkVisible { get { return false; } }
        public ExternalEccentricityTestActivityViewModel(ExternalEccentricityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        { }
    }
}
