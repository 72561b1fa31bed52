/*
 * Services that can be asked of a connected instrument; each value's Display attribute points at a
 * localized Text resource that supplies the name shown for it.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    public enum RequestedService
    {
        /// <summary>
        /// ConnectedDeviceObject is zero, so it is what an unset field of this type reads.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.ConnectedDeviceObject))]
        ConnectedDeviceObject,
        /// <summary>
        /// The resource key is IndicationObject, without the Get prefix that the member name
        /// carries.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.IndicationObject))]
        GetIndicationObject,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.GetDeviceConfiguration))]
        GetDeviceConfiguration,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.GetElectricalConfiguration))]
        GetElectricalConfiguration,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.GetTestLoadConfiguration))]
        GetTestLoadConfiguration,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.SendTestOrder))]
        SendTestOrder,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.DiscardTestOrder))]
        DiscardTestOrder,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.GetTestResults))]
        GetTestResults,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Ping))]
        Ping,
    }
}
