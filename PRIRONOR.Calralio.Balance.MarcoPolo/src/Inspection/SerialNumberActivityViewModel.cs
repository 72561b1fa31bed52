/*
 * Concrete view model that passes the serial-number activity and the event notifier straight to
 * the inherited base view model and adds nothing else.
 */
using System.CodeDom.Compiler;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Inspection
{
    public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
    {
        public SerialNumberActivityViewModel(SerialNumberActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
