/*
 * Declares an interface with no members and no base interface.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.MainDevice
{
    public interface IMainDeviceTestList
    {
    }
}
