/*
 * Read-only customer identity, an id and a name, attached to each device that device lookups
 * build.
 */
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Core.DSM
{
  internal class DsmCustomer : IDsmCustomer
  {
    public DsmCustomer(string id, string name)
    {
      Id = id;
      Name = name;
    }

    public string Id
    {
      get;
    }

    public string Name
    {
      get;
    }
  }
}
