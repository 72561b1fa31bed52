/*
 * Read-only device description that pairs serial number, model type, model name and system number
 * with its customer; only the model name can be changed after construction.
 */
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Core.DSM
{
  internal class DsmDevice : IDsmDevice
  {
    public DsmDevice(long id, string serialNumber, string modelType, string modelName, IDsmCustomer customer, string systemNumber)
    {
      SerialNumber = serialNumber;
      Id = id;
      ModelType = modelType;
      ModelName = modelName;
      DsmCustomer = customer;
      SystemNumber = systemNumber;
    }

    public long Id
    {
      get;
    }

    public string SerialNumber
    {
      get;
    }

    public string ModelType
    {
      get;
    }

    public string ModelName
    {
      get;
      set;
    }

    public IDsmCustomer DsmCustomer
    {
      get;
    }

    public string SystemNumber
    {
      get;
    }
  }
}
