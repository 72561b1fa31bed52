namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    /// <summary>
    /// The token of a type data entry that holds the value of the given type: an entry is the XP
    /// command followed by its value, e.g. "XP0348 3".
    /// </summary>
    public static class TypeDataBaseType
    {
        public const int Int = 2;
        public const int Unsigned16 = 2;
    }
}
