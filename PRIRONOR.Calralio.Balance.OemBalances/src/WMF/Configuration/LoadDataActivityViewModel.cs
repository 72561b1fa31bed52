/*
 * View model for the load-data activity that adds nothing of its own: the constructor takes this
 * namespace's LoadDataActivity and the media manager and hands both to the general base view
 * model.
 */
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Record;
// ReSharper disable once RedundantUsingDirective
using System.Windows;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMF.Configuration
{
    public class LoadDataActivityViewModel : Calralio.Balance.Workflow.Configuration.LoadDataActivityViewModel
    {
        #region CTORS
        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }


        #endregion
    }
}
