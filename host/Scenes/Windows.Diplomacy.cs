// The in-game windows of J23–J29: programs, spy operations, blocs, UN, funding, stock exchange, liberation.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> DiplomacyWindows()
        {
            yield break;
        }
    }
}
