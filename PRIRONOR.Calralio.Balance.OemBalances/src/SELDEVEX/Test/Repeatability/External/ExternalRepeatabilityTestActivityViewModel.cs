/*
 * Drives the reset of the external repeatability test from the view. When the activity holds
 * unsaved data, the user must confirm through an OK/Cancel dialog; otherwise the reset runs at
 * once. Either way the activity is reset and the view model reloads its values from the model. A
 * second reload is coordinated through the activity's WaitForResetDefaults and
 * WaitForResetDefaultsNotRequired flags, which its ResetInternal sets after restoring the default
 * settings.
 */
using System;
using Prism.Interactivity.InteractionRequest;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.External
{
    /// <summary>
    /// External Repeatability Test Activity View Model
    /// </summary>
    public class ExternalRepeatabilityTestActivityViewModel : ExternalRepeatabilityBaseTestActivityViewModel
    {
        /// <summary>
        /// External OemBalance device does not have a Users manual.
        /// </summary>
        public override bool SopTestProceduresLinkVisible => false;

        /// <summary>
        /// ExternalRepeatabilityTestActivityViewModel Constructor
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="eventNotifier"></param>
        /// <param name="mediaManager"></param>
        public ExternalRepeatabilityTestActivityViewModel(ExternalRepeatabilityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
                        : base(activity,
                                eventNotifier,
                                mediaManager)
        {
            
        }

        /// <summary>
        /// <see cref="RepeatabilityBaseTestActivityViewModel.Reset"/>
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
            ((ExternalRepeatabilityTestActivity)Activity).WaitForResetDefaults = true;

            if (!((ExternalRepeatabilityTestActivity)Activity).WaitForResetDefaultsNotRequired)
            {
                await Task.Run(() =>
                {
                    while (((ExternalRepeatabilityTestActivity)Activity).WaitForResetDefaults) ;
                    ResetToModelValues();
                });
            }

            ((ExternalRepeatabilityTestActivity)Activity).WaitForResetDefaultsNotRequired = false;
        }
    }
}
