/*
 * An empty ValidatableObservableObject subclass that adds no members.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public class MinMaxWavelengths : ValidatableObservableObject
    {
    }
}
