using PRIRONOR.Calralio.ExportInterface.ExportData;
using PRIRONOR.Calralio.MediaManager;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Record;
// ReSharper disable once RedundantUsingDirective
using System.Windows;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.IO;
using PRIRONOR.Calralio.Common.Extensions;
using PRIRONOR.Calralio.ExceptionHandling.Exceptions;
using PRIRONOR.Calralio.MediaSignal;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMF.Configuration
{
    /// <summary>
    /// Adds nothing to the base view model; it gives the WMF activity its own view model type for
    /// lookup.
    /// </summary>
    public class LoadDataActivityViewModel : Balance.Workflow.Configuration.LoadDataActivityViewModel
    {
        #region CTORS
        public LoadDataActivityViewModel(LoadDataActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }


        #endregion
    }
}
