/*
 * View model for this family's final steps activity; it only narrows the activity type and
 * forwards both arguments to the base constructor.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps
{
    public class FinalStepsActivityViewModel : PRIRONOR.Calralio.Balance.Checklist.FinalSteps.FinalStepsActivityViewModel
    {
        public FinalStepsActivityViewModel(FinalStepsActivity activity, IMediaManager mediaManager) :
            base(activity, mediaManager)
        {
        }
    }
}
