// The in-game windows of J43–J48: AI, map modes and selection, statistics, top bar.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> MapWindows()
        {
            yield break;
        }
    }
}
