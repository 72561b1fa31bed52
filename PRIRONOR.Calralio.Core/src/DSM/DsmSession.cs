/*
 * Read-only pairing of the DSM version string with the signed-in user, built by the session
 * lookup.
 */
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Core.DSM
{
  internal class DsmSession : IDsmSession
  {
    public DsmSession(string dsmVersion, IDsmUser user)
    {
      DsmVersion = dsmVersion;
      User = user;
    }

    public string DsmVersion
    {
      get;
    }

    public IDsmUser User
    {
      get;
    }
  }
}
