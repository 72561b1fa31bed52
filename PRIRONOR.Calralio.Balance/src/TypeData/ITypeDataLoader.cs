using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.TypeData
{
    /// <summary>
    /// Loads a type data set into the balance.
    /// </summary>
    public interface ITypeDataLoader : ITypeDataBaseLoader
    {
    }
}
