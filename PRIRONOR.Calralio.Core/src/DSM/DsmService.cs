/*
 * Turns IArmService calls into DSM domain objects. A session is built by fetching the current
 * user, loading that technician's rights XML, and reading from it the default service provider and
 * the skills enabled in two settings views. Devices are mapped one to one into DsmDevice objects
 * with their customers. A missing service endpoint surfaces as DsmNoServiceException, and other
 * failures propagate unchanged.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Core.DSM
{
  public class DsmService : IDsmService
  {
    private readonly IArmService _armService;

    public DsmService(IArmService armService)
    {
      _armService = armService;
    }

    /// <summary>
    /// Requires user information, a DefaultServiceProvider node and at least one of the two skill
    /// views, and throws a distinct exception for each missing piece.
    /// </summary>
    public async Task<IDsmSession> GetDsmSessionAsync()
    {
      try
      {
        UserInformation userInfo = await _armService.GetUserInformationAsync();
        if (userInfo == null)
        {
          throw new DsmNoUserException();
        }

        string xmlRightsManagementData =
          await _armService.GetRightsManagementDataAsync(userInfo.TechnicianID, ServiceTools.Calralio);
        var xmlDocument = new XmlDocument();
        // Malformed XML throws XmlException here, and that exception is not translated.
        xmlDocument.LoadXml(xmlRightsManagementData);

        XmlNode serviceProviderNode = xmlDocument.SelectSingleNode("DRM/UserDetails/DefaultServiceProvider");
        if (serviceProviderNode == null)
        {
          throw new DsmServiceProviderException();
        }

        string serviceProvider = serviceProviderNode.InnerText;

        // Each view is looked up under the View1 element first, with the View2 element as a
        // fallback.
        XmlNode indirectTabSkillSetsNode = xmlDocument.SelectSingleNode(
          "DRM/ApplicationSettings/Application[@Name='Lars III']/View1[@Name='Indirect Tab']");

        if (indirectTabSkillSetsNode == null)
        {
          indirectTabSkillSetsNode =
            xmlDocument.SelectSingleNode(
              "DRM/ApplicationSettings/Application[@Name='Lars III']/View2[@Name='Indirect Tab']");
        }

        XmlNode skillSetsNode = xmlDocument.SelectSingleNode(
          "DRM/ApplicationSettings/Application[@Name='Lars III']/View1[@Name='Skill Sets']");

        if (skillSetsNode == null)
        {
          skillSetsNode = xmlDocument.SelectSingleNode(
            "DRM/ApplicationSettings/Application[@Name='Lars III']/View2[@Name='Skill Sets']");
        }

        // One view may be absent; the session is refused only when neither exists.
        if (skillSetsNode == null && indirectTabSkillSetsNode == null)
        {
          throw new DsmSkillSetException();
        }

        var skillSetList = new List<string>();

        if (skillSetsNode != null)
        {
          for (int n = 0; n < skillSetsNode.ChildNodes.Count; n++)
          {
            // Only children whose text is exactly "True", case included, count as granted skills.
            if (skillSetsNode.ChildNodes[n].InnerText == "True")
            {
              // The skill name is the child element's name without its first eight characters; an
              // element name shorter than eight characters throws ArgumentOutOfRangeException.
              skillSetList.Add(skillSetsNode.ChildNodes[n].Name.Substring(8));
            }
          }
        }

        if (indirectTabSkillSetsNode != null)
        {
          for (int n = 0; n < indirectTabSkillSetsNode.ChildNodes.Count; n++)
          {
            if (indirectTabSkillSetsNode.ChildNodes[n].InnerText == "True")
            {
              // Indirect tab skills are appended after the skill set ones, so a name enabled in
              // both views appears twice.
              skillSetList.Add(indirectTabSkillSetsNode.ChildNodes[n].Name.Substring(8));
            }
          }
        }

        return new DsmSession(userInfo.DSMVersion,
          new DsmUser(userInfo.FirstName, userInfo.LastName, userInfo.TechnicianID, serviceProvider, skillSetList));
      }
      catch (EndpointNotFoundException e)
      {
        throw new DsmNoServiceException(e);
      }
    }

    /// <summary>
    /// Maps each returned device and its customer fields into read-only domain objects; the
    /// source's SystemName becomes SystemNumber.
    /// </summary>
    public async Task<IDsmDevice[]> GetDsmDevices(string serialNumber)
    {
      try
      {
        Device[] devices = await _armService.GetDevicesAsync(serialNumber);
        var result = new List<IDsmDevice>();
        foreach (Device device in devices)
        {
          var customer =new DsmCustomer(device.CustomerId, device.CustomerName);
          result.Add(new DsmDevice(device.Id, device.SerialNumber, device.ModelType, device.ModelName, customer, device.SystemName));
        }

        return result.ToArray();
      }
      catch (EndpointNotFoundException e)
      {
        throw new DsmNoServiceException(e);
      }
    }

    /// <summary>
    /// Builds a device from only a model name and a serial number, with id 0 and empty strings for
    /// the model type, the system number and the customer's id and name.
    /// </summary>
    public IDsmDevice CreateDsmServiceFromModelNameAndSerialNr(string modelName, string serialNr)
    {
      return new DsmDevice(0,serialNr,"",modelName,new DsmCustomer("",""),"");
    }
  }
}
