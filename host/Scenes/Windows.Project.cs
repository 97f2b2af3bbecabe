// The in-game windows of J37–J42: projects, buildings, events, missions, score, notifications.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> ProjectWindows()
        {
            yield break;
        }
    }
}
