/*
 * Holds the editable settings for a repeatability test that uses the balance's internal weights,
 * adding weight selection, value release mode, stabilization time and remarks to the base
 * settings. Setters validate their input where needed and raise a change notification only when
 * the value actually changes. ResetToDefaults and HasModifications use the same defaults (Weight1,
 * Stable, 5, empty remarks), so a default changed in one must be changed in the other.
 */
using System;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class InternalRepeatabilityBaseSettings : RepeatabilityBaseSettings, IInternalRepeatabilityBaseSettings
    {
        #region Fields (4)

        private int _stabilizationTime;

        private string _settingsRemarks;

        private EInternalWeightsSelection _internalWeightsSelection;

        private EValueRelease _valueRelease;

        #endregion Fields

        #region Public-Properties (6)

        public EInternalWeightsSelection InternalWeightsSelection
        {
            get { return _internalWeightsSelection; }
            set
            {
                if (value != _internalWeightsSelection)
                {
                    _internalWeightsSelection = value;
                    RaisePropertyChanged("InternalWeightsSelection");
                }
            }
        }

        public EValueRelease ValueRelease
        {
            get { return _valueRelease; }
            set
            {
                if (value != _valueRelease)
                {
                    _valueRelease = value;
                    RaisePropertyChanged("ValueRelease");
                    // StabilizationTime is also announced so that anything bound to it
                    // re-evaluates when the release mode changes, even though its own value is
                    // untouched.
                    RaisePropertyChanged("StabilizationTime");
                }
            }
        }

        public int StabilizationTime
        {
            get { return _stabilizationTime; }
            set
            {
                // The range check runs before the equality check, so 0 or 61 throws even when
                // nothing would change. The backing field starts at 0 until a valid value is
                // assigned.
                if (value < 1 || value > 60)
                {
                    throw new ArgumentException(Text.ArgumentExceptionInputNotValid);
                }
                if (value != _stabilizationTime)
                {
                    _stabilizationTime = value;
                    RaisePropertyChanged("StabilizationTime");
                }
            }
        }

        public string SettingsRemarks
        {
            get { return _settingsRemarks; }
            set
            {
                // A 300-character remark passes and 301 characters throw.
                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 300));
                }
                if (value != _settingsRemarks)
                {
                    _settingsRemarks = value;
                    RaisePropertyChanged("SettingsRemarks");
                }
            }
        }

        public int NumberOfBalanceInternalWeights { get; set; }

        public decimal TestWeightD
        {
            get
            {
                Weight d;
                // D2 applies only when a second capacity exists and the test weight lies within
                // it. With Capacity2 at 220 g, a 200 g test weight uses D2, while 250 g, or no
                // Capacity2 at all, falls back to D1.
                if (Specification.Capacity2 != null && TestWeight <= Specification.Capacity2)
                {
                    d = Specification.D2;
                }
                else
                {
                    d = Specification.D1;
                }
                return d.Decimals;
            }
        }

        #endregion Public-Properties

        #region Public-Methods (2)

        public override void ResetToDefaults()
        {
            // The base defaults are restored first. Each assignment below goes through its setter,
            // so notifications fire for the values that differ.
            base.ResetToDefaults();
            InternalWeightsSelection = EInternalWeightsSelection.Weight1;
            ValueRelease = EValueRelease.Stable;
            StabilizationTime = 5;
            SettingsRemarks = "";
        }

        public override bool HasModifications
        {
            get
            {
                if (_internalWeightsSelection != EInternalWeightsSelection.Weight1)
                {
                    return true;
                }
                if (_valueRelease != EValueRelease.Stable)
                {
                    return true;
                }
                if (SettingsRemarks.Length > 0)
                {
                    return true;
                }
                if (StabilizationTime != 5)
                {
                    return true;
                }
                return base.HasModifications;
            }
        }

        #endregion Public-Methods
    }
}
