/*
 * Wraps an editable list of functional test tool data in an activity. On initialization it asks
 * the list to load its data, and then continues the base initialization. Proceed saves the list
 * before it raises completion. Error and unsaved-data status come straight from the list.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    public class ManageFunctionalTestToolsActivity : BaseActivity
    {
        private readonly IFunctionalTestToolsDataList _functionalTestToolDataList;

        public override string Name => AquariusText.FunctionalTestToolsTitle;

        public IFunctionalTestToolsDataList FunctionalTestToolDataList => _functionalTestToolDataList;

        public bool HasErrors => FunctionalTestToolDataList.HasErrors;

        public override bool HasUnsavedData => FunctionalTestToolDataList.HasUnsavedData;

        public ManageFunctionalTestToolsActivity(IFunctionalTestToolsDataList functionalTestToolDataList)
        {
            // The constructor throws on a null list, so every member below can use it without a
            // null check.
            if (functionalTestToolDataList == null)
            {
                throw new ArgumentNullException(nameof(functionalTestToolDataList));
            }

            _functionalTestToolDataList = functionalTestToolDataList;
        }

        /// <summary>
        /// The data is loaded before the base initialization runs.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            _functionalTestToolDataList.InitializeData();
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Save runs before RaiseCompleted, so completion is only signalled if Save returns without
        /// throwing.
        /// </summary>
        public void Proceed()
        {
            FunctionalTestToolDataList.Save();
            RaiseCompleted();
        }
    }
}
