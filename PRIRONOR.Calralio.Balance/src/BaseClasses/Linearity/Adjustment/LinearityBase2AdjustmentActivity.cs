/*
 * Extends the base linearity adjustment activity with a list of selectable linearity methods that
 * depends on the number of weights, and resets the selection after a failed run. On activation the
 * base activation finishes first, and then the list is rebuilt and its first entry becomes
 * SelectedMethod. RunAsync wraps the base run: a failure whose ExecutorResult is not Canceled
 * resets the selection and is rethrown, while a canceled run is swallowed and keeps the current
 * selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
  public  class LinearityBase2AdjustmentActivity: LinearityBaseAdjustmentActivity
    {
        #region Constructor

        public LinearityBase2AdjustmentActivity(ILinearityAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, PRIRONOR.Calralio.Record.IRecordService recordService, IBalance balance, PRIRONOR.Calralio.IEventNotifier eventNotifier)
            : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Available <see cref="LinearityMethod"/>.
        /// </summary>
        public ObservableCollection<LinearityMethod> AvailableMethods
        {
            get { return _availableMethods; }
            set
            {
                _availableMethods = value;
                RaisePropertyChanged("AvailableMethods");
            }
        }
        /// <summary>
        /// Created here rather than on activation so that Clear in OnActivatedAsync never runs on a
        /// null collection.
        /// </summary>
        private ObservableCollection<LinearityMethod> _availableMethods =
            new ObservableCollection<LinearityMethod>();


        #endregion Properties

        #region Methods

        /// <summary>
        /// Called when the activity is activated (so users can see it).
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);

            // The existing instance is cleared rather than replaced, so views bound to it keep the
            // same collection.
            AvailableMethods.Clear();
            // With one weight the list is ThreePointExternal and FivePointExternal, and
            // ThreePointExternal is selected. With two or more weights, ThreePointInternal comes
            // first and is selected.
            if (NumberOfWeights > 1)
            {
                AvailableMethods.Add(LinearityMethod.ThreePointInternal);
            }
            AvailableMethods.Add(LinearityMethod.ThreePointExternal);
            AvailableMethods.Add(LinearityMethod.FivePointExternal);

            // First cannot throw here, because the two external methods are always added.
            SelectedMethod = _availableMethods.First();
            // Clear and Add do not go through the property setter, so listeners of the property
            // itself are notified here.
            RaisePropertyChanged("AvailableMethods");
            RaisePropertyChanged("SelectedMethod");
        }

        /// <summary>
        /// Runs the adjustment test.
        /// </summary>
        /// <param name="cancellationToken"></param>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            try
            {
                await base.RunAsync(cancellationToken);
            }
            catch (Exception)
            {
                // When the adjustment reports Canceled, the exception is dropped and the selection
                // stays as it was.
                if (Adjustment.ExecutorResult != ExecutorResult.Canceled)
                {
                    SelectedMethod = _availableMethods.First();
                    // A bare throw keeps the original stack trace for callers.
                    throw;
                }
            }
        }

        #endregion Methods
    }
}
