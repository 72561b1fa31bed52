/*
 * Abstract view model that binds a SerialNumberBaseActivity to the generic modify-data view model.
 * It supplies the serial number instruction text and hides the reset button. Both constructors
 * pass straight to the base, and one also takes a media manager.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber
{
    public abstract class SerialNumberBaseActivityViewModel : ModifyDataActivityViewModel
    {
        protected override string InstructionText => AquariusText.SerialNumberInstruction;

		#region Reset
        public override bool ShowResetButton => false;
        #endregion Reset

		public SerialNumberBaseActivityViewModel(SerialNumberBaseActivity activity)
            : base(activity)
        { 
       
    }
		public SerialNumberBaseActivityViewModel(SerialNumberBaseActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
		{

		}
	}

}
