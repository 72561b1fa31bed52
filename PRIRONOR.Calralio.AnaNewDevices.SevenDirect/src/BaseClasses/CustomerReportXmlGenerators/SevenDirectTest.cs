/*
 * Names the tests used for report tables. Every member except ExecutorTest has a Display attribute
 * whose name is a resource key in AnaSevenText, which lets a table title be resolved from the enum
 * value.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators
{
  public enum SevenDirectTest
  {
    [Display(Name = "PhMvInputTableTitle", ResourceType = typeof(AnaSevenText))]
    PhMvInput,

    [Display(Name = "TemperatureNtcTableTitle", ResourceType = typeof(AnaSevenText))]
    PhTempNtc30kOhm,

    [Display(Name = "TemperaturePT1000TableTitle", ResourceType = typeof(AnaSevenText))]
    TemperaturePt1000,

    [Display(Name = "ConductivityResistanceInputTableTitle", ResourceType = typeof(AnaSevenText))]
    ConductivityResistanceInput,

    [Display(Name = "ConductivityTempNtc30kOhmTableTitle", ResourceType = typeof(AnaSevenText))]
    ConductivityTempNtc30kOhm,

    [Display(Name = "Usp645TableTitle", ResourceType = typeof(AnaSevenText))]
    Usp645,

    [Display(Name = "InterfaceTableTitle", ResourceType = typeof(AnaSevenText))]
    Interface,

    [Display(Name = "InputsTableTitle", ResourceType = typeof(AnaSevenText))]
    Inputs,

    /// <summary>
    /// It reuses the InputsTableTitle key from Inputs, as InputsResistivity does, so all three
    /// tables show the same title.
    /// </summary>
    [Display(Name = "InputsTableTitle", ResourceType = typeof(AnaSevenText))]
    InputsConductivity,

    [Display(Name = "InputsTableTitle", ResourceType = typeof(AnaSevenText))]
    InputsResistivity,

    /// <summary>
    /// It has no Display attribute, so no title resource is attached. All four adjustment
    /// activities return this value as their test type.
    /// </summary>
    ExecutorTest
  }
}
