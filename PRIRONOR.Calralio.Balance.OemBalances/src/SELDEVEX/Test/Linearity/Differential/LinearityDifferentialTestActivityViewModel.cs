/*
 * Drives the reset of the linearity differential test from the view. When the activity holds
 * unsaved data, the user must confirm through an OK/Cancel dialog; otherwise the reset runs at
 * once. Either way the activity is reset and the view model reloads its values from the model. A
 * second reload is coordinated through two flags on the activity: ResetInternal clears
 * WaitForResetDefaults after restoring the default settings, and it sets
 * WaitForResetDefaultsNotRequired to tell this view model the defaults were already restored.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Linearity.Differential
{
    /// <summary>
    /// External Linearity Test Activity View Model
    /// </summary>
    public class LinearityDifferentialTestActivityViewModel : LinearityDifferentialBaseTestActivityViewModel
    {
        /// <summary>
        /// External OemBalance device does not have a Users manual.
        /// </summary>
        public override bool SopTestProceduresLinkVisible => false;

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="eventNotifier"></param>
        /// <param name="mediaManager"></param>
        public LinearityDifferentialTestActivityViewModel(LinearityDifferentialTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)  
                        : base(activity, 
                                eventNotifier, 
                                mediaManager)
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// <see cref="LinearityBaseTestActivityViewModel.Reset"/>
        /// </summary>
        protected override async void Reset()
        {           
            // Reset is async void, so exceptions are caught and logged here rather than left to
            // escape to the caller.
            try
            {
                if (Activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                    {
                        Title = Text.CancelConfirmationTitle,
                        Content = Text.CancelConfirmationMessage,
                    }, async r =>
                    {
                        // The callback runs when the dialog closes, outside the outer try, so it
                        // logs its own exceptions.
                        try
                        {
                        if (r.Confirmed)
                        {

                            // The activity is reset before the view model copies values from it,
                            // so the view shows the restored defaults.
                            Activity.Reset();
                            ResetToModelValues();
                            await ResetToModelValuesAgain();
                        }
                        }
                        catch (Exception exception) { Logger.Error(exception); }
                    });
                }
                else
                {
                    Activity.Reset();
                    ResetToModelValues();
                    await ResetToModelValuesAgain();
                }
            }
            catch (Exception exception) { Logger.Error(exception); }
        }

        /// <summary>
        /// Sets the wait flag, then reloads the model values once more on a background task after
        /// the activity clears that flag, unless the activity has already flagged the reset as
        /// done. The not-required flag is cleared at the end, ready for the next reset.
        /// </summary>
        private async Task ResetToModelValuesAgain()
        {
            ((LinearityDifferentialTestActivity)Activity).WaitForResetDefaults = true;

            if (!((LinearityDifferentialTestActivity)Activity).WaitForResetDefaultsNotRequired)
            {
                await Task.Run(() =>
                {
                    while (((LinearityDifferentialTestActivity)Activity).WaitForResetDefaults) ;
                    ResetToModelValues();
                });
            }

            ((LinearityDifferentialTestActivity)Activity).WaitForResetDefaultsNotRequired = false;
        }

        #endregion
    }
}
