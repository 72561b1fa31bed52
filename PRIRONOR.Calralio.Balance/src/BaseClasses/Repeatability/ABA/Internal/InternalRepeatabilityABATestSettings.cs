/*
 * Settings for internal-weight ABA repeatability: which internal weight to use, how many series to
 * run, and load and unload ranges derived from the balance's first capacity. NumberOfSeries
 * rejects values outside 1 to 10 with an exception and raises change notification only when the
 * value actually changes. ResetToDefaults restores Weight1, one series and both ranges.
 * HasModifications reports any departure from the weight or series default before deferring to the
 * base.
 */
using System;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal
{  
    public abstract class InternalRepeatabilityAbaBaseTestSettings : RepeatabilityAbaTestSettings, IInternalRepeatabilityAbaTestSettings
    {
        private Weight _loadRange;
        private Weight _unloadRange;
        private EInternalWeightsSelection _internalWeightsSelection;
        private int _numberOfSeries;

        public Weight LoadRange
        {
            get => _loadRange;
            // The protected setter lets subclasses replace the load range after the defaults are
            // set.
            protected set => _loadRange = value;
        }

        public Weight UnloadRange => _unloadRange;

        public EInternalWeightsSelection InternalWeightsSelection
        {
            get => _internalWeightsSelection;
            set
            {
                if (value != _internalWeightsSelection)
                {
                    _internalWeightsSelection = value;
                    RaisePropertyChanged("InternalWeightsSelection");
                }
            }
        }

        public int NumberOfBalanceInternalWeights { get; set; }

        public int NumberOfSeries {
            get => _numberOfSeries;
            set {
                if (value < 1 || value > 10)
                {
                    // A value such as 0 or 11 throws and leaves the stored count unchanged.
                    throw new ArgumentException(Text.ValueMustBeWithin1to10);   
                }
                else if (value != _numberOfSeries) {
                    _numberOfSeries = value;
                    RaisePropertyChanged("NumberOfSeries");
                }
            }
        }

        public override void ResetToDefaults()
        {
            InternalWeightsSelection = EInternalWeightsSelection.Weight1;
            // Example: a first capacity of 200 g gives a load range of 40 g and an unload range of
            // 20 g.
            _loadRange = new Weight(Specification.Capacity1.Gram * 0.2M);
            _unloadRange = new Weight(Specification.Capacity1.Gram * 0.1M);
            NumberOfSeries = 1;
            base.ResetToDefaults();
        }

        public override bool HasModifications
        {
            get
            {
                if ((InternalWeightsSelection != EInternalWeightsSelection.Weight1))
                {
                    return true;
                }

                if (NumberOfSeries != 1)
                {
                    return true;
                }

                return base.HasModifications;
            }
        }
    }

    public class InternalRepeatabilityAbaTestSettings : InternalRepeatabilityAbaBaseTestSettings
    {
    }
}
