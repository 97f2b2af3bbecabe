// The in-game windows of J4–J14: save, load, options, pause menu, end of game, achievements, tutorials, credits.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> SessionWindows()
        {
            yield break;
        }
    }
}
