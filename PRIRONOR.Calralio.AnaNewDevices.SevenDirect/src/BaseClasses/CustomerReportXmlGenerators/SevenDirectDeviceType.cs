/*
 * Device kinds for report generation. None is the first member, so it is zero and the default
 * value.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators
{
  public enum SevenDirectDeviceType
  {
    None,

    Resistivity,
    
    Conductivity,

    Dual
  }
}
