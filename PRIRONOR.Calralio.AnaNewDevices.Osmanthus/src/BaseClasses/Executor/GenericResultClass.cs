namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor
{
    /// <summary>
    /// The content of a result file, read into the class the method writes.
    /// </summary>
    public class GenericResultClass<T>
    {
        public GenericResultClass(T value)
        {
            GenericResultClassVar = value;
        }

        public T GenericResultClassVar { get; }
    }
}
