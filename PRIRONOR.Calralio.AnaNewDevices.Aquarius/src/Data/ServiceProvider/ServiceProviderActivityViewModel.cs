/*
 * Gives the service provider form one instruction that is the same in every state. It also
 * supplies empty texts for the not-in-DSM and different-customer cases.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceProvider
{
    public class ServiceProviderActivityViewModel : ModifyMultipleDataActivityViewModel
    {
        /// <summary>
        /// Empty strings leave no message for these two cases.
        /// </summary>
        protected override string NotInDsmInstruction => string.Empty;
        
        protected override string HasDifferentCustomerIdInstruction => string.Empty;


        public override Instruction Instruction => new Instruction(Properties.AquariusText.ServiceProviderInstruction, Properties.AquariusText.ClickOnFinishToLoadData);

        public ServiceProviderActivityViewModel(ServiceProviderActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
