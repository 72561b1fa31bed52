/*
 * Contract for test settings that turn a string into an integer.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Test
{
    public interface ITestBaseSettings
    {
        int GetIntFromString(string stringValue);
    }

}
