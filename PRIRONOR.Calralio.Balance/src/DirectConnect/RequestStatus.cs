/*
 * Outcomes of a request to an instrument, each tied through its Display attribute to a localized
 * name in the Text resources; RequestAnswered, value zero, is the default of an unset field.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    public enum RequestStatus
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Requestanswered))]
        RequestAnswered,
        /// <summary>
        /// The display name is the communication-failure text, not a key matching the member name.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Instrumentcommunicationfailure))]
        InstrumentNotConnected,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.InstrumentTimeout))]
        InstrumentTimeout,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.InstrumentOverload))]
        InstrumentOverload,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.InstrumentUnderload))]
        InstrumentUnderload,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Instrumentnotleveled))]
        InstrumentNotLeveled,
    }
}
