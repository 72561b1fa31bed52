/*
 * Orders connectors so the ones that can be enumerated without communication come before the ones
 * that need it.
 */
using PRIRONOR.Calralio.Connector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.Core
{
    public static class ConnectorSorter
    {
        public static IEnumerable<IConnector> Sort(IEnumerable<IConnector> providers)
        {
            var sortList = providers.ToList();
            if (!sortList.Any()) throw new ArgumentException("Collection to sort cannot be empty.");
            // The comparer ranks false before true. List.Sort is not stable, so the order inside
            // each group may differ from the input.
            sortList.Sort((p1, p2) =>
            {
                if (p1.RequiresCommunicationForEnumeration == p2.RequiresCommunicationForEnumeration) return 0;
                return p1.RequiresCommunicationForEnumeration ? 1 : -1;
            });
            return sortList;
        }
    }
}
