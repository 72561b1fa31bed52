/*
 * View model for the accessories checklist activity; it adds nothing and passes the activity
 * straight to the shared checklist base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Accessories
{
    public class AccessoriesTestActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        #region Con-/Destructor

        public AccessoriesTestActivityViewModel(AccessoriesTestActivity activity) : base(activity)
        {
        }

        #endregion
    }
}
