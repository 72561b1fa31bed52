/*
 * Wraps a string property for spindle compensation and adds a settable PropertyLabel, which the
 * constructor leaves unset.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
  public class SpindleStringProperty : SingleStringBaseProperty
  {
    public string PropertyLabel { get; set; }

    #region constructors

    public SpindleStringProperty(StringBaseProperty property) : base(property)
    {
    }
    #endregion
  }
}
