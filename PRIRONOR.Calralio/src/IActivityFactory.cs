/*
 * Builds an activity from its type and gives the name to display for that type.
 */
using System;

namespace PRIRONOR.Calralio
{
    public interface IActivityFactory
    {
        Activity.IActivity CreateActivity(Type type);

        string GetActivityDisplayName(Type type);
    }
}
