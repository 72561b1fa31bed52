/*
 * Read-only technician profile built from user information and rights data: names, technician id,
 * service provider and granted skill names.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Core.DSM
{
  internal class DsmUser : IDsmUser
  {
    public string FirstName { get; }
    public string LastName { get; }
    public string DisplayName
    {
      get
      {
        // The two names are joined with one space, so a missing part leaves a leading or trailing
        // space, and a null part concatenates as empty.
        return FirstName + " " + LastName;
      }
    }

    public string TechnicianId { get; }
    public string ServiceProvider { get; }
    public IEnumerable<string> Skills { get; }
    public DsmUser(string firstName, string lastName, string technicianId, string serviceProvider, IEnumerable<string> skills)
    {
      FirstName = firstName;
      LastName = lastName;
      TechnicianId = technicianId;
      ServiceProvider = serviceProvider;
      Skills = skills;
    }
  }
}
