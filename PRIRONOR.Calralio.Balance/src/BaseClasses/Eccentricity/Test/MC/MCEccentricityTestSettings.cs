/*
 * Holds the mass-comparator eccentricity settings: stabilization time, AutoStart, pan type and a
 * tolerance that must be positive. Each setter raises PropertyChanged only when the value actually
 * changes. Invalid tolerance or stabilization values throw ArgumentException. HasModifications
 * reports whether any of these settings, or the base settings, differ from the values that
 * ResetToDefaults restores.
 */
using System;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC
{
  /// <summary>
  /// Mass Comparator Eccentricity Test specific settings.
  /// </summary>
  public class McEccentricityTestSettings : EccentricityBaseSettings
  {
    #region Fields
    private int _stabilizationTime;
    private AutoStart _autoStart;
    private PanType _panTypeSelection;
    #endregion

    #region Properties

    /// <summary>
    /// Casts the base specification to read the mass-comparator defaults for stabilization time and
    /// point count.
    /// </summary>
    private IMcEccentricitySpecification McEccSpecification
    {
      get { return (McEccentricitySpecification) BaseSpecification; }
    }
    /// <summary>
    /// The tolerance should accept only positive non-zero values
    /// </summary>
    [XmlIgnore]
    public override Weight Tolerance
    {
      get { return base.Tolerance; }
      set
      {
        // An unchanged value returns before validation, so reassigning the current tolerance never
        // throws.
        if (value == base.Tolerance) return;

        if(value <= Weight.Zero)
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);

        base.Tolerance = value;
      }
    }
    /// <summary>
    /// The time to wait until the test is considered stable
    /// </summary>
    public int StabilizationTime
    {
      get {return _stabilizationTime;}
      set
      {
        // The range is checked before equality, so any value outside 1–60 throws, even if it
        // equals the stored value. For example, 0 and 61 throw, while 1 and 60 are accepted.
        if(value < 1 || value > 60)
          throw new ArgumentException( Text.ValueMusBeWithin1to60sec);

        if (value != _stabilizationTime)
        {
          _stabilizationTime = value;
          RaisePropertyChanged("StabilizationTime");
        }
      }
    }

    public AutoStart AutoStartSelection
    {
      get { return _autoStart; }
      set
      {
        if (value == _autoStart) return;
        _autoStart = value;
        RaisePropertyChanged("AutoStartSelection");
      }
    }

    public PanType PanTypeSelection
    {
      get { return _panTypeSelection; }
      set
      {
        if (value == _panTypeSelection) return;
        _panTypeSelection = value;
        RaisePropertyChanged("PanTypeSelection");
      }
    }

    /// <summary>
    /// Defaults are AutoStart Active, no pan type and the specification's stabilization time. Any
    /// difference counts as a modification before the base settings are checked.
    /// </summary>
    public override bool HasModifications
    {
      get
      {
        if (AutoStartSelection != AutoStart.Active)
          return true;

        if (PanTypeSelection != PanType.None)
          return true;

        if (StabilizationTime != McEccSpecification.StabilizationTime)
          return true;
        return base.HasModifications;
      }
    }

    #endregion
    #region Methods

    /// <summary>
    /// This Method is called, when the user clicks on the 'Reset to defaults' button.
    /// </summary>
    public override void ResetToDefaults()
    {
      // Every value is assigned through its property, so each setter's validation and change
      // notification run. If the specification's tolerance is zero or negative, the Tolerance
      // setter throws partway through.
      StabilizationTime = McEccSpecification.StabilizationTime;
      AutoStartSelection = AutoStart.Active;
      PanTypeSelection = PanType.None;
      MeasurementUnit = BaseSpecification.Unit;
      ReferenceCenterWeight = BaseSpecification.ReferenceWeight;
      TestWeight = BaseSpecification.ReferenceWeight;
      Tolerance = BaseSpecification.ToleranceWeight;
      NumberOfTestsRequested = McEccSpecification.Points;
      TargetWeightTolerance = 0.05M;
      BaseRemarks = "";
      // BaseRemarks is cleared directly, so the change to Remarks is announced here for bound
      // views.
      RaisePropertyChanged("Remarks"); 
    }
    #endregion
  }
}
