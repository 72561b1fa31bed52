namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// Implements a generic result class.
    /// </summary>
    public class GenericResultClass<T>
    {
        /// <summary>
        /// Constructs a <see cref="GenericResultClass{T}"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        public GenericResultClass(T value)
        {
            // The value is set once here and the property has no setter, so a result never changes
            // after construction.
            GenericResultClassVar = value;
        }

        /// <summary>
        /// Represents the value of the generic result instance.
        /// </summary>
        public T GenericResultClassVar { get; }
    }
}
