namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Concrete Class of the AbstractSingleEnumProperty.
    /// </summary>
    public class SingleEnumProperty : SingleEnumBaseProperty
    {
        /// <summary>
        /// Concrete wrapper with no extra behaviour.
        /// </summary>
        public SingleEnumProperty(EnumBaseProperty property) : base(property)
        {
        }

    }
}
