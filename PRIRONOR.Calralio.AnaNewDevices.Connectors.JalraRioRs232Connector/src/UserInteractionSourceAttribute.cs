using System;

namespace PRIRONOR.Calralio.PolymorphicQuery.ExtensionAttributes
{
    /// <summary>
    /// The moments at which a device may hand the core an interaction for the user.
    /// </summary>
    public enum UserInteractionTrigger
    {
        Startup,
        ExitServiceMode
    }

    /// <summary>
    /// Marks the device method that supplies the interaction for a trigger.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UserInteractionSourceAttribute : Attribute
    {
        public UserInteractionSourceAttribute(UserInteractionTrigger trigger)
        {
            Trigger = trigger;
        }

        public UserInteractionTrigger Trigger { get; }
    }
}
