namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest
{
    /// <summary>
    /// The inputs test the maintenance runs; its concrete type decides which inputs are tested.
    /// </summary>
    public interface IInputsTestActivity
    {
    }
}
