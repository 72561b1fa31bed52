namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Concrete Class of the AbstractSingleStringProperty.
    /// </summary>
    public class SingleStringProperty : SingleStringBaseProperty
    {
        /// <summary>
        /// Concrete wrapper with no extra behaviour.
        /// </summary>
        public SingleStringProperty(StringBaseProperty property) : base(property)
        { }
    }
}
