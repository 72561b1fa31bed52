/*
 * View model for the model-type loading activity, which reports by default that a reset button is
 * offered.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType
{
	public abstract class LoadModelTypeBaseActivityViewModel : ModifyDataActivityViewModel
	{
		/// <summary>
		/// Subclasses override this to hide the reset button.
		/// </summary>
		public virtual bool HasResetButton => true;

		public LoadModelTypeBaseActivityViewModel(LoadModelTypeBaseActivity activity) : base(activity)
		{
		}
	}
}
