/*
 * A group of min-weigh settings with its MinWeighCertivicateIdName, weighing tolerance and safety
 * factor.
 */
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Balance.MinWeigh
{

    public interface IMinWeighGroup
    {

        string MinWeighCertivicateIdName { get; }
        double WeighingTolerance { get; }
        double SafetyFactor { get; }
        ObservableCollection<IMinWeighSettings> MinWeighSettingsList { get; }
    }
}
