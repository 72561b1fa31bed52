/*
 * Points the shared serial-number view model at the "ServiceManual" document. The rest of its
 * behaviour comes from SerialNumberBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.SerialNumber
{
    public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
    {
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        public SerialNumberActivityViewModel(SerialNumberActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
