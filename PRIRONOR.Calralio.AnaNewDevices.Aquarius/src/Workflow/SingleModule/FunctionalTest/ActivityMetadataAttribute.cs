using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest
{
    /// <summary>
    /// Names the activity that an executable runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityMetadataAttribute : Attribute
    {
        public ActivityMetadataAttribute(Type activityType)
        {
            ActivityType = activityType;
        }

        public Type ActivityType { get; }
    }
}
