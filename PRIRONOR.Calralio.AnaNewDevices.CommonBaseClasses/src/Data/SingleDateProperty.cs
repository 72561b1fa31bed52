/*
 * Concrete wrapper that adds nothing, passing the date info straight to its base constructor.
 */
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public class SingleDateProperty : SingleDateBaseProperty
    {
        public SingleDateProperty(DateProperty dateInfo) : base(dateInfo)
        {
        }
    }
}
