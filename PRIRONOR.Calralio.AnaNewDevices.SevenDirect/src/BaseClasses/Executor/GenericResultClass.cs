namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
  /// <summary>
  /// Class that represent the results from the PhaseMath and Impulses.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class GenericResultClass<T>
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="value"></param>
    public GenericResultClass(T value)
    {
      // The value is set only here; the property has no setter, so it cannot change after
      // construction.
      GenericResultClassVar = value;
    }

    /// <summary>
    /// Value
    /// </summary>
    public T GenericResultClassVar { get; }
  }
}
