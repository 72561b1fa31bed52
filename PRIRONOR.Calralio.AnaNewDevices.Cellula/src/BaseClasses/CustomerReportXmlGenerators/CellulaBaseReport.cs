/*
 * Abstract base for Cellula certificate reports: it passes the customer report and device name
 * unchanged to the shared base and names CellulaTest as the enum type the base uses for test
 * types.
 */
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.CustomerReportXmlGenerators
{
  public abstract class CellulaBaseReport : AnaNewDevicesCertificateBaseReport
  {
    protected override Type TestTypeEnum => typeof(CellulaTest);

    public CellulaBaseReport(ICustomerReport customerReport, string deviceName)
      : base(customerReport, deviceName)
    {
    }

  }
}
