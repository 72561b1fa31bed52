/*
 * Shared identifier strings, each spelled exactly like its constant's name, kept in one place.
 */
namespace PRIRONOR.Calralio
{
    public static class AdditionalInfoIdList
    {
        public const string HasDoorKeys = "HasDoorKeys";
        public const string HasTopDoor = "HasTopDoor";
        public const string InternalWeightCount = "InternalWeightCount";
    }
}
