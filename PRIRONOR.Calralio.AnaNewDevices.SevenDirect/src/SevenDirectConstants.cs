/*
 * Maps device models, test equipment and service tools to the strings used for EEPROM property
 * addresses, database tool descriptions and exported XML file names. Each dictionary property
 * builds a new dictionary on every read, so a caller who changes a returned instance does not
 * affect later reads. Service tool names feed the underscore-wrapped file name signatures, which
 * in turn feed the wildcard file patterns, so editing a name here changes all three.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities
{
  public static class SevenDirectConstants
  {
    /// <summary>
    /// Databasetable EEPROM
    /// </summary>
    public static string SerialNumberPropertyAddress
    {
      get { return "Setup.Device.Serialnumber"; }
    }

    /// <summary>
    /// Databasetable EEPROM
    /// </summary>
    public static string LastServiceDatePropertyAddress
    {
      get { return "Service.LastDate"; }
    }

    /// <summary>
    /// Databasetable EEPROM
    /// </summary>
    public static string NextServiceDatePropertyAddress
    {
      get { return "Service.NextDate"; }
    }

    /// <summary>
    /// EnumServiceTool-Interpretation as string - Databasetable ServiceTool - Column ToolDescription
    /// </summary>
    public static Dictionary<EServiceTool, string> ServiceToolName
    {
      get
      {
        // Indexing this dictionary with a tool that has no entry throws KeyNotFoundException, and
        // that would also break the two properties built from it.
        return new Dictionary<EServiceTool, string>
        {
           {EServiceTool.eServiceTool_Voltmeter, "Servicetool_voltmeter"},
           {EServiceTool.eServiceTool_Temperature, "Servicetool_calibkit_meter_51302410"},
            {EServiceTool.eServiceTool_Resistance, "Servicetool_calibkit_cond_ISFET_51302861"}
        };
      }
    }

    /// <summary>
    ///  Special file signature of service tools - exported from the database - as xml-files
    /// </summary>
    public static Dictionary<EServiceTool, string> ServiceToolFileNameSignature
    {
      get
      {  
        // Wraps each tool name in underscores, so the voltmeter entry becomes
        // "_Servicetool_voltmeter_".
        return new Dictionary<EServiceTool, string>
        {
          {EServiceTool.eServiceTool_Voltmeter,"_" + ServiceToolName[EServiceTool.eServiceTool_Voltmeter] + "_"},
          {EServiceTool.eServiceTool_Temperature,"_" + ServiceToolName[EServiceTool.eServiceTool_Temperature] + "_"},
          {EServiceTool.eServiceTool_Resistance, "_" + ServiceToolName[EServiceTool.eServiceTool_Resistance] + "_"}
        };
      }
    }
    
    /// <summary>
    /// TestEquipmentType-interpretation to EServiceTool
    /// </summary>
    public static Dictionary<TestEquipmentType, EServiceTool> ServiceToolTypeFromTestEquipmentType
    {
      get
      {
        // Resolves a test equipment type to its service tool, whose name and signatures then come
        // from the dictionaries above; for example, MeterCalibrationKit resolves to the
        // temperature tool.
        return new Dictionary<TestEquipmentType, EServiceTool>
        {
          {TestEquipmentType.DigitalVoltmeter, EServiceTool.eServiceTool_Voltmeter},
          {TestEquipmentType.MeterCalibrationKit, EServiceTool.eServiceTool_Temperature},
          {TestEquipmentType.CalibrationKitConductivity, EServiceTool.eServiceTool_Resistance}
        };
      }
    }

    /// <summary>
    ///  Special service tool signatures of service tools - file as xml-files
    /// </summary>
    public static string[] ServiceToolFileSignatures
    {
      get
      {
        // Returns search patterns in a fixed order: voltmeter, temperature, resistance. The
        // voltmeter entry becomes "*_Servicetool_voltmeter_*.xml", which matches any XML file
        // whose name contains that signature.
        return new[]
        {
          string.Format(@"*{0}*.xml", ServiceToolFileNameSignature[EServiceTool.eServiceTool_Voltmeter]),
          string.Format(@"*{0}*.xml", ServiceToolFileNameSignature[EServiceTool.eServiceTool_Temperature]),
          string.Format(@"*{0}*.xml", ServiceToolFileNameSignature[EServiceTool.eServiceTool_Resistance])
        };
      }
    }

    /// <summary>
    /// Device type
    /// </summary>
    public static string SevenDirectSD20 = @"SevenDirect SD20";
    /// <summary>
    /// Like SevenDirectSD20, these fields are writable, and the model dictionary below reads their
    /// current values each time it is built.
    /// </summary>
    public static string SevenDirectSD23 = @"SevenDirect SD23";
    public static string SevenDirectSD30 = @"SevenDirect SD30";
    public static string SevenDirectSD50 = @"SevenDirect SD50";

    /// <summary>
    /// Device type
    /// </summary>
    public static Dictionary<SevenDirectModelList, string> SevenDirectModelType
    {
      get
      {
        // None is mapped to an empty string rather than left out, so looking up None returns ""
        // instead of throwing.
        return new Dictionary<SevenDirectModelList, string>
        {
          {SevenDirectModelList.None, ""},
          {SevenDirectModelList.SevenDirectSd20, SevenDirectSD20},
          {SevenDirectModelList.SevenDirectSd23, SevenDirectSD23},
          {SevenDirectModelList.SevenDirectSd30, SevenDirectSD30},
          {SevenDirectModelList.SevenDirectSd50, SevenDirectSD50}
        };
      }
    }
  }
}
